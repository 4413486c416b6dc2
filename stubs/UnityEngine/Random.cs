// Engine stand-in: UnityEngine.Random, backed by System.Random (Unity is not on these machines).
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_rng = new System.Random();

		// Seeds the generator; the same seed gives the same sequence.
		public static void InitState(int seed)
		{
			s_rng = new System.Random(seed);
		}

		// A float in [0, 1], both ends included.
		public static float value { get { return s_rng.Next(0, 16777217) / 16777216f; } }

		// Float range: both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// Int range: max excluded (min when they are equal; for min > max, in (max, min]).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + (long)(s_rng.NextDouble() * ((long)max - min)));
			return (int)(min - (long)(s_rng.NextDouble() * ((long)min - max)));
		}

		public static Quaternion rotation
		{
			get
			{
				// Uniform random rotation (Shoemake).
				float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
				float s1 = System.MathF.Sqrt(1f - u1), s2 = System.MathF.Sqrt(u1);
				return new Quaternion(s1 * System.MathF.Sin(u2), s1 * System.MathF.Cos(u2), s2 * System.MathF.Sin(u3), s2 * System.MathF.Cos(u3));
			}
		}
	}
}
