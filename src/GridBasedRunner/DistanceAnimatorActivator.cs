/*
 * Plays a legacy Animation once, the first frame the runner comes within Treshold units of this
 * object; missing references skip the check for that frame.
 */
using UnityEngine;
using Framework.Audio;
using Framework.Core;
using Framework;

namespace GridBasedRunner
{
	public class DistanceAnimatorActivator : MonoBehaviour 
	{
		public Animation Animation;
		bool isDone;
		
		public float Treshold = 50.0f;
		
		void Awake()
		{
			isDone = true;
		}
		
		void Update()
		{
			TriggerDistance();
		}
		
		void TriggerDistance()
		{
			if(Animation == null ||  RunnerGameManager.Instance.Cam == null || Runner.Instance == null)
				return;
			float distance = (transform.position - Runner.Instance.transform.position).magnitude;
			// The distance is a full 3D length, so with Treshold 50 a runner 49 units away
			// triggers the animation; isDone then stays false and blocks replays.
			if(distance<Treshold && isDone)
			{
				isDone = false;
				Animation.Play();
			}
		}
	}
}
