// Stands in for Unity's engine: MonoBehaviour with coroutines and Invoke, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
	public Coroutine StartCoroutine(IEnumerator routine)
	{
		if (routine == null) return null;
		if (go == null || destroyed || !go.activeInHierarchy)
		{
			Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
			return null;
		}
		var c = new Coroutine { owner = this, root = routine };
		c.st.Push(routine);
		Host.coros.Add(c);
		c.Step();
		return c;
	}
	public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	public void StopAllCoroutines() => Host.StopCoros(this);

	public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
	public void InvokeRepeating(string methodName, float time, float repeatRate)
	{
		if (go == null || destroyed) return;
		if (Host.Method(GetType(), methodName, false) == null) { Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called."); return; }
		Host.invokes.Add(new Host.Inv { m = this, n = methodName, due = Time.t + time, rep = repeatRate });
	}
	public static void print(object message) => Debug.Log(message);
}

public class YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
	internal MonoBehaviour owner;
	internal IEnumerator root;
	internal readonly Stack<IEnumerator> st = new();
	internal int kind, stamp;
	internal double due;
	internal Coroutine wait;
	internal bool done;

	internal void Step()
	{
		while (!done)
		{
			var e = st.Peek();
			bool more;
			try { more = e.MoveNext(); }
			catch (Exception x) { Host.Log(x); done = true; return; }
			if (done) return;
			if (!more) { st.Pop(); if (st.Count == 0) { done = true; return; } continue; }
			switch (e.Current)
			{
				case IEnumerator n: st.Push(n); continue;
				case WaitForSeconds w: kind = 1; due = Time.t + w.s; stamp = Time.frameCount; break;
				case WaitForFixedUpdate: kind = 3; stamp = Host.fixedSteps; break;
				case Coroutine c: kind = 4; wait = c; break;
				default: kind = 0; stamp = Time.frameCount; break;
			}
			return;
		}
	}
}

public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
public sealed class WaitForFixedUpdate : YieldInstruction { }

public abstract class CustomYieldInstruction : IEnumerator
{
	public abstract bool keepWaiting { get; }
	public object Current => null;
	public bool MoveNext() => keepWaiting;
	public virtual void Reset() { }
}
public class WaitForSecondsRealtime : CustomYieldInstruction
{
	double until = -1;
	public float waitTime { get; set; }
	public WaitForSecondsRealtime(float time) { waitTime = time; }
	/// <summary>
	/// Measures Time.ut, unscaled time that advances only through the host's frames, whereas Unity
	/// reads the real clock. The wait therefore lasts as many frames as its seconds cover, whatever
	/// the wall time.
	/// </summary>
	public override bool keepWaiting
	{
		get
		{
			if (until < 0) until = Time.ut + waitTime;
			if (Time.ut + 1e-5 < until) return true;
			until = -1; return false;
		}
	}
}
