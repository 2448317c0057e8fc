/*
 * Fires missiles and effect bursts on two cooldowns while the power is active, puts the runner
 * into free mode, and spawns a closing missile when the power ends. Use subscribes LaunchMissile
 * and RateFx to the cooldowns' OnReady events, Update feeds both cooldowns scaled frame time, and
 * Deactivate removes both handlers. Use also sets invincibility, an animator state, a camera
 * override and a start effect parented to the runner, and Deactivate undoes these. Each spawned
 * missile copies the runner's module, grid coordinate, cell position and free-mode position.
 */
namespace IXSARIA
{
	using Framework.Core;
    using UnityEngine;
    using GridBasedRunner;
    using Framework.Audio;


    [CreateAssetMenu(fileName = "AnimDestroyPower",
	                     menuName = "Skill/Power/Cyborg/AnimDestroyPower",
	                     order = 0)]
	public class AnimDestroyPower : Power
	{
        public Framework.Audio.AudioTag AudioTagFxRate;
        public Framework.Cooldown missileRate;
        public GameObjectRef MissileRef;
        public Framework.Camera.CameraOverrider CameraOverrider;
        public GameObjectRef FxStartRef;
        public GameObjectRef FxRateRef;
        public Framework.Cooldown FxRateRate;
        public bool IsInvincible;
        GameObject FxStartInstance;
        public bool MustCallState;
        public string CallState;
        public string DeactivateTrigger;
		public bool MustCallStateEnd;
		public string CallStateEnd;
        public GameObjectRef MissileEndRef;
		Missile MissileEndInstance;

		public override void Update()
		{
			base.Update();
			// Each frame adds Time.deltaTime multiplied by Time.timeScale, so 0.02 s at timeScale
			// 0.5 adds 0.01 to each cooldown.
			missileRate.Fill(Time.deltaTime * Time.timeScale);
            FxRateRate.Fill(Time.deltaTime * Time.timeScale);
		}

		public override void Use()
		{
			base.Use();

			// A handler is attached only when a prefab is set, so LaunchMissile and RateFx are
			// never reached with a null Object.
			if(MissileRef.Object != null)
				missileRate.OnReady += LaunchMissile;

            if (FxRateRef.Object != null)
                FxRateRate.OnReady += RateFx;

            if (IsInvincible)
                Runner.Instance.IsInvincible = true;

            if (MustCallState)
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);

            // Clears any leftover DeactivateTrigger, since an Animator trigger stays set until it
            // is consumed and a stale one from an earlier Deactivate could end the animation at
            // once.
            Runner.Instance.CurrentHero.CurrentCostume.animator.ResetTrigger(DeactivateTrigger);
			Runner.Instance.IsFreeModeOn = true;
			Runner.Instance.HeightOffset = 0;

            if (CameraOverrider != null)
			    CameraOverrider.SetCameraOverride();

            // The start effect is the last step and the only optional one, so everything above has
            // already run when this returns.
            if (FxStartRef.Object == null)
                return;

            FxStartInstance = Object.Instantiate(FxStartRef.Object);
            FxStartInstance.transform.SetParent(Runner.Instance.transform);
            FxStartInstance.transform.localPosition = Vector3.zero;
		}

		public override void Deactivate()
		{
			base.Deactivate();

			missileRate.OnReady -= LaunchMissile;
			FxRateRate.OnReady -= RateFx;

            Runner.Instance.IsInvincible = false;
            
            // Invincibility above is cleared even when the runner, hero, costume or animator is
            // gone, but in that case the rest of the teardown is skipped, including destroying the
            // start effect and spawning the end missile.
            if (Runner.Instance == null || Runner.Instance.CurrentHero == null || Runner.Instance.CurrentHero.CurrentCostume == null || Runner.Instance.CurrentHero.CurrentCostume.animator == null)
				return;

            Runner.Instance.IsFreeModeOn = false;

			Runner.Instance.CurrentHero.CurrentCostume.animator.SetTrigger(DeactivateTrigger);
			Runner.Instance.MainCameraOverrider.SetCameraOverride();
            
            if (FxStartInstance != null)
                Object.Destroy(FxStartInstance);

			if (MustCallStateEnd)
				Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallStateEnd);

			if (MissileEndRef.Object == null)
				return;

			GameObject missileTmp = Instantiate (MissileEndRef.Object);
			MissileEndInstance = missileTmp.GetComponent<Missile> ();
			MissileEndInstance.CurrentModule = RunnerGameManager.Runner.CurrentModule;
			MissileEndInstance.Coord = RunnerGameManager.Runner.Coord;
			// Height is added to, so the prefab's own height stays as an offset: a prefab Height
			// of 1 with HeightOffset 2 gives 3.
			MissileEndInstance.Height += RunnerGameManager.Runner.HeightOffset;
			MissileEndInstance.PositionInCell = RunnerGameManager.Runner.PositionInCell;
			MissileEndInstance.FreeModePos = Runner.Instance.FreeFromLanesPosition;
		}

        /// <summary>
        /// Reached only through the FxRateRate.OnReady subscription made in Use. It plays the rate
        /// sound, spawns one effect as a child at the runner's origin, then calls Use on
        /// FxRateRate.
        /// </summary>
        void RateFx()
        {
            AudioManager.Play(AudioTagFxRate);
            GameObject instanceFx = Object.Instantiate(FxRateRef.Object);
            instanceFx.transform.SetParent(Runner.Instance.transform);
            instanceFx.transform.localPosition = Vector3.zero;
            FxRateRate.Use();
        }

        /// <summary>
        /// Reached only from missileRate.OnReady. It spawns a missile at the runner's current grid
        /// and free-mode position, then calls Use on missileRate.
        /// </summary>
        void LaunchMissile()
        {

            GameObject missileTmp = Instantiate (MissileRef.Object);
            Missile missile = missileTmp.GetComponent<Missile> ();
            missile.CurrentModule = Runner.Instance.CurrentModule;
            missile.Coord = Runner.Instance.Coord;
            missile.Height += Runner.Instance.HeightOffset;
            missile.PositionInCell = Runner.Instance.PositionInCell;
            missile.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            missileRate.Use ();
		}
	}
}
