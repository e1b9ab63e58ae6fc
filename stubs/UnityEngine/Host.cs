// Stands in for Unity's engine: the player that loads the scene and runs the frames (the host API).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
	internal class Inv { public MonoBehaviour m; public string n; public double due; public float rep; }
	internal static readonly List<GameObject> objects = new();
	internal static readonly List<Behaviour> behs = new();
	internal static readonly List<Collider> cols = new();
	internal static readonly List<Rigidbody> bodies = new();
	internal static readonly List<Coroutine> coros = new();
	internal static readonly List<Inv> invokes = new();
	internal static readonly List<(Object o, double t)> destroys = new();
	internal static bool loading = true, quit;
	internal static int building, fixedSteps;
	static double acc;

	public static Action<string> Output = Console.WriteLine;
	public static bool Quit => quit;

	public static void Reset(string prefsFile = null)
	{
		foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
		objects.Clear(); behs.Clear(); cols.Clear(); bodies.Clear(); coros.Clear(); invokes.Clear(); destroys.Clear();
		Physics.contacts.Clear();
		Time.t = Time.ut = acc = 0; Time.dt = Time.udt = 0; Time.frameCount = 0; fixedSteps = 0;
		Time.fixedDeltaTime = 1f / 60f; Time.timeScale = 1f;
		Input.down.Clear(); Input.pending.Clear();
		quit = false; loading = true; building = 0;
		AndroidJavaObject.ResetActivity();
		PlayerPrefs.Open(prefsFile);
	}

	public static GameObject Prefab(GameObject go)
	{
		foreach (var g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))
		{
			g.prefab = true;
			foreach (var c in g.comps) if (c is Behaviour b) { b.live = false; StopCoros(b); }
		}
		return go;
	}

	public static void Load()
	{
		loading = false;
		foreach (var g in objects.ToArray())
			if (!g.destroyed && !g.prefab && g.activeInHierarchy)
				foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
	}

	public static void Frame(float dt = 1f / 60f)
	{
		if (loading) Load();
		Time.frameCount++;
		Input.down.Clear(); Input.down.UnionWith(Input.pending); Input.pending.Clear();
		Time.udt = dt; Time.ut += dt;
		float s = dt * Time.timeScale;
		acc += s;
		Starts();
		// No cap like Unity's Time.maximumDeltaTime limits this loop, so one long frame runs every
		// fixed step that fits in it: Frame(1f) at the default step of 1/60 runs about 60
		// FixedUpdate calls.
		while (Time.fixedDeltaTime > 0 && acc >= Time.fixedDeltaTime - 1e-6)
		{
			acc -= Time.fixedDeltaTime;
			Time.dt = Time.fixedDeltaTime; fixedSteps++;
			SendAll("FixedUpdate");
			// Coroutines waiting on WaitForFixedUpdate resume here, right after FixedUpdate and
			// before Physics.Step and its OnCollisionEnter messages, whereas Unity resumes them
			// after the physics update.
			Resume(true);
			Physics.Step(Time.fixedDeltaTime);
			Starts();
		}
		Time.dt = s; Time.t += s;
		Starts();
		SendAll("Update");
		Resume(false);
		RunInvokes();
		SendAll("LateUpdate");
		RunDestroys();
		Input.down.Clear();
		objects.RemoveAll(g => g.destroyed); behs.RemoveAll(b => b.destroyed);
		cols.RemoveAll(c => c.destroyed); bodies.RemoveAll(b => b.destroyed);
	}

	public static void Run(float seconds) { for (int i = (int)Math.Round(seconds * 60.0); i > 0; i--) Frame(1f / 60f); }
	public static void PressKey(KeyCode key) => Input.pending.Add(key);
	public static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed && !g.prefab);

	static void Starts()
	{
		for (int pass = 0; pass < 10; pass++)
		{
			bool any = false;
			foreach (var b in behs.ToArray())
				if (b.live && !b.started && !b.destroyed) { b.started = any = true; Call(b, "Start"); }
			if (!any) return;
		}
	}
	static void SendAll(string m) { foreach (var b in behs.ToArray()) if (b.live && b.started && !b.destroyed) Call(b, m); }

	static void Resume(bool fixedStep)
	{
		foreach (var c in coros.ToArray())
			if (!c.done && (fixedStep ? c.kind == 3 && c.stamp < fixedSteps
				: c.kind == 0 ? c.stamp < Time.frameCount
				: c.kind == 1 ? c.stamp < Time.frameCount && Time.t + 1e-5 >= c.due
				: c.kind == 4 && c.wait.done))
				c.Step();
		coros.RemoveAll(c => c.done);
	}
	internal static void StopCoros(Behaviour b) { foreach (var c in coros) if (c.owner == (object)b) c.done = true; }

	static void RunInvokes()
	{
		foreach (var i in invokes.Where(i => i.due <= Time.t + 1e-5).OrderBy(i => i.due).ToList())
		{
			if (!invokes.Contains(i)) continue;
			if (!i.m.Alive) { invokes.Remove(i); continue; }
			if (i.rep > 0) i.due += i.rep; else invokes.Remove(i);
			Call(i.m, i.n);
		}
	}

	static void RunDestroys()
	{
		for (int k = 0; k < 10; k++)
		{
			var due = destroys.Where(d => d.t <= Time.t + 1e-5).ToList();
			if (due.Count == 0) return;
			destroys.RemoveAll(d => d.t <= Time.t + 1e-5);
			foreach (var d in due) Kill(d.o);
		}
	}

	internal static void Kill(Object o)
	{
		if (o.destroyed || o.dying) return;
		if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
		if (o is GameObject g)
		{
			var tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
			foreach (var x in tree) x.dying = true;
			foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.live) { b.live = false; StopCoros(b); Call(b, "OnDisable"); }
			foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c is Behaviour b && b.awoken) Call(b, "OnDestroy");
			foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
			g.transform.p?.kids.Remove(g.transform);
			g.transform.p = null;
		}
		else if (o is Component c)
		{
			c.dying = true;
			if (c is Behaviour b && b.live) { b.live = false; StopCoros(b); Call(b, "OnDisable"); }
			if (c is Behaviour a && a.awoken) Call(a, "OnDestroy");
			c.destroyed = true; c.go?.comps.Remove(c);
		}
		else o.destroyed = true;
	}

	internal static void Refresh(Behaviour b)
	{
		var g = b.go;
		if (building > 0 || g == null || b.destroyed || b.dying || g.dying) return;
		bool act = !loading && !g.prefab && g.activeInHierarchy;
		if (act && !b.awoken)
		{
			b.awoken = true;
			Call(b, "Awake");
			if (b.destroyed || b.dying || g.dying) return;
			act = !loading && !g.prefab && g.activeInHierarchy;
		}
		bool want = act && b.on;
		if (want && !b.live) { b.live = true; Call(b, "OnEnable"); }
		else if (!want && b.live) { b.live = false; if (!g.activeInHierarchy) StopCoros(b); Call(b, "OnDisable"); }
	}
	internal static void RefreshTree(GameObject g)
	{
		foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Refresh(b);
		foreach (var k in g.transform.kids.ToArray()) RefreshTree(k.gameObject);
	}

	static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new();
	internal static MethodInfo Method(Type t, string name, bool arg)
	{
		if (methods.TryGetValue((t, name, arg), out var r)) return r;
		for (var b = t; r == null && b != null && b != typeof(MonoBehaviour) && b != typeof(Behaviour) && b != typeof(Component); b = b.BaseType)
		{
			var ms = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && !m.IsGenericMethod);
			r = ms.FirstOrDefault(m => m.GetParameters().Length == (arg ? 1 : 0)) ?? (arg ? ms.FirstOrDefault(m => m.GetParameters().Length == 0) : null);
		}
		return methods[(t, name, arg)] = r;
	}
	internal static void Call(Behaviour b, string m, object arg = null)
	{
		if (b is MonoBehaviour mb && Method(b.GetType(), m, arg != null) is { } mi) Invoke(mb, mi, arg);
	}
	internal static void Invoke(MonoBehaviour b, MethodInfo mi, object arg)
	{
		try
		{
			var r = mi.Invoke(b, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Length == 1 ? new[] { arg } : null, null);
			if (r is IEnumerator e) b.StartCoroutine(e);
		}
		catch (Exception e) { Log(e); }
	}
	internal static void Log(Exception e) => Output?.Invoke(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
}
