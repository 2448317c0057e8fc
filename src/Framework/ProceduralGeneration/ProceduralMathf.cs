/*
 * Turns t into a repeatable value from min toward max, so the same t always gives the same result.
 */
using UnityEngine;

namespace Framework.ProceduralGeneration{
	public static class ProceduralMathf {

		public static float SeededRandom(float min, float max, float t) {
			float seed = Mathf.Abs(Mathf.Sin(t * 321.32f)) % 1.0f;
			float rmax = max - min;
			seed *= rmax;
			seed += min;
			return seed;
		}
	}
}
