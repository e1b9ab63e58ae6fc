/*
 * Holds a character's shared state and sensing, read and written by the movement, fighting, health
 * and AI components. Each physics step it probes below the feet and to both sides along z for
 * static colliders to set isGrounded and wallNormal. It also handles freezing, immortality timing
 * and colors, and forwards mission progress only for the player.
 */
using UnityEngine;

public class CharacterInformation : MonoBehaviour
{
    public bool isAlive = true;
    public int kills;
    public int headShots;
    public int waves;
    public TweenPosition tweener;
    public Rigidbody mainRig;
    public GameObject crown;

    public bool isGrounded;
    /// <summary>
    /// These timers grow each step and are reset to 0 on ground or wall contact.
    /// </summary>
    public float sinceGrounded;
    public float sinceWall;
    public float sinceJumped;
    public Vector3 wallNormal;
    public int jumpTick;

    public bool isFrozen;
    public float feetOffset = 0.75f;
    public float sideOffset = 0.35f;
    float immortalUntil = -1f;
    /// <summary>
    /// The velocity saved on freezing and restored by DeFreeze.
    /// </summary>
    Vector3 keptVelocity;

    public bool IsImmortal { get { return Time.time < immortalUntil; } }

    public bool IsPlayer
    {
        get { return Game.instance != null && Game.instance.playerController != null && Game.instance.playerController.info == this; }
    }

    void Awake()
    {
        // Characters start frozen and kinematic until DeFreeze is called.
        Freeze(false);
    }

    void FixedUpdate()
    {
        float dt = Time.deltaTime;
        sinceGrounded += dt;
        sinceWall += dt;
        sinceJumped += dt;
        Vector3 p = mainRig.position;
        // A body rising at 0.5 or more is not grounded even when the probe touches, so a jump just
        // begun is not counted as landed.
        isGrounded = mainRig.velocity.y < 0.5f && Touches(p + Vector3.down * feetOffset);
        if (isGrounded)
        {
            sinceGrounded = 0;
        }
        for (int s = -1; s <= 1; s += 2)
        {
            if (Touches(p + new Vector3(0, 0, s * sideOffset)))
            {
                // A wall on the +z side gives a normal of -z, pointing back toward the character.
                wallNormal = new Vector3(0, 0, -s);
                sinceWall = 0;
            }
        }
        // The wall normal is kept for 0.2 seconds after contact is lost, so a wall jump still
        // works right after leaving the wall.
        if (sinceWall > 0.2f)
        {
            wallNormal = Vector3.zero;
        }
    }

    bool Touches(Vector3 point)
    {
        foreach (Collider c in Physics.OverlapSphere(point, 0.1f))
        {
            // Only solid colliders without a rigidbody and outside this character's hierarchy
            // count.
            if (!c.isTrigger && c.attachedRigidbody == null && c.transform.root != transform.root)
            {
                return true;
            }
        }
        return false;
    }

    public void AddMission(MissionType type, float amount)
    {
        if (IsPlayer && Game.instance.dailyMission != null)
        {
            Game.instance.dailyMission.AddMissionProgress(type, amount);
        }
    }

    public void SetColor(Color color)
    {
        foreach (LineRenderer line in GetComponentsInChildren<LineRenderer>(true))
        {
            line.startColor = color;
            line.endColor = color;
        }
    }

    public void Freeze(bool keepVelocity)
    {
        if (!isFrozen)
        {
            // Only the first freeze stores velocity, so freezing again does not overwrite the
            // saved value with zero.
            keptVelocity = keepVelocity ? mainRig.velocity : Vector3.zero;
        }
        isFrozen = true;
        mainRig.velocity = Vector3.zero;
        mainRig.isKinematic = true;
        CharacterStep step = GetComponent<CharacterStep>();
        if (step != null)
        {
            step.StopRunAnimation();
        }
    }

    public void DeFreeze()
    {
        if (!isFrozen)
        {
            return;
        }
        isFrozen = false;
        mainRig.isKinematic = false;
        mainRig.velocity = keptVelocity;
        keptVelocity = Vector3.zero;
    }

    public void Immortal(float seconds)
    {
        immortalUntil = Time.time + seconds;
    }

    public void Heal()
    {
        GetComponent<CharacterHealth>().Heal();
    }
}
