/*
 * Creates the game objects the fight code reads: empty objects given colliders, rigid bodies and
 * components, with their fields filled in. By default, the fighter and the maps are registered
 * with Host.Prefab, and so are all weapons, bullets and the exploding box; WeaponSpawns and
 * MainCamera return live objects. Go, Box and Tweener are shared construction helpers, and Set
 * writes fields by name through reflection. Maps alternate between two layouts by the parity of
 * their id.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the fighter, weapons, maps, exploding box, weapon drops and main camera, as the scene holds them.
/// </summary>
public static class FightPrefabs
{
    /// <summary>
    /// SetParent with false keeps local values, so local is relative to the parent. With no parent
    /// it acts as a world position.
    /// </summary>
    static GameObject Go(string name, Transform parent, Vector3 local)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = local;
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary>
    /// Finds instance fields whether public or private. A name the type lacks gives a null
    /// FieldInfo, and SetValue then throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static TweenPosition Tweener(GameObject go)
    {
        TweenPosition tween = go.AddComponent<TweenPosition>();
        // The tween starts disabled, so it does nothing until other code enables it.
        tween.duration = 0.75f;
        tween.enabled = false;
        return tween;
    }

    /// <summary>
    /// With prefab false, the fighter is returned without being registered through Host.Prefab.
    /// </summary>
    public static CharacterInformation Fighter(bool prefab = true)
    {
        GameObject root = new GameObject("Fighter");
        CharacterInformation info = root.AddComponent<CharacterInformation>();
        root.AddComponent<CharacterHealth>();
        root.AddComponent<CharacterMovement>();
        root.AddComponent<CharacterStep>();
        root.AddComponent<CharacterRotation>();
        root.AddComponent<CharacterFighting>();
        CharacterParticles particles = root.AddComponent<CharacterParticles>();
        root.AddComponent<AIController>();
        info.tweener = Tweener(root);

        // The rigid body and main collider sit on a MainRig child, not on the root. The head adds
        // a second, smaller collider marked isHead with multiplier 1.5.
        GameObject rig = Go("MainRig", root.transform, Vector3.zero);
        info.mainRig = rig.AddComponent<Rigidbody>();
        info.mainRig.mass = 50f;
        Box(rig, new Vector3(0.5f, 1.4f, 0.5f));
        rig.AddComponent<CharacterPart>();
        GameObject head = Go("Head", rig.transform, new Vector3(0, 0.95f, 0));
        Box(head, Vector3.one * 0.4f);
        CharacterPart headPart = head.AddComponent<CharacterPart>();
        headPart.isHead = true;
        headPart.multiplier = 1.5f;
        GameObject hand = Go("Hand", rig.transform, new Vector3(0, 0.2f, 0.45f));
        AimHelper aim = Go("AimHelper", rig.transform, Vector3.zero).AddComponent<AimHelper>();
        aim.aimTarget = Go("AimTarget", aim.transform, new Vector3(0, 0.2f, 10f)).transform;
        aim.aimPosition = Go("AimPosition", aim.transform, new Vector3(0, 0.2f, 0)).transform;
        GameObject line = Go("Line", rig.transform, Vector3.zero);
        line.AddComponent<LineRenderer>();
        // PartRenderer receives head, body and hand in that order, on the same object as the
        // LineRenderer.
        line.AddComponent<PartRenderer>().transforms = new[] { head.transform, rig.transform, hand.transform };
        info.crown = Go("Crown", rig.transform, new Vector3(0, 1.4f, 0));
        // The crown starts hidden.
        info.crown.SetActive(false);
        particles.freezeEffect = Go("FreezeEffect", rig.transform, Vector3.zero).AddComponent<ParticleSystem>();
        if (prefab) Host.Prefab(root);
        return info;
    }

    static Explosion Blast(Transform parent, float radius, float force, float damage)
    {
        GameObject go = Go("Explosion", parent, Vector3.zero);
        Explosion explosion = go.AddComponent<Explosion>();
        explosion.radius = radius;
        explosion.force = force;
        explosion.damage = damage;
        explosion.screenShakeForce = 4f;
        explosion.source = go.AddComponent<AudioSource>();
        // Explosion's particle field is written by name through reflection.
        Set(explosion, "particle", go.AddComponent<ParticleSystem>());
        return explosion;
    }

    static Bullet Shot(bool grenade)
    {
        GameObject go = new GameObject(grenade ? "Grenade" : "Bullet");
        Rigidbody body = go.AddComponent<Rigidbody>();
        // Only grenades fall under gravity; plain bullets fly straight.
        body.useGravity = grenade;
        Box(go, grenade ? Vector3.one * 0.25f : new Vector3(0.1f, 0.1f, 0.3f));
        Bullet bullet;
        if (grenade)
        {
            Grenade g = go.AddComponent<Grenade>();
            // The grenade's blast is parented to it, with radius 3, force 3000 and damage 0.
            Set(g, "bounceCount", 2);
            Set(g, "explode", Blast(go.transform, 3f, 3000f, 0f));
            bullet = g;
        }
        else bullet = go.AddComponent<Bullet>();
        // Shot runs once per Gun call, so each gun gets its own registered bullet prefab.
        Host.Prefab(go);
        return bullet;
    }

    /// <summary>
    /// Copies the positional arguments onto the weapon's fields in order. Every weapon also gets a
    /// rigid body of mass 5, a box collider and an audio source.
    /// </summary>
    static Weapon Gun(int id, string name, string spr, float damage, float cooldown, float recoil, int ammo, int upgrade,
        int price, int priceUpgrade, string inapp, Bullet bullet, float speed, float lift)
    {
        GameObject go = new GameObject(name);
        Weapon w = go.AddComponent<Weapon>();
        w.id = id; w.itemName = name; w.sprName = spr; w.damage = damage; w.shootCooldown = cooldown; w.recoilForce = recoil;
        w.baseAmmo = ammo; w.upgradeAmmo = upgrade; w.priceCoin = price; w.priceUpgrade = priceUpgrade; w.priceInapp = inapp;
        w.bullet = bullet; w.bulletSpeed = speed; w.bulletLift = lift;
        w.body = go.AddComponent<Rigidbody>();
        w.body.mass = 5f;
        Box(go, new Vector3(0.2f, 0.3f, 0.8f));
        w.source = go.AddComponent<AudioSource>();
        Host.Prefab(go);
        return w;
    }

    public static Weapon[] Weapons()
    {
        // Ids 0 to 2 equal array positions, so all[2] below is the grenade launcher.
        Weapon[] all =
        {
            Gun(0, "Pistol", "weapon_pistol", 18f, 0.35f, 40f, 12, 3, 0, 150, "Video", Shot(false), 25f, 0f),
            Gun(1, "Rifle", "weapon_rifle", 10f, 0.12f, 60f, 30, 6, 800, 250, "$0.99", Shot(false), 30f, 0f),
            Gun(2, "Grenade Launcher", "weapon_grenade", 45f, 0.9f, 250f, 4, 1, 1500, 400, "$1.99", Shot(true), 12f, 4f),
        };
        // Only the grenade launcher gets a minimum range, 4.
        all[2].minRange = 4f;
        return all;
    }

    static void Solid(Transform parent, string name, Vector3 center, Vector3 size)
    {
        Box(Go(name, parent, center), size);
    }

    public static Map MakeMap(int id, bool prefab = true)
    {
        GameObject go = new GameObject("Map" + id);
        Map map = go.AddComponent<Map>();
        map.id = id;
        // The background alternates with the id: maps 0 and 2 use background 0, map 1 uses
        // background 1.
        map.backgroundID = id % 2;
        Transform ground = Go("Ground", go.transform, Vector3.zero).transform;
        map.tweener = Tweener(ground.gameObject);
        // The arena runs along z at x 0. The floor's top is at y 0 and spans z -17 to 17. Each
        // wall of thickness 1 is centred at z ±16.5, so their inner faces stand at ±16 and they
        // rise from y -1 to 21.
        Solid(ground, "Floor", new Vector3(0, -0.5f, 0), new Vector3(2, 1, 34));
        Solid(ground, "WallLeft", new Vector3(0, 10, -16.5f), new Vector3(2, 22, 1));
        Solid(ground, "WallRight", new Vector3(0, 10, 16.5f), new Vector3(2, 22, 1));
        // Even ids place spawns at z ±5 and ±11 around one middle platform. Odd ids use ±2.5 and
        // ±13 beside two side platforms.
        float[] spawns = id % 2 == 0 ? new[] { -5f, 5f, -11f, 11f } : new[] { -2.5f, 2.5f, -13f, 13f };
        // Even ids get one platform at y 2.5 from z -3 to 3. Odd ids get two, from ±5 to ±10.
        if (id % 2 == 0) Solid(ground, "Platform", new Vector3(0, 2.5f, 0), new Vector3(2, 0.5f, 6));
        else
        {
            Solid(ground, "PlatformLeft", new Vector3(0, 2.5f, -7.5f), new Vector3(2, 0.5f, 5));
            Solid(ground, "PlatformRight", new Vector3(0, 2.5f, 7.5f), new Vector3(2, 0.5f, 5));
        }
        // Exactly four spawn points, each 1.5 above the floor, in the order of spawns.
        map.spawnPosition = new Transform[4];
        for (int i = 0; i < 4; i++) map.spawnPosition[i] = Go("Spawn" + i, go.transform, new Vector3(0, 1.5f, spawns[i])).transform;
        if (prefab) Host.Prefab(go);
        return map;
    }

    public static Map[] Maps()
    {
        return new[] { MakeMap(0), MakeMap(1), MakeMap(2) };
    }

    public static GameObject ExplodingBox()
    {
        GameObject go = new GameObject("ExplodingBox");
        go.AddComponent<Rigidbody>().mass = 20f;
        Box(go, Vector3.one * 0.8f);
        // The crate's blast, unlike the grenade's, deals 60 damage over radius 3.5 with force
        // 4000.
        go.AddComponent<BombCrate>().explosion = Blast(go.transform, 3.5f, 4000f, 60f);
        return Host.Prefab(go);
    }

    public static Transform[] WeaponSpawns(Transform parent)
    {
        // Three drop points at height 5, over the arena's left, middle and right.
        float[] z = { -9f, 0f, 9f };
        Transform[] spawns = new Transform[z.Length];
        for (int i = 0; i < z.Length; i++) spawns[i] = Go("WeaponSpawn" + i, parent, new Vector3(0, 5f, z[i])).transform;
        return spawns;
    }

    public static Camera MainCamera()
    {
        GameObject go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        // Stands 20 along x from the arena's line and 3 up.
        go.transform.position = new Vector3(20f, 3f, 0);
        go.AddComponent<CameraShakeController>();
        return go.AddComponent<Camera>();
    }
}
