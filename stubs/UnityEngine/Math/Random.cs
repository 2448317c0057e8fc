// Stands in for Unity's UnityEngine.Random: seeded random numbers, from the clock at each start, or from the setting
// GAME_SEED where a run must repeat; a restart in the same process (Player.Restart) seeds DefaultSeed.
namespace UnityEngine
{
	public static class Random
	{
		public const int DefaultSeed = 12345;
		static System.Random s_Random = new System.Random(int.TryParse(System.Environment.GetEnvironmentVariable("GAME_SEED"), out var seed) ? seed : System.Environment.TickCount);

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		// 0 to 1, both ends included, as in Unity.
		public static float value { get { return s_Random.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		// The float range includes max.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// The int range excludes max; with max below min it runs from max + 1 up to min.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			if (minInclusive < maxExclusive) return (int)s_Random.NextInt64(minInclusive, maxExclusive);
			return (int)s_Random.NextInt64(maxExclusive + 1L, minInclusive + 1L);
		}
	}
}
