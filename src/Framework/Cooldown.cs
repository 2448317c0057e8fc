using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// A gauge that fills up to maxValue (seconds, when filled with frame times). It is ready once
	/// full: each fill then raises OnReady, until Use empties it for the next round.
	/// </summary>
	[Serializable]
	public class Cooldown
	{
		public float maxValue = 1f;

		[SerializeField]
		float value;

		public event Action OnReady;

		public bool IsReady
		{
			get { return value >= maxValue; }
		}

		/// <summary>
		/// How full the gauge is, from 0 to 1.
		/// </summary>
		public float PercentReady
		{
			get { return maxValue > 0f ? Mathf.Clamp01(value / maxValue) : 1f; }
		}

		/// <summary>
		/// Adds to the gauge, up to full; a full gauge stays ready, so whoever waits on OnReady and
		/// does not Use it is called again at the next fill.
		/// </summary>
		public void Fill(float amount)
		{
			value = Mathf.Min(value + amount, maxValue);
			if (IsReady && OnReady != null)
			{
				OnReady();
			}
		}

		public void Use()
		{
			value = 0f;
		}

		public void SetReady()
		{
			Fill(maxValue);
		}
	}
}
