using UnityEngine;

namespace Framework.Audio
{
	/// <summary>
	/// A sound asset: its clip and the category (AudioCategory.MUSIC or AudioCategory.SFX) whose
	/// volume settings it follows.
	/// </summary>
	public class AudioItem : ScriptableObject
	{
		public AudioClip clip;
		public string category = AudioCategory.SFX;
	}
}
