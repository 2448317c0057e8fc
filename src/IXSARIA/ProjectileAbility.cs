/*
 * Fires one or more missiles after a delay. Use optionally plays a call state on the current
 * costume and, for a fake missile, flags the costume and listens for its cancel event. It then
 * starts SendMissile as a coroutine on GameManager, since a ScriptableObject cannot host one. Each
 * shot spawns either a grid Missile placed at the runner's cell or a FreeMissile placed at the
 * runner's world position, and a cancel destroys the latest shot and blocks the rest.
 */
using Framework;
using Framework.Audio;
using Framework.Core;
using System.Collections;
using System.Collections.Generic;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "ProjectileAbility", menuName = "Skill/Ability/ProjectileAbility")]
    public class ProjectileAbility : Ability
    {
        public string CallState;
        /// <summary>
        /// Number of loop iterations in SendMissile; zero or less fires nothing.
        /// </summary>
        public int multipleShot = 1;
        public float MissileDelay;
        public bool MustCallState;

        public bool UseFakeMisille;
        public GameObjectRef MissilePrefab;
        public float timeBetweenShot;

        protected bool isCancelled;

        GameObject missileRef;

        public override void Update()
        {
            base.Update();
            UpdatCooldowns();
        }

        public override void Use()
        {
            base.Use();
            isCancelled = false;
            if(MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
                if(UseFakeMisille)
                {
                    Runner.Instance.CurrentHero.CurrentCostume.IsUsingFakeMissile = true;
                    Runner.Instance.CurrentHero.CurrentCostume.OnCancelMissile += OnCancelMissile;
                }
            }

            GameManager.Instance.StartCoroutine(SendMissile());
        }
        
        /// <summary>
        /// The cooldown refills only while the ability is not in use.
        /// </summary>
        void UpdatCooldowns()
        {
            if(!IsInUse)
                Cooldown.Fill(Time.deltaTime * Time.timeScale);
        }

        /// <summary>
        /// Unsubscribes itself first, so one cancel is handled per subscription. Only the shot held
        /// in missileRef is destroyed, and isCancelled stops SendMissile from spawning any more.
        /// </summary>
        protected virtual void OnCancelMissile()
        {
            Runner.Instance.CurrentHero.CurrentCostume.OnCancelMissile -= OnCancelMissile;
            if(missileRef)
            {
                GameObject.Destroy(missileRef);
                missileRef = null;
            }
            AudioManager.Stop(this.audioToPlayOnUse, false);
            isCancelled = true;
        }

        /// <summary>
        /// Timing: MissileDelay 0.5, timeBetweenShot 0.2 and multipleShot 3 spawn shots about 0.7,
        /// 0.9 and 1.1 seconds after Use. After a cancel the loop still runs out its waits but
        /// spawns nothing.
        /// </summary>
        IEnumerator SendMissile()
        {
            yield return new WaitForSeconds(MissileDelay);

            int _qteMissil = multipleShot;

            while (_qteMissil > 0) {

                yield return new WaitForSeconds(timeBetweenShot);

                if (!isCancelled)
                {
                    if (MissilePrefab.Object != null)
                    {
                        GameObject missileObj = GameObject.Instantiate(MissilePrefab.Object);
                        Missile missile = missileObj.GetComponent<Missile>();
                        
                        // Classic mode setup
                        if (missile != null)
                        {
                            missile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
                            missile.Coord = RunnerGameManager.Runner.Coord;
                            missile.Height += RunnerGameManager.Runner.HeightOffset;
                            missile.PositionInCell = RunnerGameManager.Runner.PositionInCell;
                            // missileRef always holds the most recent shot, which is the one
                            // OnCancelMissile destroys.
                            missileRef = missile.gameObject;
                        }
                        else
                        {
                            // Free mode setup
                            FreeMissile freeMissile = missileObj.GetComponent<FreeMissile>();
                            if (freeMissile != null)
                            {
                                freeMissile.transform.position = Runner.Instance.transform.position;
                                missileRef = freeMissile.gameObject;
                            }
                        }
                    }
                }

                _qteMissil--;
            }
        }
    }
}
