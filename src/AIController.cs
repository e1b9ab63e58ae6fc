/*
 * Drives a computer-controlled character each physics step. It picks the nearest living enemy from
 * a registered array, waits out a randomized reaction delay, then decides whether to attack,
 * approach, back off or jump. It reads the character's information, fighting and step components,
 * and issues Move, Jump and Attack calls that CharacterMovement and CharacterFighting act on in
 * their own FixedUpdate.
 */
using UnityEngine;

public class AIController : MonoBehaviour
{
    public float reactionTime = 0.6f;
    public float reach = 1f;
    CharacterInformation[] enemies;
    CharacterInformation info;
    CharacterMovement movement;
    CharacterFighting fighting;
    CharacterStep step;
    AimHelper aim;
    float delay;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
        movement = GetComponent<CharacterMovement>();
        fighting = GetComponent<CharacterFighting>();
        step = GetComponent<CharacterStep>();
        aim = GetComponentInChildren<AimHelper>();
    }

    /// <summary>
    /// Enemies stay null until this is called. Until then Nearest returns null and the character
    /// stands still.
    /// </summary>
    public void RegisterEnemies(CharacterInformation[] all)
    {
        enemies = all;
    }

    public void ResetDelay()
    {
        // With the default reactionTime of 0.6 the wait lands between 0.6 and 1.1 seconds.
        delay = reactionTime + Random.Range(0f, 0.5f);
    }

    void FixedUpdate()
    {
        CharacterInformation target = Nearest();
        // The delay only counts down while there is a target and the character can act.
        if (target == null || info.isFrozen || !info.isAlive)
        {
            step.StopRunAnimation();
            return;
        }
        delay -= Time.deltaTime;
        if (delay > 0)
        {
            step.StopRunAnimation();
            return;
        }
        Vector3 d = target.mainRig.position - info.mainRig.position;
        aim.TargetAim(target.mainRig.position);
        float dz = Mathf.Abs(d.z);
        bool armed = fighting.hasWeapon;
        // With a weapon, the character keeps at least the weapon's minRange away. With a minRange
        // of 2 it fires when the target is more than max(1, 0.3) = 1 apart along z and within 0.8
        // in height.
        float keepAway = armed ? fighting.weapon.minRange : 0f;
        bool inReach = !armed && dz < reach && Mathf.Abs(d.y) < 1.2f;
        // Unarmed, it punches only when the target is within reach (1 by default) along z and
        // within 1.2 in height.
        if (inReach || (armed && dz > Mathf.Max(keepAway * 0.5f, 0.3f) && Mathf.Abs(d.y) < 0.8f))
        {
            fighting.Attack();
        }
        // A target standing more than 1 above makes the character advance and jump toward it.
        bool above = d.y > 1f && target.isGrounded;
        float move;
        if (armed)
        {
            if (dz > 8f || above)
            {
                move = 1f;
            }
            else if (dz < keepAway)
            {
                move = -1f;
            }
            else
            {
                move = 0f;
            }
        }
        else if (inReach)
        {
            move = 0f;
        }
        else
        {
            move = 1f;
        }
        // Positive move heads toward the target and negative backs away, so multiplying by the
        // sign of the z gap turns that into a world direction.
        float dir = Mathf.Sign(d.z) * move;
        if (dir == 0)
        {
            step.StopRunAnimation();
        }
        else
        {
            step.PlayRunAnimation();
            movement.Move(dir);
        }
        // wallNormal points away from a touched wall, so a negative product means the character is
        // walking into the wall and should jump it.
        if (above || info.wallNormal.z * dir < 0)
        {
            if (info.isGrounded)
            {
                // Touching the ground grants one extra jump. That jump is spent while falling,
                // letting the character clear taller walls with a second jump.
                info.jumpTick = 1;
                movement.Jump(false, false);
            }
            else if (info.jumpTick > 0 && info.mainRig.velocity.y < 0)
            {
                info.jumpTick--;
                movement.Jump(false, false);
            }
        }
    }

    /// <summary>
    /// Linear scan for the closest enemy that is not null, not this character and alive. On equal
    /// distances the earlier entry wins.
    /// </summary>
    CharacterInformation Nearest()
    {
        CharacterInformation best = null;
        float min = float.MaxValue;
        if (enemies == null)
        {
            return null;
        }
        foreach (CharacterInformation e in enemies)
        {
            if (e == null || e == info || !e.isAlive)
            {
                continue;
            }
            float dist = Vector3.Distance(e.mainRig.position, info.mainRig.position);
            if (dist < min)
            {
                min = dist;
                best = e;
            }
        }
        return best;
    }
}
