// Stand-in for Unity's Random: the engine's random numbers, backed by System.Random.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Numbers come from System.Random, so a seed repeats its sequence here but gives other values
	/// than Unity's own generator does for that seed.
	/// </summary>
	public static class Random
	{
		static System.Random rng = new System.Random();
		static int currentSeed;

		public static void InitState(int seed)
		{
			currentSeed = seed;
			rng = new System.Random(seed);
		}

		public static int seed
		{
			get { return currentSeed; }
			set { InitState(value); }
		}

		// float range: both ends inclusive
		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}

		// int range: max exclusive (min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return rng.Next(min, max);
		}

		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(1f - z * z);
				return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * Mathf.Pow(value, 1f / 3f); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float r = Mathf.Sqrt(value);
				return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
			}
		}

		public static Quaternion rotation
		{
			get
			{
				float u1 = value, u2 = value * Mathf.PI * 2f, u3 = value * Mathf.PI * 2f;
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}
