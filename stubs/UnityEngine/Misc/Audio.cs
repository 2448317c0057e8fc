// Stand-in for UnityEngine's AudioClip, AudioSource and AudioListener: they keep their state; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		[System.NonSerialized] bool playing, paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }

		// Playing from Play (or UnPause) until Stop or Pause.
		public bool isPlaying => playing;

		public void Play()
		{
			time = 0f;
			playing = clip != null;
			paused = false;
		}

		public void Stop()
		{
			playing = paused = false;
			time = 0f;
		}

		public void Pause()
		{
			paused = playing;
			playing = false;
		}

		public void UnPause()
		{
			playing = playing || paused;
			paused = false;
		}

		// No sound is made, so a one-shot is over at once.
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
