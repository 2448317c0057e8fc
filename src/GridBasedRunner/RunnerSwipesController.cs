/*
 * Touch driver for the runner. Start publishes the static Instance and subscribes the swipe and
 * tap handlers on SingleTouchManager; OnDestroy unsubscribes them. Each handler acts only when
 * CanDoAction finds a live, visible hero and an unpaused game. Separately, Update maps the held
 * pointer's horizontal screen position through FreeModeCurve into Runner.FreeFromLanesPosition.
 */
using UnityEngine;
using Framework;
using Framework.Core;
using IXSARIA;

namespace GridBasedRunner
{
	[RequireComponent(typeof(Runner))]
	public class RunnerSwipesController : RunnerController
	{
		public static RunnerSwipesController Instance;
		public AnimationCurve FreeModeCurve;

		void Start ()
		{
			Instance = this;
			Manager <SingleTouchManager>.Instance.OnSwipeUp += SwipeUp;
			Manager <SingleTouchManager>.Instance.OnSwipeRight += SwipeRight;
			Manager <SingleTouchManager>.Instance.OnSwipeDown += SwipeDown;
			Manager <SingleTouchManager>.Instance.OnSwipeLeft += SwipedLeft;
			Manager <SingleTouchManager>.Instance.OnTap += Tap;


		}

		public void Update ()
		{
			if (Runner.Instance.CurrentModule == null || Runner.Instance.CurrentModule.Pattern == null)
				return;

			if (Input.GetMouseButton (0))
			{
				// A curve output of -1..1 is remapped onto 0..1 for Lerp. The range spans three
				// lanes minus half a lane at each edge. Example: GridSizeWidth 2 gives limit 3 and
				// keepDist 1, so positions run from -2 to 2.
				float vel = FreeModeCurve.Evaluate(Input.mousePosition.x / Screen.width);
				vel *= 0.5f;
				vel += 0.5f;
				
				float limit = Runner.Instance.CurrentModule.Pattern.GridSizeWidth * 3 * 0.5f;
				float keepDist = Runner.Instance.CurrentModule.Pattern.GridSizeWidth * 0.5f;
				
				Runner.Instance.FreeFromLanesPosition = Mathf.Lerp(-limit + keepDist, limit - keepDist, vel);
			}
		}

		protected override void OnDestroy()
		{
			Manager < SingleTouchManager>.Instance.OnSwipeUp -= SwipeUp;
			Manager < SingleTouchManager>.Instance.OnSwipeRight -= SwipeRight;
			Manager < SingleTouchManager>.Instance.OnSwipeDown -= SwipeDown;
			Manager < SingleTouchManager>.Instance.OnSwipeLeft -= SwipedLeft;
			Manager <SingleTouchManager>.Instance.OnTap -= Tap;
		}

		void SwipeUp (object sender, float value)
		{
			if (CanDoAction())
				JumpWithCurve();
		}

		void SwipeRight (object sender, float value)
		{
			if (CanDoAction())
				DashRight();
		}

		void SwipeDown (object sender, float value)
		{
			if (CanDoAction())
				Slide();
		}

		void SwipedLeft (object sender, float value)
		{
			if (CanDoAction())
				DashLeft();
		}
	
		void Tap()
		{
			if (CanDoAction())
				UseAbility();
		}

		bool CanDoAction ()
		{
			return Runner.Instance != null 
				&& Runner.Instance.CurrentHero != null
					&& Runner.Instance.CurrentHero.CurrentCostume != null
					&& RunnerGameManager.Instance.IsTeamAlive
					&& Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.activeSelf
					&& !GameManager.Instance.IsPaused
			;
		
		}
	}
}
