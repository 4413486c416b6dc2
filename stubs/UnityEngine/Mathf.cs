// Engine stand-in: UnityEngine.Mathf, computed for real (Unity is not on these machines).
namespace UnityEngine
{
	/// <summary>
	/// Only part of Unity's Mathf is here: members such as Asin, Pow, Ceil, InverseLerp, SmoothDamp
	/// and Approximately are absent, so code using them will not compile against this stub.
	/// </summary>
	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return System.MathF.Sin(f); }
		public static float Cos(float f) { return System.MathF.Cos(f); }
		public static float Tan(float f) { return System.MathF.Tan(f); }
		public static float Acos(float f) { return System.MathF.Acos(f); }
		public static float Atan(float f) { return System.MathF.Atan(f); }
		public static float Atan2(float y, float x) { return System.MathF.Atan2(y, x); }
		public static float Sqrt(float f) { return System.MathF.Sqrt(f); }
		public static float Abs(float f) { return System.MathF.Abs(f); }
		public static int Abs(int value) { return System.Math.Abs(value); }
		public static float Log(float f) { return System.MathF.Log(f); }
		public static float Log(float f, float p) { return System.MathF.Log(f, p); }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Min(params float[] values)
		{
			if (values == null || values.Length == 0) return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
			return m;
		}
		public static int Min(params int[] values)
		{
			if (values == null || values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
			return m;
		}
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Max(params float[] values)
		{
			if (values == null || values.Length == 0) return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
			return m;
		}
		public static int Max(params int[] values)
		{
			if (values == null || values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
			return m;
		}

		// Unity rounds half to even (System.Math.Round's default).
		public static float Round(float f) { return (float)System.Math.Round(f); }
		public static float Floor(float f) { return System.MathF.Floor(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static int FloorToInt(float f) { return (int)System.MathF.Floor(f); }

		// Unity's Sign answers 1 for zero.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}
		public static int Clamp(int value, int min, int max)
		{
			if (value < min) value = min;
			else if (value > max) value = max;
			return value;
		}
		public static float Clamp01(float value)
		{
			if (value < 0f) return 0f;
			if (value > 1f) return 1f;
			return value;
		}

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float LerpUnclamped(float a, float b, float t) { return a + (b - a) * t; }
		public static float LerpAngle(float a, float b, float t)
		{
			float delta = Repeat(b - a, 360f);
			if (delta > 180f) delta -= 360f;
			return a + delta * Clamp01(t);
		}
		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}
		public static float Repeat(float t, float length)
		{
			return Clamp(t - Floor(t / length) * length, 0f, length);
		}
		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - Abs(t - length);
		}
		public static float DeltaAngle(float current, float target)
		{
			float delta = Repeat(target - current, 360f);
			if (delta > 180f) delta -= 360f;
			return delta;
		}
	}
}
