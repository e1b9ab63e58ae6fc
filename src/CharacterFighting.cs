/*
 * Handles a character's attacks: firing the held weapon or punching with a sphere check in front,
 * limited by a cooldown that counts down in FixedUpdate. It also picks up and drops weapons and
 * raises OnWeaponChange whenever a weapon is gained or lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterFighting : MonoBehaviour
{
    public float punchDamage = 15f;
    public float punchCooldown = 0.4f;
    public float punchReach = 0.6f;
    public float punchForce = 150f;
    public Weapon weapon;

    public bool hasWeapon { get { return weapon != null; } }
    public event Action<bool> OnWeaponChange;

    CharacterInformation info;
    CharacterRotation rotation;
    Transform hand;
    float cooldown;

    void Awake()
    {
        info = GetComponent<CharacterInformation>();
        rotation = GetComponent<CharacterRotation>();
        // The hand is looked up by the child name "Hand" under the main rigidbody's transform.
        hand = info.mainRig.transform.Find("Hand");
    }

    void FixedUpdate()
    {
        cooldown -= Time.deltaTime;
    }

    /// <summary>
    /// Looking right means facing negative z, otherwise positive z.
    /// </summary>
    Vector3 Facing { get { return rotation.lookingRight ? Vector3.back : Vector3.forward; } }

    public void Attack()
    {
        if (!info.isAlive || info.isFrozen || cooldown > 0)
        {
            return;
        }
        Vector3 dir = Facing;
        if (hasWeapon)
        {
            // The cooldown is set even if Shoot returns false, and recoil only applies on a
            // successful shot.
            cooldown = weapon.shootCooldown;
            if (weapon.Shoot(dir))
            {
                info.mainRig.AddForce(-dir * weapon.recoilForce, ForceMode.Impulse);
            }
            if (weapon.ammo <= 0)
            {
                DropWeapon();
            }
            return;
        }
        cooldown = punchCooldown;
        // The punch sphere has radius 0.5, centered 0.6 ahead and 0.2 up from the body.
        Vector3 center = info.mainRig.position + dir * punchReach + Vector3.up * 0.2f;
        var hit = new List<CharacterInformation>();
        foreach (Collider c in Physics.OverlapSphere(center, 0.5f))
        {
            BombCrate crate = c.GetComponent<BombCrate>();
            if (crate != null)
            {
                crate.Blow(info);
            }
            CharacterPart part = c.GetComponent<CharacterPart>();
            // A character with several colliders in the sphere is damaged only once, through the
            // hit list. Crates are blown for every collider, since Blow ignores repeats.
            if (part == null || part.info == info || !part.info.isAlive || hit.Contains(part.info))
            {
                continue;
            }
            hit.Add(part.info);
            // The knockback is the facing plus half a unit of up, times 150.
            part.TakeDamage(punchDamage, info, (dir + Vector3.up * 0.5f) * punchForce);
        }
    }

    public void PickupWeapon(Weapon newWeapon, bool forcePick)
    {
        // Weapons that already have an owner, and dead characters, are refused.
        if (newWeapon == null || newWeapon.owner != null || !info.isAlive)
        {
            return;
        }
        if (hasWeapon)
        {
            if (!forcePick)
            {
                return;
            }
            DropWeapon();
        }
        weapon = newWeapon;
        weapon.Hold(info, hand);
        // A forced pickup swaps the current weapon and does not count toward the pick-up mission.
        if (!forcePick)
        {
            info.AddMission(MissionType.PickUpWeapon, 1);
        }
        if (OnWeaponChange != null)
        {
            OnWeaponChange(true);
        }
    }

    public void DropWeapon()
    {
        Weapon old = weapon;
        // The field is cleared before Release, so hasWeapon is already false when
        // OnWeaponChange(false) fires.
        weapon = null;
        if (old == null)
        {
            return;
        }
        // The argument is 3 up and 2 along z opposite to the facing.
        old.Release(new Vector3(0, 3f, -Facing.z * 2f));
        if (OnWeaponChange != null)
        {
            OnWeaponChange(false);
        }
    }
}
