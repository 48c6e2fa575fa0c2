// Stand-in for Unity's UnityEngine.Random: the same ranges as Unity, from a fixed seed so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random(1);

		/// <summary>Between 0 and 1, both included.</summary>
		public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

		/// <summary>Between min and max, both included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>From min up to but not including max; min when they are equal; (max, min] when max is below min.</summary>
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? rng.Next(min, max) : min - rng.Next(min - max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = value * 2f * MathF.PI, r = MathF.Sqrt(value);
				return new Vector2(MathF.Cos(angle) * r, MathF.Sin(angle) * r);
			}
		}
	}
}
