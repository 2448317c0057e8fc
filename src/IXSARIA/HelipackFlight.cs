/*
 * When the runner, hero and costume all exist, spawns a coin pattern, plays an anticipation
 * animation and enters free fly mode with its own camera override. Deactivate reverses this by
 * playing the run cycle, turning fly mode off and restoring the main camera. It then optionally
 * spawns an end missile at the runner's grid and free-mode position.
 */
namespace IXSARIA
{
    using UnityEngine;
    using GridBasedRunner;
    using Framework.Core;

    [CreateAssetMenu(fileName = "HelipackFlight",
	                     menuName = "Skill/Power/GreenArrow/HelipackFlight",
	                     order = 0)]
	public class HelipackFlight : Power
	{
        public GameObjectRef CoinMissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public GameObjectRef MissileEndRef;

        Missile MissileEndInstance;

		public override void Deactivate()
		{
			base.Deactivate();

			// Any missing link stops the teardown here, so neither fly mode nor the camera is
			// restored and no end missile is spawned.
			if (Runner.Instance == null)
				return;

			if (Runner.Instance.CurrentHero == null)
				return;

			if (Runner.Instance.CurrentHero.CurrentCostume == null)
				return;

			Runner.Instance.CurrentHero.CurrentCostume.animator.Play("RunCycle");
            Runner.Instance.IsFreeModeOn = false;
            Runner.Instance.FlyModeOff();
			Runner.Instance.MainCameraOverrider.SetCameraOverride();


			if (MissileEndRef.Object == null)
				return;

			GameObject missileTmp = Instantiate (MissileEndRef.Object);
			MissileEndInstance = missileTmp.GetComponent<Missile> ();
			MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
			// Height accumulates onto the prefab's value: a prefab Height of 0.5 plus HeightOffset
			// 1 gives 1.5.
			MissileEndInstance.Height += RunnerGameManager.Runner.HeightOffset;
			MissileEndInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
			MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
		}

		public override void Use()
        {
            base.Use();

            // Each level must be present; if any is null, Use does nothing beyond base.Use.
            if (Runner.Instance != null)
            {
                if (Runner.Instance.CurrentHero != null)
                {
                    if (Runner.Instance.CurrentHero.CurrentCostume != null)
                    {
                        AddCoinsPattern();
                        Runner.Instance.CurrentHero.CurrentCostume.animator.Play("HelipackFly_Anticipation_GreenArrow");
                        Runner.Instance.IsFreeModeOn = true;

						Runner.Instance.FlyModeOn();
						CameraOverrider.SetCameraOverride();
                    }
                }
            }
        }

        void AddCoinsPattern()
        {
            // Instantiated without a parent at the runner's world position, so the pattern is not
            // attached to the runner.
            Vector3 position = Runner.Instance.transform.position;
            GameObject go = (GameObject)GameObject.Instantiate(CoinMissileRef.Object, position, Quaternion.identity);
        }

        public override void Update()
        {
            base.Update();
        }

    }
}
