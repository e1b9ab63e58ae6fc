/*
 * Adds up grounded movement along z while running is set and reports it as Run mission progress in
 * whole units, keeping the fraction for the next step.
 */
using UnityEngine;

public class CharacterStep : MonoBehaviour
{
    public bool running;
    CharacterInformation info;
    float lastZ;
    float distance;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
    }

    public void PlayRunAnimation()
    {
        if (!running)
        {
            // lastZ is reset only when a run starts, so movement between runs is never counted.
            lastZ = info.mainRig.position.z;
        }
        running = true;
    }

    public void StopRunAnimation()
    {
        running = false;
    }

    void FixedUpdate()
    {
        if (!running)
        {
            return;
        }
        float z = info.mainRig.position.z;
        if (info.isGrounded)
        {
            distance += Mathf.Abs(z - lastZ);
        }
        // lastZ moves on in the air as well, so airborne distance is skipped rather than added on
        // landing.
        lastZ = z;
        if (distance >= 1f)
        {
            // For example, a distance of 2.3 reports 2 and keeps 0.3.
            float whole = Mathf.Floor(distance);
            distance -= whole;
            info.AddMission(MissionType.Run, whole);
        }
    }
}
