/*
 * Fury power. While it is active the runner is invincible and in free mode, the hero's visual is
 * hidden behind a fury object parented to the runner, the bottom HUD is hidden and a loop sound
 * plays. Use also cancels any jump and resets the user's fury charge. Each Update fills the
 * missile cooldown, whose OnReady calls LaunchMissile to play a laser sound, spawn a missile at
 * the runner's grid position and spend the cooldown. Deactivate first removes the fury object and
 * stops the loop, then restores the HUD, the runner flags, the visual, the run animation and the
 * main camera.
 */
using Framework;
using Framework.Audio;
using Framework.Camera;
using Framework.Core;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{

    [CreateAssetMenu(fileName = "PowerLeagueFury", menuName = "Skill/Power/LeagueFury", order = 0)]
    public class LeagueFuryPower : Power
    {
        public CameraOverrider CameraOverrider;
        public GameObjectRef    MissileRef;
        public Cooldown           missileRate;
      
        [SerializeField]
        private int                 powerUseNeeded = 4;
        [SerializeField]
        private GameObjectRef       leagueFuryRef = new GameObjectRef();

        private GameObject leagueFuryObject;
        private float originalFov;


        public int NbPowerNeeded
        { get { return powerUseNeeded; } }


        public override void Use()
        {
            base.Use();
            AudioManager.Play(AudioTag.SFX_FURY_LOOP);
            IngameHudScreen InGameHUD = UIManager.GetInstance<IngameHudScreen>();
            InGameHUD.Bottom.SetActive(false);
            Runner.Instance.CancelJump();
            Manager<UserManager>.Instance.ResetLeagueFuryCharge();
            // The GameObjectRef is passed directly to Instantiate<GameObject>, so it must convert
            // implicitly to the prefab GameObject.
            leagueFuryObject = GameObject.Instantiate<GameObject>(leagueFuryRef);
            Runner.Instance.IsInvincible = true;
            Runner.Instance.IsFreeModeOn = true;
            // Placed at the runner before parenting, so the fury object sits on the runner and
            // follows it.
            leagueFuryObject.transform.position = Runner.Instance.transform.position;
            leagueFuryObject.transform.parent = Runner.Instance.transform;
            Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.SetActive(false);
            CameraOverrider.SetCameraOverride();
            missileRate.OnReady += LaunchMissile;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            DeleteLeagueFury();
            AudioManager.Stop(AudioTag.SFX_FURY_LOOP);
            missileRate.OnReady -= LaunchMissile;
            // The fury object, loop sound and missile handler are cleaned up before these checks.
            // If the runner, hero, costume or HUD is missing, only the runner-state restore below
            // is skipped.
            if (Runner.Instance == null)
                return;

            if (Runner.Instance.CurrentHero == null)
                return;

            if (Runner.Instance.CurrentHero.CurrentCostume == null)
                return;
            IngameHudScreen InGameHUD = UIManager.GetInstance<IngameHudScreen>();
            if (InGameHUD == null)
                return;

            InGameHUD.Bottom.SetActive(true);
            Runner.Instance.IsFreeModeOn = false;
            Runner.Instance.CurrentHero.CurrentCostume.VisualInstance.SetActive(true);
            Runner.Instance.CurrentHero.CurrentCostume.PlayRun();
            Runner.Instance.IsInvincible = false;
            
            Runner.Instance.MainCameraOverrider.SetCameraOverride();
           
        }

        public override void Update()
        {
            base.Update();
            missileRate.Fill(Time.deltaTime * Time.timeScale);
        }


        private void LaunchMissile()
        {
            AudioManager.Play(AudioTag.SFX_FURY_LASER);
            GameObject Clone = (GameObject)Instantiate(MissileRef.Object);
            Missile tmpMissile = Clone.GetComponent<Missile>();

            tmpMissile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
            tmpMissile.Coord = RunnerGameManager.Runner.Coord;
            // Adds to the prefab's own height, so a prefab height of 1 with an offset of 2 gives
            // 3.
            tmpMissile.Height += RunnerGameManager.Runner.HeightOffset;
            tmpMissile.PositionInCell = RunnerGameManager.Runner.PositionInCell;

            tmpMissile.FreeModePos = Runner.Instance.FreeFromLanesPosition;

            missileRate.Use();

        }

        /// <summary>
        /// Also removes the fury object if this asset is destroyed while the power is still active.
        /// </summary>
        private void OnDestroy()
        {
            DeleteLeagueFury();
        }


        private void DeleteLeagueFury()
        {
            if (leagueFuryObject != null)
            {
                leagueFuryObject.transform.parent = null;
                GameObject.Destroy(leagueFuryObject);
            }
        }
    }
}
