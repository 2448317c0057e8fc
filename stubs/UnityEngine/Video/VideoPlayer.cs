// Stand-in for UnityEngine.Video: the game names the namespace but none of its members (its videos play in its own view).
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour { }
}
