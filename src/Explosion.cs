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
		// Detached so a destroyed parent does not take the sound and particles with it; they get 5
		// seconds to finish.
		base.transform.parent = null;
		Object.Destroy(base.gameObject, 5f);
		particle.Play();
		Collider[] array = Physics.OverlapSphere(base.transform.position, radius);
		foreach (Collider collider in array)
		{
			Rigidbody component = collider.gameObject.GetComponent<Rigidbody>();
			if (component != null)
			{
				// Push scales with mass, clamped to 0.01–1. A 50 kg body gets 0.1 of force, and
				// anything of 500 kg or more gets all of it.
				float num = Mathf.Clamp(component.mass / 500f, 0.01f, 1f);
				component.AddExplosionForce(force * num, base.transform.position, radius, 1f, ForceMode.Impulse);
			}
			CharacterPart component2 = collider.gameObject.GetComponent<CharacterPart>();
			if ((bool)component2 && damage > 0f)
			{
				// Linear falloff from the part's pivot, e.g. radius 10 and distance 5 gives half
				// damage.
				float num2 = Mathf.Max(0f, (radius - Vector3.Distance(base.transform.position, component2.transform.position)) / radius);
				float damage = this.damage * num2;
				component2.TakeDamage(damage, damager, Vector3.zero);
			}
			BombCrate component3 = collider.gameObject.GetComponent<BombCrate>();
			if (component3 != null)
			{
				component3.Blow(damager);
			}
		}
		CameraShakeController.Instance.AddShake(Vector3.up * screenShakeForce);
	}
}
