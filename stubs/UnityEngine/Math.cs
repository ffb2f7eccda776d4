// Stand-in for UnityEngine math: Vector2, Vector3, Quaternion, Color, Mathf, AnimationCurve, Gradient, Random.
using System;
using System.Globalization;
using S = System.MathF;

namespace UnityEngine;

/// <summary>
/// Vector, rotation, colour and curve math in plain float code. Unlike Unity, Keyframe carries no
/// tangents, so curves run straight between keys.
/// </summary>
public struct Vector2
{
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public void Set(float newX, float newY) { x = newX; y = newY; }
	public static Vector2 zero => new(0, 0);
	public float magnitude => S.Sqrt(x * x + y * y);
	public Vector2 normalized => magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : default;
	public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
	public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
	public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
	public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
	public override string ToString() => Mathf.F("({0:F2}, {1:F2})", x, y);
}

public struct Vector3
{
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero => new(0, 0, 0);
	public static Vector3 one => new(1, 1, 1);
	public static Vector3 up => new(0, 1, 0);
	public static Vector3 down => new(0, -1, 0);
	public static Vector3 forward => new(0, 0, 1);
	public static Vector3 back => new(0, 0, -1);
	public static Vector3 right => new(1, 0, 0);
	/// <summary>
	/// Any index other than 0 or 1 reads z here, where Unity throws IndexOutOfRangeException. This
	/// indexer also has no setter, unlike Unity's.
	/// </summary>
	public float this[int i] => i == 0 ? x : i == 1 ? y : z;
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => S.Sqrt(sqrMagnitude);
	public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
	{
		var d = target - current; var m = d.magnitude;
		return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
	}
	public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;
	public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
	public override string ToString() => Mathf.F("({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Quaternion
{
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new(0, 0, 0, 1);
	public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	public static Quaternion AngleAxis(float angle, Vector3 axis)
	{
		var h = angle * Mathf.Deg2Rad / 2; var a = axis.normalized * S.Sin(h);
		return new(a.x, a.y, a.z, S.Cos(h));
	}
	// Unity order: Z first, then X, then Y.
	public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public Vector3 eulerAngles
	{
		get
		{
			float m12 = 2 * (y * z - w * x), ex = S.Asin(Math.Clamp(-m12, -1, 1)), ey, ez = 0;
			if (S.Abs(m12) < 0.99999f) { ey = S.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)); ez = S.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)); }
			else ey = S.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z));
			static float F(float r) { var d = Mathf.Repeat(r * Mathf.Rad2Deg, 360); return d >= 359.9999f ? 0 : d; }
			return new(F(ex), F(ey), F(ez));
		}
		set => this = Euler(value);
	}
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up)
	{
		if (!(forward.sqrMagnitude > 1e-12f)) return identity;
		var f = forward.normalized; var r = Vector3.Cross(up, f).normalized;
		if (r.sqrMagnitude < 0.5f) r = Vector3.Cross(S.Abs(f.y) < .99f ? Vector3.up : Vector3.back * Mathf.Sign(f.y), f).normalized;
		var u = Vector3.Cross(f, r);
		float tr = r.x + u.y + f.z, s;
		if (tr > 0) { s = S.Sqrt(tr + 1) * 2; return new((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4); }
		if (r.x > u.y && r.x > f.z) { s = S.Sqrt(1 + r.x - u.y - f.z) * 2; return new(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
		if (u.y > f.z) { s = S.Sqrt(1 + u.y - r.x - f.z) * 2; return new((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s); }
		s = S.Sqrt(1 + f.z - r.x - u.y) * 2; return new((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
	}
	public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
	{
		t = Mathf.Clamp01(t); var k = Dot(a, b) < 0 ? -t : t;
		var q = new Quaternion(a.x * (1 - t) + b.x * k, a.y * (1 - t) + b.y * k, a.z * (1 - t) + b.z * k, a.w * (1 - t) + b.w * k);
		var m = S.Sqrt(Dot(q, q)); return m < 1e-6f ? identity : new(q.x / m, q.y / m, q.z / m, q.w / m);
	}
	public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
	public static Quaternion operator *(Quaternion a, Quaternion b) => new(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v)
	{
		var u = new Vector3(q.x, q.y, q.z); var t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	public override string ToString() => Mathf.F("({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
}

public struct Color
{
	public float r, g, b, a;
	public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public static Color black => new(0, 0, 0);
	public static Color white => new(1, 1, 1);
	public static Color Lerp(Color x, Color y, float t)
	{
		t = Mathf.Clamp01(t);
		return new(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
	}
	public override string ToString() => Mathf.F("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
}

public static class Mathf
{
	public const float PI = S.PI, Infinity = float.PositiveInfinity, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
	internal static string F(string f, params object[] a) => string.Format(CultureInfo.InvariantCulture, f, a);
	public static float Abs(float f) => S.Abs(f);
	public static float Min(float a, float b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static float Log10(float f) => S.Log10(f);
	public static float Round(float f) => S.Round(f);
	public static int RoundToInt(float f) => (int)S.Round(f);
	public static float Sign(float f) => f >= 0 ? 1 : -1;
	public static float Repeat(float t, float length) => Clamp(t - S.Floor(t / length) * length, 0, length);
	public static float DeltaAngle(float current, float target) { var d = Repeat(target - current, 360); return d > 180 ? d - 360 : d; }
	public static float MoveTowards(float current, float target, float maxDelta) => S.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
	public static float MoveTowardsAngle(float current, float target, float maxDelta)
	{
		var d = DeltaAngle(current, target);
		return -maxDelta < d && d < maxDelta ? target : MoveTowards(current, current + d, maxDelta);
	}
}

public struct Keyframe { public float time, value; public Keyframe(float time, float value) { this.time = time; this.value = value; } }

public class AnimationCurve
{
	public Keyframe[] keys;
	public AnimationCurve(params Keyframe[] keys) => this.keys = keys ?? new Keyframe[0];
	/// <summary>
	/// Interpolates linearly between the two neighbouring keys. Unity evaluates a cubic Hermite
	/// segment from each key's tangents, so values between keys differ unless those tangents make
	/// the segment straight. For keys (0, 0) and (2, 4), time 0.5 gives 1 here.
	/// </summary>
	public float Evaluate(float time)
	{
		var k = keys; if (!(k?.Length > 0)) return 0;
		var i = Seg(time, k.Length, j => k[j].time, out var f);
		return f == 0 ? k[i].value : Mathf.Lerp(k[i].value, k[i + 1].value, f);
	}
	// Key index i and fraction f so that time lies between keys i and i + 1 (clamped outside).
	internal static int Seg(float t, int n, Func<int, float> k, out float f)
	{
		f = 0; if (t <= k(0)) return 0;
		for (var i = 1; i < n; i++) if (t < k(i)) { f = (t - k(i - 1)) / (k(i) - k(i - 1)); return i - 1; }
		return n - 1;
	}
}

public struct GradientColorKey { public Color color; public float time; public GradientColorKey(Color col, float time) { color = col; this.time = time; } }
public struct GradientAlphaKey { public float alpha, time; public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; } }

public class Gradient
{
	public GradientColorKey[] colorKeys = { new(Color.white, 0), new(Color.white, 1) };
	public GradientAlphaKey[] alphaKeys = { new(1, 0), new(1, 1) };
	public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
	public Color Evaluate(float time)
	{
		var c = Color.white; var k = colorKeys; var a = alphaKeys; float f; int i;
		if (k?.Length > 0) { i = AnimationCurve.Seg(time, k.Length, j => k[j].time, out f); c = f == 0 ? k[i].color : Color.Lerp(k[i].color, k[i + 1].color, f); }
		c.a = 1;
		if (a?.Length > 0) { i = AnimationCurve.Seg(time, a.Length, j => a[j].time, out f); c.a = f == 0 ? a[i].alpha : Mathf.Lerp(a[i].alpha, a[i + 1].alpha, f); }
		return c;
	}
}

public static class Random
{
	static System.Random _r = new();
	public static int Range(int minInclusive, int maxExclusive) => minInclusive < maxExclusive ? _r.Next(minInclusive, maxExclusive) : minInclusive;
}
