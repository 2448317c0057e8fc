using System;
using UnityEngine;

namespace Framework
{
	/// <summary>
	/// Reads one finger (or the mouse) and tells a swipe from a tap. A press that moves farther
	/// than swipeThreshold (a fraction of the screen height) is a swipe, raised once per press as
	/// soon as it goes that far, in the direction of its larger axis, with the distance moved in
	/// pixels. A press released before that is a tap.
	/// </summary>
	public class SingleTouchManager : Manager<SingleTouchManager>
	{
		public event Action<object, float> OnSwipeUp;
		public event Action<object, float> OnSwipeDown;
		public event Action<object, float> OnSwipeLeft;
		public event Action<object, float> OnSwipeRight;
		public event Action OnTap;

		[SerializeField]
		float swipeThreshold = 0.05f;

		bool pressed;
		bool pressedByTouch;
		bool swiped;
		Vector2 startPosition;

		void Update()
		{
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				switch (touch.phase)
				{
					case TouchPhase.Began:
						Press(touch.position, true);
						break;
					case TouchPhase.Moved:
					case TouchPhase.Stationary:
						if (pressed && pressedByTouch) Move(touch.position);
						break;
					case TouchPhase.Ended:
						if (pressed && pressedByTouch)
						{
							Move(touch.position);
							Release();
						}
						break;
					case TouchPhase.Canceled:
						pressed = false;
						break;
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				Press(Input.mousePosition, false);
			}
			else if (pressed && !pressedByTouch)
			{
				Move(Input.mousePosition);
				if (!Input.GetMouseButton(0))
				{
					Release();
				}
			}
		}

		void Press(Vector2 position, bool byTouch)
		{
			pressed = true;
			pressedByTouch = byTouch;
			swiped = false;
			startPosition = position;
		}

		void Move(Vector2 position)
		{
			if (swiped) return;

			Vector2 delta = position - startPosition;
			if (delta.magnitude < swipeThreshold * Screen.height) return;

			swiped = true;
			Action<object, float> swipe;
			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				swipe = delta.x > 0 ? OnSwipeRight : OnSwipeLeft;
			else
				swipe = delta.y > 0 ? OnSwipeUp : OnSwipeDown;

			if (swipe != null)
			{
				swipe(this, delta.magnitude);
			}
		}

		void Release()
		{
			pressed = false;
			if (!swiped && OnTap != null)
			{
				OnTap();
			}
		}
	}
}
