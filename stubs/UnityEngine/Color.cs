// Stands in for Unity's engine: Color and Color32.
using System.Globalization;

namespace UnityEngine;

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1f) { }
	public static Color white => new(1, 1, 1, 1);
	public static Color black => new(0, 0, 0, 1);
	public static Color grey => new(0.5f, 0.5f, 0.5f, 1);
	public static Color gray => grey;
	public static Color red => new(1, 0, 0, 1);
	public static Color green => new(0, 1, 0, 1);
	public static Color blue => new(0, 0, 1, 1);
	public static Color yellow => new(1f, 0.92156863f, 0.015686275f, 1f);
	public static Color clear => new(0, 0, 0, 0);
	public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t); }
	public static Color operator +(Color x, Color y) => new(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
	public static Color operator -(Color x, Color y) => new(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a);
	public static Color operator *(Color x, float f) => new(x.r * f, x.g * f, x.b * f, x.a * f);
	public static Color operator *(float f, Color x) => x * f;
	public static bool operator ==(Color x, Color y) { var d = x - y; return d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a < 9.99999944E-11f; }
	public static bool operator !=(Color x, Color y) => !(x == y);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public struct Color32
{
	public byte r, g, b, a;
	public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	static byte B(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);
	public static implicit operator Color32(Color c) => new(B(c.r), B(c.g), B(c.b), B(c.a));
	public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
}
