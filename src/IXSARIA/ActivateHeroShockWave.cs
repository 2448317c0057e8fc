/*
 * A power that spawns a shockwave missile at the runner's current grid position when used, and
 * destroys it when the power ends.
 */
using System;
using UnityEngine;
using Framework;
using Framework.Core;

namespace IXSARIA
{	
	[CreateAssetMenu(fileName = "ActivateHeroShockWave", menuName = "Skill/Power/ActivateHeroShockWave", order = 0)]
	public class ActivateHeroShockWave : GridBasedRunner.Power
	{	
		public GameObjectRef ShockwaveRef;
			
		private ShockWaveMissile missileInstance;
		
		public override void Use ()
		{ 
			base.Use();

			GameObject obj = GameObject.Instantiate(ShockwaveRef.Object);
			
			missileInstance = obj.GetComponent<ShockWaveMissile>();
			// Module, coordinate and cell position are copied from the runner. The height offset
			// is added to the prefab's own height, and GetSplineCoord runs only after these are
			// set.
			missileInstance.CurrentModule = GridBasedRunner.RunnerGameManager.Runner.CurrentModule;
			missileInstance.Coord = GridBasedRunner.RunnerGameManager.Runner.Coord;
			missileInstance.Height += GridBasedRunner.RunnerGameManager.Runner.HeightOffset;
			missileInstance.PositionInCell = GridBasedRunner.RunnerGameManager.Runner.PositionInCell;
			
			missileInstance.name = "Shock wave";
			
			missileInstance.GetSplineCoord();
		}
		
		public override void Update ()
		{ 
			base.Update();
			
		}
		
		public override void Deactivate ()
		{
			base.Deactivate();	
		
			// Only the most recently spawned missile is tracked here.
			if (missileInstance != null) GameObject.Destroy(missileInstance.gameObject);
		}
	}
}
