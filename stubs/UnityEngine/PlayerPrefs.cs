// Stands in for Unity's engine: PlayerPrefs, in memory or kept in a file written on every change.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine;

public static class PlayerPrefs
{
	static readonly Dictionary<string, object> d = new();
	static string file;

	internal static void Open(string path)
	{
		d.Clear(); file = path;
		if (path == null || !File.Exists(path)) return;
		foreach (var line in File.ReadAllLines(path))
		{
			var p = line.Split('\t');
			if (p.Length != 3) continue;
			var k = Un(p[1]); var v = Un(p[2]);
			d[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : v;
		}
	}
	static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
	static string Un(string s)
	{
		var b = new StringBuilder();
		for (int i = 0; i < s.Length; i++)
			if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
			else b.Append(s[i]);
		return b.ToString();
	}
	public static void Save()
	{
		if (file == null) return;
		var lines = d.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t"
			+ Esc(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString()));
		var dir = Path.GetDirectoryName(Path.GetFullPath(file));
		Directory.CreateDirectory(dir);
		var tmp = file + ".tmp";
		File.WriteAllLines(tmp, lines);
		File.Move(tmp, file, true);
	}
	/// <summary>
	/// Writes the file on every set, whereas Unity keeps changes in memory until Save is called or
	/// the application quits.
	/// </summary>
	static void Set(string k, object v) { d[k] = v; Save(); }
	public static void SetInt(string key, int value) => Set(key, value);
	public static void SetFloat(string key, float value) => Set(key, value);
	public static void SetString(string key, string value) => Set(key, value ?? "");
	public static int GetInt(string key, int defaultValue = 0) => d.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0f) => d.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
	public static string GetString(string key, string defaultValue = "") => d.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
}
