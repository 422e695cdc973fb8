// Stand-in for Unity's UnityEngine.Random: one shared generator (System.Random); setting seed restarts it,
// so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int seedValue = Environment.TickCount;
		static System.Random rng = new System.Random(seedValue);

		public static int seed
		{
			get { return seedValue; }
			set { seedValue = value; rng = new System.Random(value); }
		}

		// 0..1, both ends included.
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min..max-1.
		public static int Range(int min, int max) { return rng.Next(min, max); }
	}
}
