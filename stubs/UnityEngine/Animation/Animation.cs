// Stand-in for UnityEngine's legacy Animation component and AnimationClip: a clip played runs to its end at once.
namespace UnityEngine
{
	public class AnimationClip : Object { }

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }

		public bool Play() => clip != null;
		public bool Play(string animation) => true;
	}
}
