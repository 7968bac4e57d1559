// Stand-in for Unity's UnityEngine (not the real engine): Random, a System.Random that a seed resets.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int s = Environment.TickCount;
		static System.Random rng = new System.Random(s);

		public static int seed { get => s; set { s = value; rng = new System.Random(value); } }

		public static float value => rng.Next(0x1000001) / (float)0x1000000;

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? (int)(min + rng.NextInt64((long)max - min)) : (int)(min - rng.NextInt64((long)min - max));
		}
	}
}
