// Stands in for Unity's engine: GameObject, its components and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
	internal readonly List<Component> comps = new();
	internal bool active = true, prefab;
	public Transform transform { get; private set; }
	public int layer;
	public string tag = "Untagged";
	public GameObject() : this("New Game Object") { }
	public GameObject(string name, params Type[] components)
	{
		this.name = name;
		transform = new Transform();
		Attach(transform);
		Host.objects.Add(this);
		foreach (var t in components) AddComponent(t);
	}
	public GameObject gameObject => this;
	public bool activeSelf => active;
	public bool activeInHierarchy => !destroyed && active && (transform.p == null || transform.p.gameObject.activeInHierarchy);
	public void SetActive(bool value) { if (active == value) return; active = value; Host.RefreshTree(this); }
	public bool CompareTag(string t) => tag == t;

	internal void Attach(Component c)
	{
		c.go = this; comps.Add(c);
		if (c is Behaviour b) Host.behs.Add(b);
		if (c is Collider k) Host.cols.Add(k);
		if (c is Rigidbody r) Host.bodies.Add(r);
	}
	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type t)
	{
		// A Transform subclass takes the place of the current transform and keeps its local
		// position, rotation, scale, parent slot and children, as Unity does when a RectTransform
		// is added.
		if (typeof(Transform).IsAssignableFrom(t))
		{
			if (t.IsInstanceOfType(transform)) return transform;
			var o = transform; var n = (Transform)Activator.CreateInstance(t, true);
			n.go = this; n.lp = o.lp; n.lr = o.lr; n.ls = o.ls; n.p = o.p; n.kids = o.kids;
			if (o.p != null) o.p.kids[o.p.kids.IndexOf(o)] = n;
			foreach (var k in n.kids) k.p = n;
			comps[comps.IndexOf(o)] = n; transform = n; o.destroyed = true;
			return n;
		}
		var c = (Component)Activator.CreateInstance(t, true);
		Attach(c);
		Ser.Fill(c);
		if (c is Behaviour b) Host.Refresh(b);
		return c;
	}

	IEnumerable<GameObject> Tree(bool inc)
	{
		if (!inc && !activeInHierarchy) yield break;
		yield return this;
		foreach (var k in transform.kids.ToArray()) foreach (var g in k.gameObject.Tree(inc)) yield return g;
	}
	public T GetComponent<T>() { foreach (var c in comps) if (c is T t && !c.destroyed) return t; return default; }
	public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed);
	public T[] GetComponents<T>() => comps.Where(c => !c.destroyed).OfType<T>().ToArray();
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
	public T GetComponentInParent<T>(bool includeInactive = false)
	{
		for (var t = transform; t != null; t = t.p)
			if (includeInactive || t.gameObject.activeInHierarchy) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
		return default;
	}

	public void SendMessage(string methodName, object value = null)
	{
		bool got = false;
		foreach (var c in comps.ToArray())
			if (c is MonoBehaviour m && !c.destroyed && Host.Method(c.GetType(), methodName, value != null) is { } mi)
			{ got = true; Host.Invoke(m, mi, value); }
		if (!got) Debug.LogError($"SendMessage {methodName} has no receiver!");
	}

	public static GameObject Find(string name)
	{
		var parts = name.TrimStart('/').Split('/');
		foreach (var g in Host.SceneObjects().ToArray())
		{
			if (g.name != parts[0] || !g.activeInHierarchy || name.StartsWith("/") && g.transform.p != null) continue;
			if (parts.Length == 1) return g;
			var t = g.transform.Find(string.Join("/", parts.Skip(1)));
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}
}
