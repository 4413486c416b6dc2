// Engine stand-in: UnityEngine.Color, computed for real (Unity is not on these machines).
namespace UnityEngine
{
	/// <summary>
	/// Holds only part of Unity's Color: there are no cyan, magenta, gray, grey, grayscale,
	/// maxColorComponent, linear or gamma members and no HSV conversion, so code that uses them
	/// will not compile against this stub.
	/// </summary>
	public struct Color : System.IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; this.a = 1f; }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return r;
					case 1: return g;
					case 2: return b;
					case 3: return a;
					default: throw new System.IndexOutOfRangeException("Invalid Color index(" + index + ")!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: r = value; break;
					case 1: g = value; break;
					case 2: b = value; break;
					case 3: a = value; break;
					default: throw new System.IndexOutOfRangeException("Invalid Color index(" + index + ")!");
				}
			}
		}

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp(Color a, Color b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Color LerpUnclamped(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator *(float f, Color a) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }

		// Approximate, as Unity compares colours: the 4-component difference is shorter than 1e-5.
		public static bool operator ==(Color lhs, Color rhs)
		{
			float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
			return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
		}
		public static bool operator !=(Color lhs, Color rhs) { return !(lhs == rhs); }

		public bool Equals(Color other) { return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a); }
		public override bool Equals(object other) { return other is Color && Equals((Color)other); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F3"); }
		public string ToString(string format)
		{
			System.IFormatProvider inv = System.Globalization.CultureInfo.InvariantCulture;
			return "RGBA(" + r.ToString(format, inv) + ", " + g.ToString(format, inv) + ", " + b.ToString(format, inv) + ", " + a.ToString(format, inv) + ")";
		}
	}
}

namespace UnityEngine
{
	// Engine stand-in: UnityEngine.Color32, bytes that convert to and from Color.
	public struct Color32
	{
		/// <summary>
		/// Unlike Unity's Color32, this stub has no Lerp or LerpUnclamped.
		/// </summary>
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public static implicit operator Color32(Color c)
		{
			return new Color32((byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.RoundToInt(Mathf.Clamp01(c.a) * 255f));
		}
	}
}
