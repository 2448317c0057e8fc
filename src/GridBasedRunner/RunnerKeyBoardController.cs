/*
 * Keyboard driver for the runner: each frame the arrow keys and Space call the matching action.
 * GetKeyDown is used, so one press gives one action.
 */
using UnityEngine;


namespace GridBasedRunner
{
		[RequireComponent(typeof(Runner))]
		public class RunnerKeyBoardController : RunnerController
		{
				public void Update ()
				{
						Controls ();
				}
			
				void Controls ()
				{
						if (Input.GetKeyDown (KeyCode.RightArrow))
								DashRight ();
						if (Input.GetKeyDown (KeyCode.LeftArrow))
								DashLeft ();
						if (Input.GetKeyDown (KeyCode.UpArrow))
								JumpWithCurve ();
				
						if (Input.GetKeyDown (KeyCode.DownArrow))
								Slide ();
						if (Input.GetKeyDown (KeyCode.Space))	
								UseAbility ();
				}
		}
}
