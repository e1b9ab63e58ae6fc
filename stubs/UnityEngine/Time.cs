// Stands in for Unity's engine: Time, Input and KeyCode.
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
	internal static double t, ut;
	/// <summary>
	/// fixedDeltaTime starts at 1/60 s here, unlike Unity's default project setting of 0.02 s.
	/// </summary>
	internal static float dt, udt, scale = 1, fixedDt = 1f / 60f;
	public static float time => (float)t;
	public static float deltaTime => dt;
	public static float unscaledDeltaTime => udt;
	public static float fixedDeltaTime { get => fixedDt; set => fixedDt = value; }
	public static float timeScale { get => scale; set => scale = value < 0 ? 0 : value; }
	public static int frameCount { get; internal set; }
}

public static class Input
{
	internal static readonly HashSet<KeyCode> down = new(), pending = new();
	public static bool GetKeyDown(KeyCode key) => down.Contains(key);
}

public enum KeyCode
{
	None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
}
