/*
 * Power asset that switches the runner into fly mode with the flight animation. On deactivation,
 * it returns the runner to running and then calls Use on the hero's ActivatePower.
 */
using UnityEngine;

namespace IXSARIA
{
	// This Power ( called Flight ) allows to Wonder Woman to fly.
	[CreateAssetMenu(fileName = "PowerWonderWomanFlight", menuName = "Skill/Power/WonderWoman/WonderWomanFlight", order = 0)]
	public class WonderWomanFlight : GridBasedRunner.Power
	{
		public override void Use()
		{
			base.Use();
			GridBasedRunner.Runner.Instance.FlyModeOn();
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.PlayFlight();
		}
		
		public override void Deactivate ()
		{
			base.Deactivate();
			// Only the runner's existence is checked; its hero and costume are used directly.
			if(GridBasedRunner.Runner.Instance == null)
				return;
			GridBasedRunner.Runner.Instance.FlyModeOff();
			GridBasedRunner.Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
			GridBasedRunner.Runner.Instance.CurrentHero.ActivatePower.Use();
			
		}
	}
}
