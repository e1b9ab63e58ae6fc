/*
 * A projectile whose velocity is reapplied every physics step so it flies straight, and which
 * expires after lifeTime seconds. On its first qualifying collision it damages a living character
 * part, pushes it along the flight direction, sets off a bomb crate if one was hit, then destroys
 * itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public CharacterInformation shooter;
    public float damage;
    public float push = 40f;
    public float lifeTime = 3f;
    protected Rigidbody body;
    Vector3 velocity;
    bool spent;

    public void Fire(CharacterInformation shooter, float damage, Vector3 velocity)
    {
        this.shooter = shooter;
        this.damage = damage;
        this.velocity = velocity;
        body = GetComponent<Rigidbody>();
        body.velocity = velocity;
    }

    protected virtual void FixedUpdate()
    {
        lifeTime -= Time.deltaTime;
        if (lifeTime <= 0)
        {
            Destroy(gameObject);
            return;
        }
        // Rewriting the velocity each step cancels gravity and collision deflection.
        if (body != null && !spent)
        {
            body.velocity = velocity;
        }
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        Collider other = collision.collider;
        // Hits on any collider under the shooter's own root, or on other bullets, are ignored.
        if (spent || other == null || (shooter != null && other.transform.root == shooter.transform.root) || other.GetComponent<Bullet>() != null)
        {
            return;
        }
        CharacterPart part = other.GetComponent<CharacterPart>();
        if (part != null)
        {
            if (!part.info.isAlive)
            {
                return;
            }
            // The push is the unit flight direction times push: 40 along the bullet's path by
            // default.
            part.TakeDamage(damage, shooter, velocity.normalized * push);
        }
        if (collision.rigidbody != null)
        {
            BombCrate crate = collision.rigidbody.GetComponent<BombCrate>();
            if (crate != null)
            {
                crate.Blow(shooter);
            }
        }
        // Marked spent before Destroy, so further collision callbacks in the same step do nothing.
        spent = true;
        Destroy(gameObject);
    }
}
