namespace Framework.Logic
{
	/// <summary>
	/// A condition that a trigger polls each frame. Enable and Init prepare it, Play tells whether
	/// it holds now, and Draw shows its state on screen.
	/// </summary>
	public abstract class LogicCondition : ComponentMonoBehaviour
	{
		public virtual void Enable()
		{
		}

		public virtual void Init()
		{
		}

		public abstract bool Play();

		public virtual void Draw()
		{
		}
	}
}
