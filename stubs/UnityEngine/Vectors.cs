// Stands in for Unity's engine: Vector2 and Vector3 with Unity's arithmetic and conversions.
using System.Globalization;

namespace UnityEngine;

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) : this(x, y, 0f) { }
	public static Vector3 zero => new(0, 0, 0);
	public static Vector3 one => new(1, 1, 1);
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 down => new(0, -1, 0);
	public static Vector3 left => new(-1, 0, 0);
	public static Vector3 right => new(1, 0, 0);
	public static Vector3 forward => new(0, 0, 1);
	public static Vector3 back => new(0, 0, -1);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => Mathf.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { var m = magnitude; return m > 1E-05f ? this / m : zero; } }
	public void Normalize() => this = normalized;
	public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
	{
		var d = target - current; var m = d.magnitude;
		return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
	}
	public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new(0, 0);
	public static Vector2 one => new(1, 1);
	public static Vector2 up => new(0, 1);
	public static Vector2 down => new(0, -1);
	public static Vector2 left => new(-1, 0);
	public static Vector2 right => new(1, 0);
	public float sqrMagnitude => x * x + y * y;
	public float magnitude => Mathf.Sqrt(sqrMagnitude);
	public Vector2 normalized { get { var m = magnitude; return m > 1E-05f ? this / m : zero; } }
	public void Normalize() => this = normalized;
	public void Set(float x, float y) { this.x = x; this.y = y; }
	public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
	public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDelta)
	{
		var d = target - current; var m = d.magnitude;
		return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
	}
	public static Vector2 Scale(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, Vector2 b) => new(a.x * b.x, a.y * b.y);
	public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => new(a.x * d, a.y * d);
	public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
	public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
}
