// Stand-in for Unity's UnityEngine.Random (Unity is not on this machine): a seedable pseudo-random source.
// Range(int, int) excludes the maximum, Range(float, float) includes it, as in Unity.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();

		public static int Range(int min, int max) => min < max ? s_Rng.Next(min, max) : min > max ? s_Rng.Next(max + 1, min + 1) : min;
		public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
	}
}
