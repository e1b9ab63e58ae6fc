// Stands in for Unity's engine: Transform (positions and scale; rotations are stored only).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
	internal Transform p;
	internal List<Transform> kids = new();
	internal Vector3 lp, ls = Vector3.one;
	internal Quaternion lr = Quaternion.identity;
	protected internal Transform() { }

	static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	public Vector3 localPosition { get => lp; set => lp = value; }
	public Vector3 position
	{
		// World position here is the parent's position plus the parent's lossy scale times the
		// local position. Parent rotation is ignored, unlike Unity, which also rotates that
		// offset.
		get => p == null ? lp : p.position + Vector3.Scale(p.lossyScale, lp);
		set => lp = p == null ? value : Div(value - p.position, p.lossyScale);
	}
	public Vector3 localScale { get => ls; set => ls = value; }
	public Vector3 lossyScale => p == null ? ls : Vector3.Scale(p.lossyScale, ls);
	public Quaternion localRotation { get => lr; set => lr = value; }
	public Quaternion rotation
	{
		get => p == null ? lr : p.rotation * lr;
		set => lr = p == null ? value : Quaternion.Inverse(p.rotation) * value;
	}
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

	public Transform parent { get => p; set => SetParent(value, true); }
	public void SetParent(Transform parent) => SetParent(parent, true);
	public void SetParent(Transform parent, bool worldPositionStays)
	{
		if (parent == (object)p) return;
		var wp = position; var ws = lossyScale; var wr = rotation;
		bool was = go.activeInHierarchy;
		p?.kids.Remove(this);
		p = parent;
		p?.kids.Add(this);
		if (worldPositionStays) { position = wp; ls = p == null ? ws : Div(ws, p.lossyScale); rotation = wr; }
		if (was != go.activeInHierarchy) Host.RefreshTree(go);
	}
	public Transform root { get { var t = this; while (t.p != null) t = t.p; return t; } }
	public int childCount => kids.Count;
	public Transform GetChild(int index) => kids[index];
	public Transform Find(string n)
	{
		var t = this;
		foreach (var s in n.Split('/'))
			if ((t = t.kids.FirstOrDefault(k => k.name == s)) == null) return null;
		return t;
	}
	public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
}
