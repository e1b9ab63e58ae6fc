/*
 * A gun that can be picked up. While it is held, it is kinematic, its colliders are off and it is
 * parented to the hand, and Shoot spends ammo and spawns bullets from the owner's rig. Release
 * throws it back into physics, and after a one-second delay a living, unfrozen character that
 * touches it picks it up through CharacterFighting. Ammo starts at baseAmmo plus upgradeAmmo for
 * each saved level.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public int id;
    public string itemName;
    public string sprName;
    public float damage;
    public float shootCooldown;
    public float recoilForce;
    public int baseAmmo;
    public int upgradeAmmo;
    public int priceCoin;
    public int priceUpgrade;
    public string priceInapp;

    public Bullet bullet;
    public float bulletSpeed = 25f;
    public float bulletLift;
    public float muzzle = 0.6f;
    public float minRange;
    public AudioSource source;
    public Rigidbody body;
    public CharacterInformation owner;
    public int ammo;
    float pickupAfter;

    /// <summary>
    /// ShopItemType.Weapon turns into its name, so id 3 gives "Weapon3".
    /// </summary>
    public string PrefKey { get { return ShopItemType.Weapon + "" + id; } }

    public int Level
    {
        get { return PlayerPrefs.GetInt("WeaponLevel" + id, 0); }
        set { PlayerPrefs.SetInt("WeaponLevel" + id, value); }
    }

    void Awake()
    {
        if (body == null)
        {
            body = GetComponent<Rigidbody>();
        }
        // Ammo is set once in Awake. For example, base 10, upgrade 5 and level 2 give 20. A later
        // level change does not affect a weapon that already exists.
        ammo = baseAmmo + Level * upgradeAmmo;
    }

    public bool Shoot(Vector3 direction)
    {
        if (ammo <= 0 || owner == null)
        {
            return false;
        }
        ammo--;
        // The spawn point lies muzzle units along direction from the rig, raised by 0.2. muzzle
        // and bulletSpeed scale direction, so a longer vector moves the point and the speed
        // further out.
        Vector3 from = owner.mainRig.position + direction * muzzle + Vector3.up * 0.2f;
        Bullet b = Instantiate(bullet, from, Quaternion.identity);
        b.Fire(owner, damage, direction * bulletSpeed + Vector3.up * bulletLift);
        if (source != null && PersistenData.Sound)
        {
            source.Play();
        }
        return true;
    }

    public void Hold(CharacterInformation holder, Transform hand)
    {
        owner = holder;
        // The kinematic body with zeroed velocity and no colliders follows the hand without
        // pushing the holder.
        body.isKinematic = true;
        body.velocity = Vector3.zero;
        SetColliders(false);
        // With worldPositionStays false and a zero local position, the weapon snaps onto the hand.
        transform.SetParent(hand, false);
        transform.localPosition = Vector3.zero;
    }

    public void Release(Vector3 velocity)
    {
        owner = null;
        transform.SetParent(null, true);
        body.isKinematic = false;
        body.velocity = velocity;
        SetColliders(true);
        // For one second nobody can pick it up by contact, which stops it being grabbed straight
        // back. An empty weapon is destroyed after that same second.
        pickupAfter = Time.time + 1f;
        if (ammo <= 0)
        {
            Destroy(gameObject, 1f);
        }
    }

    void SetColliders(bool on)
    {
        foreach (Collider c in GetComponentsInChildren<Collider>(true))
        {
            c.enabled = on;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (owner != null || ammo <= 0 || Time.time < pickupAfter || collision.collider == null)
        {
            return;
        }
        // The root of the hit collider is used, so touching any part of a character counts.
        CharacterInformation info = collision.collider.transform.root.GetComponent<CharacterInformation>();
        if (info != null && info.isAlive && !info.isFrozen)
        {
            info.GetComponent<CharacterFighting>().PickupWeapon(this, false);
        }
    }
}
