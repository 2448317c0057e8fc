/*
 * Extends Missile's row scan so that, on the row whose Distance equals Coord.Z, it can switch off
 * lasers and destroy drones, with a sound for each, before the base scan runs.
 */
namespace IXSARIA
{
    using GridBasedRunner;
    using Framework.Audio;
    using UnityEngine;
    public class LaserHackScanMissile : Missile
    {
        public bool DestroyDrones;
        public bool ShutLaserOff;

        protected override void ScanRows()
        {
            for (int i = 0; i < SplineCoordinates.Length; i++)
            {
                SplineCoordinate splineCoordinate = SplineCoordinates[i];
                if (splineCoordinate == null)
                {
                    continue;
                }
                Collectable collectable = splineCoordinate.gameObject.GetComponent<Collectable>();

                bool isCenterQuad = splineCoordinate.Binormal == Coord.X && splineCoordinate.Distance == Coord.Z;
                bool isMidRow = splineCoordinate.Distance == Coord.Z;

                // Coordinates on any other row are skipped entirely, whatever their binormal.
                if (!isMidRow)
                {
                    continue;
                }

                //Laser object
                if (ShutLaserOff)
                {
                    LaserObstacle laserObject = splineCoordinate.gameObject.GetComponent<LaserObstacle>();
                    if (laserObject != null)
                    {
                        laserObject.CloseLaser();
                        // The sound plays once per laser closed, so several lasers on the row play
                        // it several times.
                        AudioManager.Play(AudioTag.SFX_CYBORG_DISABLE, false);
                    }
                }

                //Drone object
                if (DestroyDrones)
                {
                    DroneObstacle droneObject = splineCoordinate.gameObject.GetComponent<DroneObstacle>();
                    if (droneObject != null)
                    {
                        Destroy(droneObject.gameObject);
                        AudioManager.Play(AudioTag.SFX_CYBORG_DISABLE, false);
                    }
                }
            }
            // Runs after the lasers and drones are handled, so the base scan sees this row with
            // lasers closed and drones already destroyed.
            base.ScanRows();
        }
    }
}
