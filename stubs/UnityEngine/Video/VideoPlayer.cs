// Stand-in for UnityEngine.Video's VideoPlayer and VideoClip: no video is decoded, so a video prepares at once and plays to its end at once.
namespace UnityEngine.Video
{
	public class VideoClip : Object { }

	public class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer source);

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;

		public string url { get; set; }
		public VideoClip clip { get; set; }
		public bool isLooping { get; set; }
		public bool isPrepared { get; private set; }
		public bool isPlaying { get; private set; }

		public void Prepare()
		{
			if (isPrepared) return;
			isPrepared = true;
			prepareCompleted?.Invoke(this);
		}

		// The video reaches its end at once; a looping one goes on playing.
		public void Play()
		{
			Prepare();
			isPlaying = true;
			loopPointReached?.Invoke(this);
			if (!isLooping) isPlaying = false;
		}

		public void Pause() => isPlaying = false;

		public void Stop()
		{
			isPlaying = false;
			isPrepared = false;
		}
	}
}
