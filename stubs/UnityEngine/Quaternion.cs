// Stands in for Unity's engine: Quaternion (Unity's Euler order; rotations are stored, not applied to the scene).
using System.Globalization;

namespace UnityEngine;

public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new(0, 0, 0, 1);
	static Quaternion Axis(float deg, int a)
	{
		float h = deg * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
		// Unity does not seed Random this way.
		return new Quaternion(a == 0 ? s : 0, a == 1 ? s : 0, a == 2 ? s : 0, Mathf.Cos(h));
	}
	public static Quaternion Euler(float x, float y, float z) => Axis(y, 1) * Axis(x, 0) * Axis(z, 2);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	static float N(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
	public Vector3 eulerAngles
	{
		get
		{
			float sx = Mathf.Clamp(2f * (w * x - y * z), -1f, 1f);
			float ex = Mathf.Asin(sx), ey, ez;
			if (Mathf.Abs(sx) > 0.99999f) { ey = Mathf.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z)); ez = 0; }
			else { ey = Mathf.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y)); ez = Mathf.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z)); }
			return new Vector3(N(ex * Mathf.Rad2Deg), N(ey * Mathf.Rad2Deg), N(ez * Mathf.Rad2Deg));
		}
		set => this = Euler(value);
	}
	public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		var u = new Vector3(q.x, q.y, q.z);
		var t = 2f * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
}
