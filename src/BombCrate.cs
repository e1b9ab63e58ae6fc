/*
 * A crate that explodes once when a living character touches it, when a bullet or punch hits it,
 * or a fuse time after it first lands on something without a rigidbody. The explosion is credited
 * to whoever set it off, or to nobody.
 */
using UnityEngine;

public class BombCrate : MonoBehaviour
{
    public Explosion explosion;
    public float fuse = 3f;
    bool blown;
    bool landed;

    public void Blow(CharacterInformation by)
    {
        // The flag stops a second detonation when several hits arrive before the object is
        // destroyed.
        if (blown)
        {
            return;
        }
        blown = true;
        explosion.SetDamager(by, explosion.damage);
        explosion.Explode();
        Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        CharacterPart part = collision.collider != null ? collision.collider.GetComponent<CharacterPart>() : null;
        if (part != null && part.info.isAlive)
        {
            Blow(null);
        }
        else if (part == null && !landed && collision.rigidbody == null)
        {
            landed = true;
            Invoke("Fuse", fuse);
        }
    }

    void Fuse()
    {
        Blow(null);
    }
}
