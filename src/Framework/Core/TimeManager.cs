using UnityEngine;

namespace Framework.Core
{
	/// <summary>
	/// The game's time scale: Set changes it at once, SetTarget eases it to a target over a
	/// duration of real time (unaffected by the time scale itself).
	/// </summary>
	public class TimeManager : MonoBehaviour
	{
		static TimeManager instance;

		float target;
		float speed;

		public static void Set(float timeScale)
		{
			Time.timeScale = timeScale;
			// Any easing under way stops here.
			if (instance != null)
			{
				instance.enabled = false;
			}
		}

		/// <summary>
		/// With no duration the time scale is set at once.
		/// </summary>
		public static void SetTarget(float timeScale, float duration = 0f)
		{
			if (duration <= 0f)
			{
				Set(timeScale);
				return;
			}
			if (instance == null)
			{
				GameObject holder = new GameObject("TimeManager");
				DontDestroyOnLoad(holder);
				instance = holder.AddComponent<TimeManager>();
			}
			instance.target = timeScale;
			instance.speed = Mathf.Abs(timeScale - Time.timeScale) / duration;
			instance.enabled = true;
		}

		void Update()
		{
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, target, speed * Time.unscaledDeltaTime);
			if (Time.timeScale == target)
			{
				enabled = false;
			}
		}
	}
}
