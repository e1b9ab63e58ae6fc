// Stands in for Unity's engine: plain physics (Rigidbody, box-shaped colliders, contacts), Bounds and LayerMask.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public class Rigidbody : Component
{
	public Vector3 velocity, angularVelocity;
	public float mass = 1f, drag, angularDrag = 0.05f;
	public bool useGravity = true, isKinematic, freezeRotation;
	[NonSerialized] internal Vector3 pre;
	public Vector3 position { get => transform.position; set => transform.position = value; }
	public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
	public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => velocity += mode switch
	{
		ForceMode.Force => f / mass * Time.fixedDeltaTime,
		ForceMode.Acceleration => f * Time.fixedDeltaTime,
		ForceMode.Impulse => f / mass,
		_ => f,
	};
	/// <summary>
	/// Does nothing, and angularVelocity is never applied, unlike Unity, where torque turns the
	/// body.
	/// </summary>
	public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
	public void AddExplosionForce(float force, Vector3 explosionPosition, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
	{
		var d = position - explosionPosition;
		var dir = (d.normalized + Vector3.up * upwardsModifier).normalized;
		AddForce(dir * force * (radius > 0 ? Mathf.Clamp01(1f - d.magnitude / radius) : 1f), mode);
	}
}

public class Collider : Component
{
	public bool enabled = true, isTrigger;
	public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.p) if (t.go.GetComponent<Rigidbody>() is { } r) return r; return null; } }
	/// <summary>
	/// Colliders other than BoxCollider have zero size here, a point at the transform, whereas
	/// Unity gives each its own shape.
	/// </summary>
	internal virtual Vector3 Size => Vector3.zero;
	internal virtual Vector3 Center => Vector3.zero;
	public Bounds bounds
	{
		get
		{
			// Rotation is ignored: the box is Center and Size scaled by lossyScale around the
			// position, whereas Unity's bounds enclose the rotated box.
			var s = transform.lossyScale;
			return new Bounds(transform.position + Vector3.Scale(s, Center), Vector3.Scale(new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)), Size));
		}
	}
	internal bool Usable => enabled && go != null && !destroyed && !go.prefab && go.activeInHierarchy;
}
public class BoxCollider : Collider
{
	public Vector3 center, size = Vector3.one;
	internal override Vector3 Size => size;
	internal override Vector3 Center => center;
}

public class Collision
{
	public GameObject gameObject { get; internal set; }
	public Collider collider { get; internal set; }
	public Rigidbody rigidbody { get; internal set; }
	public Transform transform { get; internal set; }
	public Vector3 relativeVelocity { get; internal set; }
}

public static class Physics
{
	public static Vector3 gravity = new(0, -9.81f, 0);
	internal static readonly HashSet<long> contacts = new();

	public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1) =>
		Host.cols.Where(c => c.Usable && (layerMask & 1 << c.go.layer) != 0 && c.bounds.SqrDistance(position) <= radius * radius).ToArray();

	static float G(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
	static Vector3 S(Vector3 v, int i, float f) { if (i == 1) v.y = f; else v.z = f; return v; }
	static float Over(Bounds a, Bounds b, int i) => Mathf.Min(G(a.max, i), G(b.max, i)) - Mathf.Max(G(a.min, i), G(b.min, i));

	internal static void Step(float dt)
	{
		// Triggers are left out and only OnCollisionEnter is ever sent, with no OnTrigger,
		// OnCollisionStay or OnCollisionExit message, unlike Unity.
		var cs = Host.cols.Where(c => c.Usable && !c.isTrigger).ToArray();
		var rb = cs.ToDictionary(c => c, c => c.attachedRigidbody);
		var root = cs.ToDictionary(c => c, c => c.transform.root);
		var stat = cs.Where(c => rb[c] == null).ToArray();
		foreach (var b in Host.bodies.ToArray())
		{
			if (b.destroyed || b.go.prefab || !b.go.activeInHierarchy) continue;
			if (!b.isKinematic && b.useGravity) b.velocity += gravity * dt;
			if (!b.isKinematic && b.drag > 0) b.velocity *= Mathf.Clamp01(1f - b.drag * dt);
			b.pre = b.velocity;
			if (b.isKinematic) continue;
			b.position += b.velocity * dt;
			foreach (var c in cs.Where(c => rb[c] == b))
				foreach (var s in stat)
				{
					Bounds x = c.bounds, y = s.bounds;
					float oy = Over(x, y, 1), oz = Over(x, y, 2);
					if (root[s] == root[c] || Over(x, y, 0) <= 0 || oy <= 0 || oz <= 0) continue;
					// Bodies are pushed only along y or z, and only out of colliders without a
					// Rigidbody, so two bodies pass through each other, whereas Unity resolves
					// contacts in 3D.
					int i = oy <= oz ? 1 : 2;
					float dir = G(x.center, i) >= G(y.center, i) ? 1f : -1f;
					b.position = S(b.position, i, G(b.position, i) + dir * Mathf.Min(oy, oz));
					if (G(b.velocity, i) * dir < 0) b.velocity = S(b.velocity, i, 0);
				}
		}
		var now = new HashSet<long>();
		var hits = new List<(Collider, Collider)>();
		for (int i = 0; i < cs.Length; i++)
			for (int j = i + 1; j < cs.Length; j++)
			{
				Collider a = cs[i], c = cs[j];
				Bounds x = a.bounds, y = c.bounds;
				if (root[a] == root[c] || rb[a] == null && rb[c] == null || Over(x, y, 0) < -0.01f || Over(x, y, 1) < -0.01f || Over(x, y, 2) < -0.01f) continue;
				long k = (long)Math.Min(a.id, c.id) << 32 | (uint)Math.Max(a.id, c.id);
				if (now.Add(k) && !contacts.Contains(k)) hits.Add((a, c));
			}
		contacts.Clear(); contacts.UnionWith(now);
		foreach (var (a, c) in hits) { Deliver(a, c, rb[a], rb[c]); Deliver(c, a, rb[c], rb[a]); }
	}
	static void Deliver(Collider me, Collider other, Rigidbody mine, Rigidbody theirs)
	{
		if (!me.Usable) return;
		var col = new Collision { gameObject = other.go, collider = other, rigidbody = theirs, transform = other.transform,
			relativeVelocity = (theirs ? theirs.pre : Vector3.zero) - (mine ? mine.pre : Vector3.zero) };
		Send(me.go, col);
		if (mine != null && mine.go != me.go && !mine.destroyed) Send(mine.go, col);
	}
	static void Send(GameObject g, Collision col)
	{
		foreach (var x in g.comps.ToArray()) if (x is Behaviour b && b.live && !b.destroyed) Host.Call(b, "OnCollisionEnter", col);
	}
}

public struct Bounds
{
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
	public Vector3 size { get => extents * 2f; set => extents = value * 0.5f; }
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;
	public Vector3 ClosestPoint(Vector3 p) { Vector3 a = min, b = max; return new(Mathf.Clamp(p.x, a.x, b.x), Mathf.Clamp(p.y, a.y, b.y), Mathf.Clamp(p.z, a.z, b.z)); }
	public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;
}

public struct LayerMask
{
	int m;
	public int value { get => m; set => m = value; }
	public static implicit operator int(LayerMask l) => l.m;
	public static implicit operator LayerMask(int i) => new LayerMask { m = i };
}
