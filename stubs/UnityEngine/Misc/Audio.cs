// Stand-in for UnityEngine's AudioClip and AudioSource: they keep their state; no sound is made.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		[System.NonSerialized] bool playing, paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		// Playing from Play (or UnPause) until Stop or Pause.
		public bool isPlaying => playing;

		public void Play()
		{
			playing = clip != null;
			paused = false;
		}

		public void Stop()
		{
			playing = paused = false;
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
	}
}
