/*
 * Offsets the camera's local position randomly each frame by an accumulated shake that fades to
 * zero. The last instance to wake is exposed through Instance, so other code can call AddShake.
 */
using UnityEngine;

public class CameraShakeController : MonoBehaviour
{
    public static CameraShakeController Instance;
    public float strength = 0.1f;
    public float decay = 10f;
    Vector3 shake;
    Vector3 basePosition;

    void Awake()
    {
        Instance = this;
        basePosition = transform.localPosition;
    }

    public void AddShake(Vector3 amount)
    {
        shake += amount;
    }

    void Update()
    {
        // The fade is linear: a shake of 1 with decay 10 is gone after 0.1 seconds.
        shake = Vector3.MoveTowards(shake, Vector3.zero, decay * Time.deltaTime);
        // Each axis jitters independently within ±shake times strength around the starting
        // position.
        transform.localPosition = basePosition + new Vector3(shake.x * Random.Range(-1f, 1f), shake.y * Random.Range(-1f, 1f), shake.z * Random.Range(-1f, 1f)) * strength;
    }
}
