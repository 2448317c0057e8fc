namespace Framework.ProceduralGeneration
{
	/// <summary>
	/// Random-looking numbers that depend only on a seed, so that a generated level comes out the
	/// same on every load.
	/// </summary>
	public static class NoiseUtil
	{
		/// <summary>
		/// An int from min (inclusive) to max (exclusive) picked by the seed; min when the range
		/// is empty.
		/// </summary>
		public static int Range(int min, int max, int seed)
		{
			if (max <= min) return min;
			return min + (int)(Hash((uint)seed) % (uint)(max - min));
		}

		/// <summary>
		/// Mixes the bits of the seed so that neighbouring seeds give unrelated values.
		/// </summary>
		static uint Hash(uint x)
		{
			x ^= x >> 16;
			x *= 0x7feb352d;
			x ^= x >> 15;
			x *= 0x846ca68b;
			x ^= x >> 16;
			return x;
		}
	}
}
