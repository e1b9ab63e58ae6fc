/*
 * Moves the aimTarget transform to a world position that callers such as AIController pass in.
 */
using UnityEngine;

public class AimHelper : MonoBehaviour
{
    public Transform aimTarget;
    public Transform aimPosition;

    public void TargetAim(Vector3 position)
    {
        aimTarget.position = position;
    }
}
