/*
 * Each physics step turns a living, unfrozen character to face its aim target along z and moves
 * the hand to that side at handReach.
 */
using UnityEngine;

public class CharacterRotation : MonoBehaviour
{
    public bool lookingRight;
    public float handReach = 0.45f;
    CharacterInformation info;
    AimHelper aim;
    Transform hand;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
        aim = GetComponentInChildren<AimHelper>();
        hand = info.mainRig.transform.Find("Hand");
    }

    void FixedUpdate()
    {
        if (info.isFrozen || !info.isAlive)
        {
            return;
        }
        float dz = aim.aimTarget.position.z - info.mainRig.position.z;
        // The 0.1 dead zone keeps the facing unchanged when the target is nearly level with the
        // rig, so the hand does not flip back and forth.
        if (Mathf.Abs(dz) > 0.1f)
        {
            lookingRight = dz < 0;
        }
        Vector3 p = hand.localPosition;
        hand.localPosition = new Vector3(0, p.y, lookingRight ? -handReach : handReach);
    }
}
