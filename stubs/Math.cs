// Stand-in for the game engine (UnityEngine): the math types the game's scripts use, with real math.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		/// <summary>
		/// Unity's normalized returns the zero vector for any length up to 1e-5; this stub divides
		/// every nonzero vector, however short, and returns a zero vector as it is.
		/// </summary>
		public Vector3 normalized => magnitude > 0 ? this / magnitude : this;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		/// <summary>
		/// Unity makes Vector3.Dot and Vector3.Cross public; here they are internal, so only code
		/// in the same assembly can call them.
		/// </summary>
		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		internal static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

		/// <summary>Turns the direction of a toward b by the fraction t of the angle between them, and
		/// blends the lengths.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float la = a.magnitude, lb = b.magnitude;
			if (la == 0 || lb == 0) return Lerp(a, b, t);
			Vector3 da = a / la, db = b / lb;
			float dot = Math.Clamp(Dot(da, db), -1f, 1f), angle = MathF.Acos(dot) * t;
			Vector3 side = (db - da * dot).normalized;
			return (da * MathF.Cos(angle) + side * MathF.Sin(angle)) * (la + (lb - la) * t);
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
	}

	/// <summary>
	/// Unity's Quaternion has an == that counts nearly equal rotations as equal; none is defined
	/// here, so tests compare with Equals, which is exact on every component.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		/// <summary>
		/// Unity has no such property, only the static Quaternion.Inverse; negating x, y and z
		/// inverts only a unit quaternion.
		/// </summary>
		internal Quaternion inverse => new Quaternion(-x, -y, -z, w);

		/// <summary>Degrees, applied about Z first, then X, then Y.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			float half = MathF.PI / 360;
			return new Quaternion(0, MathF.Sin(y * half), 0, MathF.Cos(y * half))
				* new Quaternion(MathF.Sin(x * half), 0, 0, MathF.Cos(x * half))
				* new Quaternion(0, 0, MathF.Sin(z * half), MathF.Cos(z * half));
		}

		/// <summary>The angles Euler takes back to this rotation, each in 0..360.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float sinX = Math.Clamp(2 * (w * x - y * z), -1f, 1f), ey, ez = 0;
				if (MathF.Abs(sinX) < 0.9999f)
				{
					ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else ey = MathF.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z));
				return new Vector3(Degrees(MathF.Asin(sinX)), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized, r = Vector3.Cross(upwards, f).normalized, u = Vector3.Cross(f, r);
			if (r.magnitude == 0) return identity;
			float trace = r.x + u.y + f.z, s;
			if (trace > 0)
			{
				s = MathF.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			}
			if (r.x > u.y && r.x > f.z)
			{
				s = MathF.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				s = MathF.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			s = MathF.Sqrt(1 + f.z - r.x - u.y) * 2;
			return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w, sign = dot < 0 ? -1 : 1, ka = 1 - t, kb = t;
			dot *= sign;
			if (dot < 0.9995f)
			{
				float angle = MathF.Acos(dot), sin = MathF.Sin(angle);
				ka = MathF.Sin((1 - t) * angle) / sin;
				kb = MathF.Sin(t * angle) / sin;
			}
			kb *= sign;
			Quaternion q = new Quaternion(ka * a.x + kb * b.x, ka * a.y + kb * b.y, ka * a.z + kb * b.z, ka * a.w + kb * b.w);
			float length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static float Floor(float f) => MathF.Floor(f);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>From min to max, max excluded.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
	}
}
