/*
 * Launches grid missiles from the runner repeatedly while in use, driven by the missileRate timer;
 * while not in use it refills its own Cooldown instead.
 */
using Framework;
using Framework.Audio;
using Framework.Core;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    [CreateAssetMenu(fileName = "SwampThingRoll", menuName = "Skill/Ability/SwampThing/SwampThingRoll", order = 0)]
    public class SwampThingRoll : Ability
    {
        public GameObjectRef Missile;
        public Cooldown missileRate;
        public bool MustCallState;
        public string CallState;
        
        
        public override void Use()
        {
            base.Use();
            
            if(MustCallState)
            {
                Runner.Instance.CurrentHero.CurrentCostume.animator.Play(CallState);
            }
            
            // Removing before adding keeps exactly one LaunchMissile subscription however many
            // times Use is called.
            missileRate.OnReady -= LaunchMissile;
            missileRate.OnReady += LaunchMissile;
        }

        public override void Update()
        {
            base.Update();
            if(!IsInUse)
                Cooldown.Fill(Time.deltaTime * Time.timeScale);
            else
            {
                // missileRate is filled only while the ability is in use, and its OnReady triggers
                // each launch.
                missileRate.Fill(Time.deltaTime * Time.timeScale);
            }
                
        }

        public override void Deactivate()
        {
            base.Deactivate();
        }

        void LaunchMissile()
        {
            GameObject missileObject = GameObject.Instantiate(Missile.Object) as GameObject;
            Missile m = missileObject.GetComponent<Missile>();
            m.CurrentModule = Runner.Instance.CurrentModule;
            m.Coord = Runner.Instance.Coord;
            // The offset is added to the height the prefab already defines.
            m.Height += Runner.Instance.HeightOffset;
            m.PositionInCell = Runner.Instance.PositionInCell;

            // Free mode stuff
            m.FreeModePos = Runner.Instance.FreeFromLanesPosition;
            
            missileRate.Use();
        }
    }
}
