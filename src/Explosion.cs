/*
 * Explode plays the sound and particles, then pushes rigidbodies, damages character parts and sets
 * off bomb crates within the radius, and finally shakes the camera. SetDamager sets the character
 * credited for damage and crate blasts; otherwise damager stays null.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
	private CharacterInformation damager;

	[SerializeField]
	private ParticleSystem particle;

	public AudioSource source;

	public float radius;

	public float force;

	public float damage;

	public float screenShakeForce;

	private void Start()
	{
	}

	public void SetDamager(CharacterInformation info, float damage)
	{
		damager = info;
		this.damage = damage;
	}

	public void Explode()
	{
		if (PersistenData.Sound)
		{
			source.Play();
		}
		// Detaching stops the blast from moving with, or being destroyed along with, its former
		// parent while the effects play.
		transform.parent = null;
		Destroy(gameObject, 5f);
		particle.Play();
		foreach (Collider collider in Physics.OverlapSphere(transform.position, radius))
		{
			Rigidbody body = collider.gameObject.GetComponent<Rigidbody>();
			if (body != null)
			{
				// Lighter bodies get less push, e.g. mass 100 gives 0.2 of force; 500 or more gets
				// full force.
				float massFactor = Mathf.Clamp(body.mass / 500f, 0.01f, 1f);
				body.AddExplosionForce(force * massFactor, transform.position, radius, 1f, ForceMode.Impulse);
			}
			CharacterPart part = collider.gameObject.GetComponent<CharacterPart>();
			if (part != null && damage > 0f)
			{
				// Linear falloff from the part's pivot: with radius 4 and distance 1 the part
				// takes 0.75 of damage, and nothing at or beyond the radius.
				float falloff = Mathf.Max(0f, (radius - Vector3.Distance(transform.position, part.transform.position)) / radius);
				part.TakeDamage(damage * falloff, damager, Vector3.zero);
			}
			BombCrate crate = collider.gameObject.GetComponent<BombCrate>();
			if (crate != null)
			{
				crate.Blow(damager);
			}
		}
		CameraShakeController.Instance.AddShake(Vector3.up * screenShakeForce);
	}
}
