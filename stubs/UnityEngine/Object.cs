// Stands in for Unity's engine: UnityEngine.Object with Unity's null, Instantiate, Destroy and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

public class Object
{
	static int ids;
	internal int id = ++ids;
	internal bool destroyed, dying;
	string _name;
	public virtual string name { get => _name; set => _name = value; }
	internal virtual bool Alive => !destroyed;
	static bool IsNull(Object o) => (object)o == null || !o.Alive;
	public static bool operator ==(Object a, Object b) { bool x = IsNull(a), y = IsNull(b); return x || y ? x && y : ReferenceEquals(a, b); }
	public static bool operator !=(Object a, Object b) => !(a == b);
	public static implicit operator bool(Object o) => !IsNull(o);
	public override string ToString() => $"{name} ({GetType().FullName})";

	public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true, null);
	public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
	public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => Clone(original, parent, worldPositionStays, null);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, false, (position, rotation));
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Clone(original, parent, false, (position, rotation));

	static T Clone<T>(T o, Transform parent, bool stays, (Vector3 p, Quaternion r)? at) where T : Object
	{
		if (o == null) throw new ArgumentException("The Object you want to instantiate is null.");
		var src = o as GameObject ?? (o as Component)?.gameObject;
		// Any other object is a shallow MemberwiseClone, so lists and arrays in its fields are
		// shared with the original, whereas Unity's Instantiate copies the serialized data of an
		// asset such as a ScriptableObject.
		if (src == null) { var c = (Object)o.MemberwiseClone(); c.id = ++ids; c.name = o.name + "(Clone)"; return (T)c; }
		var map = new Dictionary<Object, Object>();
		GameObject root;
		Host.building++;
		try
		{
			root = Copy(src, map);
			foreach (var kv in map)
				if (kv.Key is Component a)
				{
					var b = (Component)kv.Value;
					Ser.Copy(a, b, map);
					Ser.Fill(b);
					if (a is Behaviour x) ((Behaviour)b).on = x.on;
				}
			root.name = src.name + "(Clone)";
			var t = root.transform;
			if (stays) { t.lp = src.transform.position; t.ls = src.transform.lossyScale; t.lr = src.transform.rotation; }
			if (parent != null) t.SetParent(parent, stays);
			if (at != null) { t.position = at.Value.p; t.rotation = at.Value.r; }
		}
		finally { Host.building--; }
		Host.RefreshTree(root);
		return (T)map[o];
	}

	static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
	{
		var n = new GameObject(g.name) { tag = g.tag, layer = g.layer };
		n.active = g.active;
		if (g.transform.GetType() != typeof(Transform)) n.AddComponent(g.transform.GetType());
		map[g] = n; map[g.transform] = n.transform;
		n.transform.lp = g.transform.lp; n.transform.ls = g.transform.ls; n.transform.lr = g.transform.lr;
		foreach (var c in g.comps)
			if (!(c is Transform) && !c.destroyed)
			{
				var c2 = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(c2); map[c] = c2;
			}
		foreach (var k in g.transform.kids)
		{
			var m = Copy(k.gameObject, map);
			m.transform.p = n.transform; n.transform.kids.Add(m.transform);
		}
		return n;
	}

	public static void Destroy(Object obj, float t = 0f) { if ((object)obj != null) Host.destroys.Add((obj, Time.t + t)); }
	public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if ((object)obj != null) Host.Kill(obj); }
	public static void DontDestroyOnLoad(Object target) { }
	public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object => Finds<T>(includeInactive).FirstOrDefault();
	public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => Finds<T>(includeInactive).ToArray();
	public static Object FindObjectOfType(Type type) => Finds<Object>(false).FirstOrDefault(type.IsInstanceOfType);
	public static Object[] FindObjectsOfType(Type type) => Finds<Object>(false).Where(type.IsInstanceOfType).ToArray();
	static IEnumerable<T> Finds<T>(bool inc)
	{
		foreach (var g in Host.SceneObjects().ToArray())
			if (inc || g.activeInHierarchy)
			{
				if (g is T x) yield return x;
				foreach (var c in g.comps.ToArray()) if (c is T y && !c.destroyed) yield return y;
			}
	}
}

static class Ser
{
	static readonly Dictionary<Type, FieldInfo[]> copy = new(), ser = new();
	static readonly HashSet<Type> stop = new() { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
	static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
	static FieldInfo[] Fields(Type t, bool all)
	{
		var d = all ? copy : ser;
		if (!d.TryGetValue(t, out var r))
		{
			var l = new List<FieldInfo>();
			for (var b = t; b != null && !stop.Contains(b); b = b.BaseType)
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (all && f.DeclaringType.Assembly == typeof(Object).Assembly ? !f.IsDefined(typeof(NonSerializedAttribute)) : Serialized(f)) l.Add(f);
			d[t] = r = l.ToArray();
		}
		return r;
	}
	static bool Plain(Type t) => t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
		&& t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System") && !t.ContainsGenericParameters;
	static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
	static object New(Type t) { try { return Activator.CreateInstance(t, true); } catch { return RuntimeHelpers.GetUninitializedObject(t); } }

	internal static void Copy(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
	{
		foreach (var f in Fields(src.GetType(), true)) f.SetValue(dst, Val(f.GetValue(src), map, depth));
	}
	static object Val(object v, Dictionary<Object, Object> map, int depth)
	{
		switch (v)
		{
			case null: return null;
			case Object o: return map.TryGetValue(o, out var m) ? m : o;
			case string: return v;
			case Array a when a.Rank == 1:
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Val(a.GetValue(i), map, depth), i);
				return n;
			case IList l when IsList(v.GetType()):
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in l) nl.Add(Val(x, map, depth));
				return nl;
		}
		var t = v.GetType();
		// Plain objects nested more than 8 levels below the component are shared with the original
		// rather than copied, whereas Unity's serializer goes 10 levels deep. Other class values
		// that are not UnityEngine objects, such as a Dictionary in a public field, are also
		// shared by reference. Unity does not serialize those, so its clone keeps its own initial
		// value.
		if (t.IsValueType || depth > 7 || !Plain(t)) return v;
		var c = New(t);
		Copy(v, c, map, depth + 1);
		return c;
	}
	internal static void Fill(object o, int depth = 0)
	{
		foreach (var f in Fields(o.GetType(), false))
		{
			if (f.GetValue(o) != null) continue;
			var t = f.FieldType; object v = null;
			if (t == typeof(string)) v = "";
			else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
			else if (IsList(t)) v = Activator.CreateInstance(t);
			else if (depth < 7 && Plain(t)) { v = New(t); Fill(v, depth + 1); }
			if (v != null) f.SetValue(o, v);
		}
	}
}
