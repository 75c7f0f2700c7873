// Stand-in for the game engine's math types (UnityEngine): vectors, rotations, colours, bounds,
// Mathf and Random, with only the members the game's scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float aX, float aY) { x = aX; y = aY; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }

		public static float Angle(Vector2 a, Vector2 b)
		{
			return Vector3.Angle(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0));
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float aX, float aY, float aZ) { x = aX; y = aY; z = aZ; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized
		{
			get
			{
				float tLength = magnitude;
				return tLength > 1e-5f ? this / tLength : zero;
			}
		}

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		/// <summary>
		/// The unsigned angle in degrees, 0 to 180.
		/// </summary>
		public static float Angle(Vector3 a, Vector3 b)
		{
			float tDenominator = a.magnitude * b.magnitude;
			if(tDenominator < 1e-10f)
				return 0;
			float tCos = Mathf.Clamp(Dot(a, b) / tDenominator, -1, 1);
			return (float)Math.Acos(tCos) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }

		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		public static Quaternion AngleAxis(float aAngle, Vector3 aAxis)
		{
			Vector3 tAxis = aAxis.normalized;
			float tHalf = aAngle * Mathf.Deg2Rad * 0.5f;
			float tSin = (float)Math.Sin(tHalf);
			return new Quaternion(tAxis.x * tSin, tAxis.y * tSin, tAxis.z * tSin, (float)Math.Cos(tHalf));
		}

		/// <summary>
		/// Rotates about z, then x, then y, as the engine does.
		/// </summary>
		public static Quaternion Euler(float aX, float aY, float aZ)
		{
			return AngleAxis(aY, Vector3.up) * AngleAxis(aX, Vector3.right) * AngleAxis(aZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 aEuler) { return Euler(aEuler.x, aEuler.y, aEuler.z); }

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion LookRotation(Vector3 aForward, Vector3 aUp)
		{
			Vector3 tZ = aForward.normalized;
			// A zero forward gives identity without any message, while Unity also returns identity
			// but logs that the look rotation viewing vector is zero.
			if(tZ.sqrMagnitude < 1e-10f)
				return identity;
			Vector3 tX = Vector3.Cross(aUp, tZ).normalized;
			if(tX.sqrMagnitude < 1e-10f)
				tX = Vector3.Cross(Vector3.forward, tZ).normalized;
			Vector3 tY = Vector3.Cross(tZ, tX);
			// Rotation matrix with the columns tX, tY, tZ, turned into a quaternion.
			float tTrace = tX.x + tY.y + tZ.z;
			Quaternion q;
			if(tTrace > 0)
			{
				float s = (float)Math.Sqrt(tTrace + 1) * 2;
				q = new Quaternion((tY.z - tZ.y) / s, (tZ.x - tX.z) / s, (tX.y - tY.x) / s, 0.25f * s);
			}
			else if(tX.x > tY.y && tX.x > tZ.z)
			{
				float s = (float)Math.Sqrt(1 + tX.x - tY.y - tZ.z) * 2;
				q = new Quaternion(0.25f * s, (tY.x + tX.y) / s, (tZ.x + tX.z) / s, (tY.z - tZ.y) / s);
			}
			else if(tY.y > tZ.z)
			{
				float s = (float)Math.Sqrt(1 + tY.y - tX.x - tZ.z) * 2;
				q = new Quaternion((tY.x + tX.y) / s, 0.25f * s, (tZ.y + tY.z) / s, (tZ.x - tX.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1 + tZ.z - tX.x - tY.y) * 2;
				q = new Quaternion((tZ.x + tX.z) / s, (tZ.y + tY.z) / s, 0.25f * s, (tX.y - tY.x) / s);
			}
			return q;
		}


		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 tU = new Vector3(q.x, q.y, q.z);
			Vector3 tT = 2 * Vector3.Cross(tU, v);
			return v + q.w * tT + Vector3.Cross(tU, tT);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float aR, float aG, float aB, float aA) { r = aR; g = aG; b = aB; a = aA; }
		public Color(float aR, float aG, float aB) { r = aR; g = aG; b = aB; a = 1; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString()
		{
			return "RGBA(" + r.ToString("0.00") + ", " + g.ToString("0.00") + ", " + b.ToString("0.00") + ", " + a.ToString("0.00") + ")";
		}
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;

		public Bounds(Vector3 aCenter, Vector3 aSize) { center = aCenter; size = aSize; }

		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sign(float f) { return f >= 0 ? 1 : -1; }
		public static float Clamp(float f, float aMin, float aMax) { return f < aMin ? aMin : (f > aMax ? aMax : f); }
		public static float Clamp01(float f) { return Clamp(f, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		private static System.Random pRandom = new System.Random();

		/// <summary>
		/// The integer form excludes aMax.
		/// </summary>
		public static int Range(int aMin, int aMax) { return aMax <= aMin ? aMin : pRandom.Next(aMin, aMax); }

		/// <summary>
		/// The float form never returns aMax, since NextDouble is always below 1. Unity's float
		/// Random.Range can return the maximum.
		/// </summary>
		public static float Range(float aMin, float aMax) { return aMin + (float)pRandom.NextDouble() * (aMax - aMin); }

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while(v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}
	}
}
