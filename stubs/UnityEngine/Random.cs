// Stand-in for Unity's UnityEngine.Random (Unity is not on this machine): a seedable pseudo-random source.
// Range(int, int) excludes the maximum, Range(float, float) includes it, as in Unity.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random();
		static int s_Seed = Environment.TickCount;

		public static int seed { get => s_Seed; set => InitState(value); }
		public static void InitState(int seed) { s_Seed = seed; s_Rng = new System.Random(seed); }

		public static float value => (float)s_Rng.NextDouble();
		public static int Range(int min, int max) => min < max ? s_Rng.Next(min, max) : min > max ? s_Rng.Next(max + 1, min + 1) : min;
		public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);

		public static Vector3 onUnitSphere
		{
			get { float z = Range(-1f, 1f), a = Range(0f, Mathf.PI * 2f), r = Mathf.Sqrt(1f - z * z); return new Vector3(r * Mathf.Cos(a), r * Mathf.Sin(a), z); }
		}

		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));

		public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax) => ColorHSV(hueMin, hueMax, 0f, 1f, 0f, 1f, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
			=> ColorHSV(hueMin, hueMax, saturationMin, saturationMax, valueMin, valueMax, 1f, 1f);
		public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
		{
			Color c = Color.HSVToRGB(Range(hueMin, hueMax), Range(saturationMin, saturationMax), Range(valueMin, valueMax));
			c.a = Range(alphaMin, alphaMax);
			return c;
		}
	}
}
