// Engine stand-in: UnityEngine.Vector3, computed for real (Unity is not on these machines).
namespace UnityEngine
{
	public struct Vector3 : System.IEquatable<Vector3>
	{
		public const float kEpsilon = 1E-05f;
		public const float kEpsilonNormalSqrt = 1E-15f;

		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new System.IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new System.IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float magnitude { get { return System.MathF.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public void Normalize() { this = Normalize(this); }
		public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }

		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			if (mag > kEpsilon) return value / mag;
			return zero;
		}
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 Min(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z));
		}
		public static Vector3 Max(Vector3 a, Vector3 b)
		{
			return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z));
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		// Directions are turned by the angle between them; the length goes linearly between the two lengths.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector3 SlerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			float magA = a.magnitude, magB = b.magnitude;
			if (magA < kEpsilon || magB < kEpsilon) return LerpUnclamped(a, b, t);
			Vector3 dirA = a / magA, dirB = b / magB;
			float mag = magA + (magB - magA) * t;
			float dot = Mathf.Clamp(Dot(dirA, dirB), -1f, 1f);
			if (dot > 0.9999f) return LerpUnclamped(dirA, dirB, t).normalized * mag;
			float angle = System.MathF.Acos(dot);
			Vector3 axis;
			if (dot < -0.9999f)
			{
				// Opposite directions: turn about any axis perpendicular to a.
				axis = Cross(dirA, Vector3.right);
				if (axis.sqrMagnitude < 1E-06f) axis = Cross(dirA, Vector3.up);
				axis = axis.normalized;
			}
			else
			{
				axis = Cross(dirA, dirB).normalized;
			}
			Vector3 dir = Quaternion.AngleAxis(angle * t * Mathf.Rad2Deg, axis) * dirA;
			return dir * mag;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float sq = d.sqrMagnitude;
			if (sq == 0f || (maxDistanceDelta >= 0f && sq <= maxDistanceDelta * maxDistanceDelta)) return target;
			float dist = System.MathF.Sqrt(sq);
			return current + d / dist * maxDistanceDelta;
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			float sq = vector.sqrMagnitude;
			if (sq > maxLength * maxLength) return vector / System.MathF.Sqrt(sq) * maxLength;
			return vector;
		}

		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal)
		{
			return inDirection - 2f * Dot(inNormal, inDirection) * inNormal;
		}

		// Unsigned angle in degrees, 0..180.
		public static float Angle(Vector3 from, Vector3 to)
		{
			float denom = System.MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denom < kEpsilonNormalSqrt) return 0f;
			float dot = Mathf.Clamp(Dot(from, to) / denom, -1f, 1f);
			return System.MathF.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		// Unity's == is approximate: the difference is shorter than 1e-5.
		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float dx = lhs.x - rhs.x, dy = lhs.y - rhs.y, dz = lhs.z - rhs.z;
			return dx * dx + dy * dy + dz * dz < kEpsilon * kEpsilon;
		}
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public bool Equals(Vector3 other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z); }
		public override bool Equals(object other) { return other is Vector3 && Equals((Vector3)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			System.IFormatProvider inv = System.Globalization.CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, inv) + ", " + y.ToString(format, inv) + ", " + z.ToString(format, inv) + ")";
		}
	}
}
