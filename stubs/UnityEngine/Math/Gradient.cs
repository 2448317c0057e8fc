// Stands in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: colors blended over 0..1.
namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time) { color = col; this.time = time; }
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
	}

	[System.Serializable]
	public class Gradient
	{
		// Unity's new gradient: white, opaque, from 0 to 1.
		GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>
		/// Blends linearly between neighbouring keys, as Unity's default Blend mode does; Unity's
		/// Fixed mode and its colorKeys, alphaKeys and SetKeys are not offered here.
		/// </summary>
		public Color Evaluate(float time)
		{
			Color c = EvaluateColor(time);
			c.a = EvaluateAlpha(time);
			return c;
		}

		Color EvaluateColor(float time)
		{
			if (m_ColorKeys.Length == 0) return Color.white;
			if (time <= m_ColorKeys[0].time) return m_ColorKeys[0].color;
			for (int i = 1; i < m_ColorKeys.Length; i++)
			{
				if (time <= m_ColorKeys[i].time)
				{
					GradientColorKey k0 = m_ColorKeys[i - 1], k1 = m_ColorKeys[i];
					float span = k1.time - k0.time;
					return span <= 0f ? k1.color : Color.LerpUnclamped(k0.color, k1.color, (time - k0.time) / span);
				}
			}
			return m_ColorKeys[m_ColorKeys.Length - 1].color;
		}

		float EvaluateAlpha(float time)
		{
			if (m_AlphaKeys.Length == 0) return 1f;
			if (time <= m_AlphaKeys[0].time) return m_AlphaKeys[0].alpha;
			for (int i = 1; i < m_AlphaKeys.Length; i++)
			{
				if (time <= m_AlphaKeys[i].time)
				{
					GradientAlphaKey k0 = m_AlphaKeys[i - 1], k1 = m_AlphaKeys[i];
					float span = k1.time - k0.time;
					return span <= 0f ? k1.alpha : Mathf.LerpUnclamped(k0.alpha, k1.alpha, (time - k0.time) / span);
				}
			}
			return m_AlphaKeys[m_AlphaKeys.Length - 1].alpha;
		}
	}
}
