// Engine stand-in: UnityEngine.Quaternion, computed for real (Unity is not on these machines).
// Conventions as in Unity: left-handed, Y up; Euler(x, y, z) turns z about Z, then x about X, then y about Y,
// i.e. Euler(x, y, z) = AngleAxis(y, up) * AngleAxis(x, right) * AngleAxis(z, forward).
namespace UnityEngine
{
	public struct Quaternion : System.IEquatable<Quaternion>
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new System.IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new System.IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public Quaternion normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }
		public static Quaternion Normalize(Quaternion q)
		{
			float mag = System.MathF.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon) return identity;
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		// Rotates the point by the rotation matrix of the quaternion.
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
			float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
			float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			return new Vector3(
				(1f - 2f * (yy + zz)) * v.x + 2f * (xy - wz) * v.y + 2f * (xz + wy) * v.z,
				2f * (xy + wz) * v.x + (1f - 2f * (xx + zz)) * v.y + 2f * (yz - wx) * v.z,
				2f * (xz - wy) * v.x + 2f * (yz + wx) * v.y + (1f - 2f * (xx + yy)) * v.z);
		}

		private static bool IsEqualUsingDot(float dot) { return dot > 1f - kEpsilon; }

		public static bool operator ==(Quaternion lhs, Quaternion rhs) { return IsEqualUsingDot(Dot(lhs, rhs)); }
		public static bool operator !=(Quaternion lhs, Quaternion rhs) { return !(lhs == rhs); }

		public static Quaternion Inverse(Quaternion q)
		{
			float sq = Dot(q, q);
			if (sq < Mathf.Epsilon) return new Quaternion(0f, 0f, 0f, 0f);
			return new Quaternion(-q.x / sq, -q.y / sq, -q.z / sq, q.w / sq);
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
			return IsEqualUsingDot(dot) ? 0f : System.MathF.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag < Vector3.kEpsilon) return identity;
			Vector3 n = axis / mag;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = System.MathF.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, System.MathF.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			float hx = x * Mathf.Deg2Rad * 0.5f, hy = y * Mathf.Deg2Rad * 0.5f, hz = z * Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion(System.MathF.Sin(hx), 0f, 0f, System.MathF.Cos(hx));
			Quaternion qy = new Quaternion(0f, System.MathF.Sin(hy), 0f, System.MathF.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, System.MathF.Sin(hz), System.MathF.Cos(hz));
			return qy * qx * qz;
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		// Degrees, each in [0, 360), such that Euler(eulerAngles) gives this rotation back.
		public Vector3 eulerAngles
		{
			get
			{
				Quaternion q = Normalize(this);
				// Matrix of Y * X * Z: m12 = -sin x, m02 / m22 = tan y, m10 / m11 = tan z.
				float m12 = 2f * (q.y * q.z - q.w * q.x);
				float m10 = 2f * (q.x * q.y + q.w * q.z);
				float m11 = 1f - 2f * (q.x * q.x + q.z * q.z);
				float cx = System.MathF.Sqrt(m10 * m10 + m11 * m11);
				float ax = System.MathF.Atan2(-m12, cx), ay, az;
				if (cx > 5E-04f)
				{
					float m02 = 2f * (q.x * q.z + q.w * q.y);
					float m22 = 1f - 2f * (q.x * q.x + q.y * q.y);
					ay = System.MathF.Atan2(m02, m22);
					az = System.MathF.Atan2(m10, m11);
				}
				else
				{
					// Gimbal lock: X at +-90; put all of the remaining turn on Y.
					float m00 = 1f - 2f * (q.y * q.y + q.z * q.z);
					float m20 = 2f * (q.x * q.z - q.w * q.y);
					ay = System.MathF.Atan2(-m20, m00);
					az = 0f;
				}
				return new Vector3(WrapDegrees(ax * Mathf.Rad2Deg), WrapDegrees(ay * Mathf.Rad2Deg), WrapDegrees(az * Mathf.Rad2Deg));
			}
			set { this = Euler(value); }
		}

		private static float WrapDegrees(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			if (a > 359.9999f || a == 0f) a = 0f;
			return a;
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized, to = toDirection.normalized;
			if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f) return identity;
			float dot = Vector3.Dot(from, to);
			if (dot < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, from);
				if (axis.sqrMagnitude < 1E-06f) axis = Vector3.Cross(Vector3.up, from);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(from, to);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives the identity here without a message; Unity also returns the
			// identity but logs that the look rotation viewing vector is zero.
			if (f.sqrMagnitude == 0f) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1E-10f) return FromToRotation(Vector3.forward, f);
			r = r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		// Rotation whose matrix has the columns r, u, f (an orthonormal basis).
		private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = System.MathF.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = System.MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = System.MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = System.MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			a = Normalize(a);
			b = Normalize(b);
			float dot = Dot(a, b);
			if (dot < 0f)
			{
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
				dot = -dot;
			}
			float wa, wb;
			if (dot > 0.9995f)
			{
				wa = 1f - t;
				wb = t;
			}
			else
			{
				float theta = System.MathF.Acos(dot);
				float sin = System.MathF.Sin(theta);
				wa = System.MathF.Sin((1f - t) * theta) / sin;
				wb = System.MathF.Sin(t * theta) / sin;
			}
			return Normalize(new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float sign = Dot(a, b) < 0f ? -1f : 1f;
			float wa = 1f - t, wb = t * sign;
			return Normalize(new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) return to;
			return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
		}

		public bool Equals(Quaternion other) { return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w); }
		public override bool Equals(object other) { return other is Quaternion && Equals((Quaternion)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			System.IFormatProvider inv = System.Globalization.CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, inv) + ", " + y.ToString(format, inv) + ", " + z.ToString(format, inv) + ", " + w.ToString(format, inv) + ")";
		}
	}
}
