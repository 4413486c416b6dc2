// Engine stand-in: UnityEngine.Rect, computed for real (Unity is not on these machines).
namespace UnityEngine
{
	public struct Rect : System.IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) { x = position.x; y = position.y; width = size.x; height = size.y; }
		public Rect(Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }

		public static Rect zero { get { return new Rect(0f, 0f, 0f, 0f); } }

		public void Set(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 position { get { return new Vector2(x, y); } set { x = value.x; y = value.y; } }
		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		public Vector2 center
		{
			get { return new Vector2(x + width / 2f, y + height / 2f); }
			set { x = value.x - width / 2f; y = value.y - height / 2f; }
		}
		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }

		// xMin is x and xMax is x + width (a negative width is kept as it is); setting a min edge keeps the opposite edge where it was.
		public float xMin { get { return x; } set { float oldMax = xMax; x = value; width = oldMax - x; } }
		public float yMin { get { return y; } set { float oldMax = yMax; y = value; height = oldMax - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
		public bool Contains(Vector3 point, bool allowInverse)
		{
			if (!allowInverse) return Contains(point);
			return Normalized(this).Contains(point);
		}

		// The same area with a non-negative width and height.
		private static Rect Normalized(Rect r)
		{
			if (r.width < 0f) { r.x += r.width; r.width = -r.width; }
			if (r.height < 0f) { r.y += r.height; r.height = -r.height; }
			return r;
		}

		public static bool operator ==(Rect lhs, Rect rhs)
		{
			return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
		}
		public static bool operator !=(Rect lhs, Rect rhs) { return !(lhs == rhs); }

		public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
		public override bool Equals(object other) { return other is Rect && Equals((Rect)other); }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

		public override string ToString() { return ToString("F2"); }
		public string ToString(string format)
		{
			System.IFormatProvider inv = System.Globalization.CultureInfo.InvariantCulture;
			return "(x:" + x.ToString(format, inv) + ", y:" + y.ToString(format, inv) + ", width:" + width.ToString(format, inv) + ", height:" + height.ToString(format, inv) + ")";
		}
	}
}
