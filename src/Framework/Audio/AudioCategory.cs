using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// A group of sounds that the player can mute together. The choice is kept in PlayerPrefs, so
	/// it holds on the next start.
	/// </summary>
	public class AudioCategory
	{
		public const string MUSIC = "MUSIC";
		public const string SFX = "SFX";

		const string MUTE_KEY = "AudioMute_";

		readonly string name;
		bool muted;

		internal AudioCategory(string name)
		{
			this.name = name;
			muted = PlayerPrefs.GetInt(MUTE_KEY + name, 0) == 1;
		}

		public bool IsMuted()
		{
			return muted;
		}

		/// <summary>
		/// Also silences, or lets be heard again, the sounds of the category that are playing.
		/// </summary>
		public void SetMute(bool mute)
		{
			muted = mute;
			PlayerPrefs.SetInt(MUTE_KEY + name, mute ? 1 : 0);
			PlayerPrefs.Save();
			AudioManager.ApplyMute(name, mute);
		}
	}
}
