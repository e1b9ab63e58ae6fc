/*
 * A bouncing projectile that explodes when it hits a character part or runs out of bounces against
 * a body without a rigidbody, and sets off any bomb crate it touches. Boom detaches the child
 * explosion, fires it with the shooter and damage, and destroys it four seconds later.
 */
using UnityEngine;

public class Grenade : Bullet {
    [SerializeField] private int bounceCount;
    [SerializeField]Explosion explode;

    protected override void FixedUpdate()
    {

    }

    protected override void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("KillOnTouch"))
        {
            Destroy(gameObject);
            return;
        }
        // Every contact except KillOnTouch uses up a bounce, but only contacts without a rigidbody
        // check the count.
        bounceCount--;
        if (collision.rigidbody)
        {
            var rb = collision.rigidbody;

            var part = rb.GetComponent<CharacterPart>();
            var boomCrate = rb.GetComponent<BombCrate>();

            if (part != null)
            {
                Boom();
            }
            else if (boomCrate != null)
            {
                boomCrate.Blow(shooter);
            }

        } else
        {
            if(bounceCount <= 0)
            {
                Boom();
            }    
        }
    }

    private void Boom()
    {
        explode.SetDamager(shooter, damage);
        explode.gameObject.transform.parent = null;
        explode.Explode();
        Destroy(explode.gameObject, 4f);
        Destroy(gameObject);
    }
}
