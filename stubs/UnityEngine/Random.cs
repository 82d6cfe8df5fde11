// Stand-in for the Unity engine: Random, on a seeded generator so that runs repeat (EngineHost.Reset reseeds it).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Rng = new System.Random(0);

		internal static void Reset() { s_Rng = new System.Random(0); }

		public static float value { get { return (float)s_Rng.NextDouble(); } }

		// int 版は max を含まない、float 版は max を含む
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.sqrMagnitude <= 1f) return v;
				}
			}
		}
	}
}
