/*
 * Drives a boss chase as a special Missile. Each fixed step checks whether the runner is far
 * enough ahead to start the fight and whether the boss is near its module's end to finish it. The
 * StartFight and EndFight coroutines switch music, HUD, camera targets and swipe flipping, and
 * there is a four-second intro before IsFighting turns true. The AttackTimer fills only in the
 * Idle_Lobo animation state, and when ready it runs the three attacks in turn. The static Instance
 * and IsFighting are readable from outside, and StopChasing and ResumeChase toggle the chase.
 */
using Framework;
using Framework.Audio;
using Framework.UI;
using GridBasedRunner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class Lobo : GridBasedRunner.Missile
    {
        public static bool IsFighting = false;

        public GenericEventHandler OnFightStart;
        public GenericEventHandler OnFightEnd;

        public Vector3 PosOffset;
        public Vector3 PositionAimOffset;

        public Vector3 Shot1CamPosOffset;
        public Vector3 Shot1CamAimOffset;

        public float StartEventDistance;
        public float EndEventDistance;

        public GridBasedRunner.Missile Attack1Missile;

        public GameObject Visual;

        /// <summary>
        /// This is the index into Attacks of the next attack to run.
        /// </summary>
        int CurrentAction = 0;

        System.Action[] Attacks;

        public Cooldown AttackTimer;

        public Animator Animator;

        public Framework.Camera.CameraOverrider CameraOverriderStartLobo;

        public Framework.Camera.CameraOverrider CameraOverriderDuringLobo;

        static Lobo instance;
        public static Lobo Instance { get { return instance; } }

        bool EventStarted;
        bool EventEnded;
        /// <summary>
        /// True from the start trigger until the end trigger, which includes the intro before
        /// IsFighting is set.
        /// </summary>
        public bool IsActive { get { return EventStarted && !EventEnded; } }

        protected override void Start()
        {
            Debug.Log("LOBO START");
            base.Start();
            instance = this;
            EventStarted = false;
            EventEnded = false;
            Visual.SetActive(false);
            AttackTimer.OnReady += Attack;
            IsFighting = false;

            Attacks = new Action[3];
            Attacks[0] = Attack1;
            Attacks[1] = Attack2;
            Attacks[2] = Attack3;

            // When no module was assigned, falls back to the Module of the Pattern on the parent.
            // That parent must carry a Pattern.
            if (CurrentModule == null)
                CurrentModule = transform.parent.GetComponent<Pattern>().Module;
        }

        protected override void FixedUpdate()
        {
            // Skips the whole step, movement included, while timeScale is below 1.
            if (Time.timeScale < 1)
                return;
            base.FixedUpdate();

            DetectStartEvent();
            DetectEndEvent();

            if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Idle_Lobo"))
                AttackTimer.Fill(Time.deltaTime);
        }

        IEnumerator StartFight()
        {
            AudioManager.Play(AudioTag.SFX_LOBO_ARRIVE, false);
            AudioManager.Play(AudioTag.SFX_LOBO_LOOP, false);
            AudioManager.Play(AudioTag.MUSIC_LOBO, true);
            Runner.Instance.ForceStopPowers();

            if (OnFightStart != null)
                OnFightStart();

            IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
            hud.SetForLobo();
            yield return new WaitForSeconds(0.1f);

            Visual.SetActive(true);

            // Snaps the runner to its original target speed, and the boss's speed target is then
            // matched to it.
            Runner.Instance.Speed.ForceImediateValue(Runner.Instance.oriTargetSpeed);

            CameraOverriderStartLobo.SetCameraOverride();

            RunnerGameManager.Instance.Cam.TargetAimTracker = transform;
            RunnerGameManager.Instance.Cam.TargetPositionTracker = transform;
            RunnerGameManager.Instance.Cam.UpNodeTracker = transform;

            speed.Target = Runner.Instance.Speed.Target;


            // During the intro the camera follows the boss. Afterwards, position and up follow the
            // runner while the aim stays on the boss.
            yield return new WaitForSeconds(4);

            IsFighting = true;
            RunnerSwipesController.Instance.FlipHorizontal = true;

            CameraOverriderDuringLobo.SetCameraOverride();

            RunnerGameManager.Instance.Cam.TargetAimTracker = transform;
            RunnerGameManager.Instance.Cam.TargetPositionTracker = Runner.Instance.transform;
            RunnerGameManager.Instance.Cam.UpNodeTracker = Runner.Instance.transform;

            speed.Target = Runner.Instance.Speed.Target;
        }

        IEnumerator EndFight()
        {
            // Ends at once if IsFighting is already false when the coroutine runs.
            if (!IsFighting)
                yield break;

            if (OnFightEnd != null)
                OnFightEnd();

            IngameHudScreen hud = UIManager.GetInstance<IngameHudScreen>();
            hud.EndLoboFight();

            IsFighting = false;

            speed.Target = 0;

            AudioManager.Stop(AudioTag.SFX_LOBO_LOOP, false);
            AudioManager.Play(AudioTag.SFX_LOBO_LEAVE, false);

            // Going back to default music from the boss
            VillainData data = Manager<VillainManager>.Instance.GetVillainDataFromType(GameManager.Instance.CurrentChapter.vilainType);
            AudioManager.Play(data.LevelMusic, true);

            yield return new WaitForSeconds(2.0f);

            hud.SetForNormalGamePlay();

            RunnerSwipesController.Instance.FlipHorizontal = false;

            Runner.Instance.MainCameraOverrider.SetCameraOverride();
        }

        void DetectStartEvent()
        {
            if (EventStarted)
                return;

            // The fight starts only once the boss's local z is at least -1 and the runner is at
            // least StartEventDistance ahead in world z.
            if (transform.localPosition.z < -1)
                return;

            float distance = Runner.Instance.transform.position.z - transform.position.z;
            if (distance < StartEventDistance)
                return;

            StartCoroutine(StartFight());
            EventStarted = true;
        }

        void DetectEndEvent()
        {
            if (!IsFighting)
                return;

            if (EventEnded)
                return;

            // Example: module length 200, boss 185 along it, EndEventDistance 20. That leaves 15,
            // which is not above 20, so the fight ends.
            float distance = Mathf.Abs(transform.position.z - CurrentModule.transform.position.z);
            float distanceToGoal = CurrentModule.ModuleLength - distance;

            if (distanceToGoal > EndEventDistance)
                return;
            StartCoroutine(EndFight());
            EventEnded = true;
        }

        void Attack1()
        {
            Animator.Play("FireWithGun");
            CameraOverriderDuringLobo.SetCameraOverride();
        }

        void Attack2()
        {
            // Moves the boss to the runner's X cell, keeping its own Y and Z.
            Coord = new GridBasedRunner.IntVector3(Runner.Instance.Coord.X, Coord.Y, Coord.Z);
            CameraOverriderDuringLobo.SetCameraOverride();
        }

        void Attack3()
        {
            Coord = new GridBasedRunner.IntVector3(Runner.Instance.Coord.X, Coord.Y, Coord.Z);
            CameraOverriderDuringLobo.SetCameraOverride();
        }

        void Attack()
        {
            if (!IsFighting)
                return;
            Attacks[CurrentAction]();

            // Example: after Attack3 at index 2 the index becomes 3, equal to the length, so it
            // resets to 0.
            CurrentAction++;
            if (CurrentAction >= Attacks.Length)
                CurrentAction = 0;

            AttackTimer.Use();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the static reference so Instance does not point at a destroyed boss.
            instance = null;
        }

        /// <summary>
        /// With IsFighting false, Attack still fires from the timer but returns early.
        /// </summary>
        public void StopChasing()
        {
            IsFighting = false;
            speed.Target = 0;
            Animator.Play("Idle_Lobo");
        }

        public void ResumeChase()
        {
            IsFighting = true;
            speed.Target = Runner.Instance.oriTargetSpeed;
        }
    }
}
