/*
 * Projectile ability that fires the base missile, then fires a second one from the runner's
 * current spot after SecondMissileDelay seconds. The delay runs as a coroutine on the game manager
 * because the ability is an asset rather than a scene component. The spawned object is remembered
 * so that a cancel can destroy it.
 */
namespace IXSARIA
{
    using Framework.Core;
    using GridBasedRunner;
    using System;
    using System.Collections;
    using UnityEngine;

    [CreateAssetMenu(menuName="Skill/Ability/DoubleProjectileAbility", fileName="DoubleProjectileAbility")]
    public class DoubleProjectileAbility : ProjectileAbility
    {
        public float SecondMissileDelay;
        public GameObjectRef SecondMissilePrefab;
        private GameObject secondMissileRef;

        public override void Use()
        {
            base.Use();
            GameManager.Instance.StartCoroutine(SendSecondMissile());
        }

        protected override void OnCancelMissile()
        {
            if(secondMissileRef)
            {
                Destroy(secondMissileRef);
                secondMissileRef = null;
            }
            base.OnCancelMissile();
        }

        private IEnumerator SendSecondMissile()
        {
            yield return new WaitForSeconds(this.SecondMissileDelay);
            // The cancel flag is checked again after the wait, so a cancel during the delay stops
            // the second shot.
            if(!this.isCancelled && (this.SecondMissilePrefab.Object != null))
            {
                GameObject missileObj = Instantiate<GameObject>(this.SecondMissilePrefab.Object);
                Missile missile = missileObj.GetComponent<Missile>();
                if(missile != null)
                {
                    missile.CurrentModule = RunnerGameManager.Runner.CurrentModule;
                    missile.Coord = RunnerGameManager.Runner.Coord;
                    // Height is added to the prefab's own value; for example, prefab height 1 with
                    // runner offset 0.5 gives 1.5.
                    missile.Height += RunnerGameManager.Runner.HeightOffset;
                    missile.PositionInCell = RunnerGameManager.Runner.PositionInCell;
                    secondMissileRef = missile.gameObject;
                }
                else
                {
                    // Without a Missile component, a FreeMissile is placed at the runner's world
                    // position instead. If the object has neither, it is left untracked.
                    FreeMissile freeMissile = missileObj.GetComponent<FreeMissile>();
                    if(freeMissile != null)
                    {
                        freeMissile.transform.position = Runner.Instance.transform.position;
                        secondMissileRef = freeMissile.gameObject;
                    }
                }
            }
            yield break;
        }
    }
}
