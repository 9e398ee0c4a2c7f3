// Stand-in for the host engine's UnityEngine.Random: a seedable random source.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_random = new System.Random();
		static int s_seed;

		public static int seed { get { return s_seed; } set { InitState(value); } }
		public static void InitState(int seed) { s_seed = seed; s_random = new System.Random(seed); }

		public static float value { get { return (float)s_random.NextDouble(); } }

		// Min inclusive, max exclusive (max returned when equal to min), as the engine does.
		public static int Range(int min, int max) { return min < max ? s_random.Next(min, max) : min; }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * (float)(s_random.Next(0, 0x1000001) / (double)0x1000000); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(s_random.NextDouble());
				return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
			}
		}

	}
}
