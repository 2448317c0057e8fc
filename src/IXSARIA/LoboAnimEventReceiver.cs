/*
 * Sits on a child of the Lobo object, which Awake finds through the parent. Fire plays the laser
 * sound and spawns a copy of Attack1Missile using the boss's module, grid cell and in-cell
 * position.
 */
using Framework.Audio;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    public class LoboAnimEventReceiver : MonoBehaviour
    {

        public Lobo Lobo;

        void Awake()
        {
            Lobo = transform.parent.GetComponent<Lobo>();
        }

        void Fire()
        {
            AudioManager.Play(AudioTag.SFX_LOBO_LASER, false);
            GridBasedRunner.Missile missileinstance = (Object.Instantiate(Lobo.Attack1Missile) as GridBasedRunner.Missile);
            missileinstance.CurrentModule = Lobo.CurrentModule;
            missileinstance.Coord = Lobo.Coord;

            missileinstance.PositionInCell = Lobo.PositionInCell;
        }
    }
}
