// Stands in for Unity's math value types (Vector2/3/4, Quaternion, Mathf, Color, Rect, Bounds, Ray, LayerMask) and small enums.
using System;

namespace UnityEngine
{
	public enum Space { World, Self }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:F1}, {y:F1})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		internal static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		internal float sqrMagnitude => x * x + y * y + z * z;
		internal float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized { get { var v = this; v.Normalize(); return v; } }
		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : zero;
		}

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z));
		internal static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z));

		// Unity's critically damped spring (Game Programming Gems 4, 1.10).
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			smoothTime = MathF.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			Vector3 change = current - target;
			Vector3 originalTo = target;
			float maxChange = maxSpeed * smoothTime;
			float sq = change.sqrMagnitude;
			if (sq > maxChange * maxChange) change = change / MathF.Sqrt(sq) * maxChange;
			target = current - change;
			Vector3 temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			Vector3 output = target + (change + temp) * exp;
			if (Dot(originalTo - current, output - originalTo) > 0)
			{
				output = originalTo;
				currentVelocity = deltaTime > 0 ? (output - originalTo) / deltaTime : zero;
			}
			return output;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		// Approximate equality, as Unity's.
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		internal static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis.Normalize();
			double h = angle * Math.PI / 360, s = Math.Sin(h);
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(h));
		}

		// Unity's order: z first, then x, then y.
		internal static Quaternion Euler(float x, float y, float z) =>
			AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				// In double, so an angle set and read back stays the same float.
				double x = this.x, y = this.y, z = this.z, w = this.w, d = 180 / Math.PI;
				double m12 = 2 * (y * z - w * x);
				double ex, ey, ez;
				if (Math.Abs(m12) > 0.99999)
				{
					ex = m12 > 0 ? -90 : 90;
					ey = Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)) * d;
					ez = 0;
				}
				else
				{
					ex = Math.Asin(-m12) * d;
					ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)) * d;
					ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z)) * d;
				}
				return new Vector3(Wrap((float)ex), Wrap((float)ey), Wrap((float)ez));
			}
		}
		static float Wrap(float a) { a %= 360; if (a < 0) a += 360; return a >= 360 ? 0 : a; }

		internal static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n > 0 ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : identity;
		}

		internal static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A zero forward makes f, r and u all zero here, so t is 0 and the last branch gives
			// (0, 0, 0.5, 0), unlike Unity, which returns identity for a zero viewing vector.
			Vector3 f = forward.normalized;
			Vector3 r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(Mathf.Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix columns r, u, f.
			float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
			float t = m00 + m11 + m22;
			Quaternion q;
			if (t > 0)
			{
				float s = MathF.Sqrt(t + 1) * 2;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = MathF.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = MathF.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = MathF.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		internal const float Deg2Rad = MathF.PI / 180f, Rad2Deg = 180f / MathF.PI;
		public static float Abs(float f) => MathF.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Floor(float f) => MathF.Floor(f);
		public static int FloorToInt(float f) => (int)MathF.Floor(f);
		public static float Round(float f) => MathF.Round(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
		public static float Pow(float f, float p) => MathF.Pow(f, p);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		internal static float Clamp01(float t) => t < 0 ? 0 : t > 1 ? 1 : t;

		// Improved Perlin gradient noise in 2D, mapped to about 0..1 as Unity's.
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)MathF.Floor(x), yi = (int)MathF.Floor(y);
			float xf = x - xi, yf = y - yi;
			xi &= 255; yi &= 255;
			float u = Fade(xf), v = Fade(yf);
			int a = Perm[xi] + yi, b = Perm[xi + 1] + yi;
			float n = Lerp2(v,
				Lerp2(u, Grad(Perm[a], xf, yf), Grad(Perm[b], xf - 1, yf)),
				Lerp2(u, Grad(Perm[a + 1], xf, yf - 1), Grad(Perm[b + 1], xf - 1, yf - 1)));
			// This stub clamps the result to 0..1, unlike Unity, whose PerlinNoise can return
			// values slightly below 0 or above 1.
			return Clamp01((n + 1) * 0.5f);
		}
		static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
		static float Lerp2(float t, float a, float b) => a + t * (b - a);
		static float Grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
		static readonly int[] Perm = MakePerm();
		static int[] MakePerm()
		{
			var p = new int[512];
			uint s = 1;
			for (int i = 0; i < 256; i++) p[i] = i;
			for (int i = 255; i > 0; i--)
			{
				s = s * 1664525 + 1013904223;
				int j = (int)(s % (uint)(i + 1));
				(p[i], p[j]) = (p[j], p[i]);
			}
			for (int i = 0; i < 256; i++) p[i + 256] = p[i];
			return p;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public float grayscale => 0.299f * r + 0.587f * g + 0.114f * b;
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		public static Color operator *(Color x, float d) => new Color(x.r * d, x.g * d, x.b * d, x.a * d);
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin => x;
		public float yMin => y;
		public float xMax => x + width;
		public float yMax => y + height;
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public override string ToString() => $"(x:{x:F2}, y:{y:F2}, width:{width:F2}, height:{height:F2})";
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size => extents * 2;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Contains(Vector3 p)
		{
			Vector3 lo = min, hi = max;
			return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
		}
		internal bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}
		internal static Bounds FromMinMax(Vector3 lo, Vector3 hi) => new Bounds((lo + hi) * 0.5f, hi - lo);
	}

	public struct Ray
	{
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin => o;
		public Vector3 direction => d;
		internal Vector3 GetPoint(float t) => o + d * t;
	}

	public struct LayerMask
	{
		int mask;
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
	}
}
