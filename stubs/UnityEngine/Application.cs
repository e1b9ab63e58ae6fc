// Stands in for Unity's engine: Application, Debug, Resources and TextAsset.
using System;
using System.IO;

namespace UnityEngine;

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }

public static class Application
{
	/// <summary>
	/// Always Android here, unlike Unity, which reports the platform that is actually running.
	/// </summary>
	public static RuntimePlatform platform => RuntimePlatform.Android;
	public static int targetFrameRate { get; set; } = -1;
	public static void Quit() => Host.quit = true;
}

public static class Debug
{
	static void Out(object m) => Host.Output?.Invoke(m?.ToString() ?? "Null");
	public static void Log(object message) => Out(message);
	public static void Log(object message, Object context) => Out(message);
	public static void LogWarning(object message) => Out(message);
	public static void LogWarning(object message, Object context) => Out(message);
	public static void LogError(object message) => Out(message);
	public static void LogError(object message, Object context) => Out(message);
	public static void LogException(Exception exception) => Host.Log(exception);
}

public class TextAsset : Object
{
	public string text { get; }
	public TextAsset() : this("") { }
	public TextAsset(string text) { this.text = text; }
	public override string ToString() => text;
}

public static class Resources
{
	static readonly string[] exts = { "", ".txt", ".json", ".csv", ".tsv", ".xml", ".bytes" };
	public static Object Load(string path) => Load(path, typeof(Object));
	public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
	public static Object Load(string path, Type type)
	{
		// Only TextAsset loads work here, read from a Resources folder beside the executable.
		// Unity loads any asset type from the built resources.
		if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
		foreach (var e in exts)
		{
			var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + e);
			if (File.Exists(f)) return new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
		}
		return null;
	}
}
