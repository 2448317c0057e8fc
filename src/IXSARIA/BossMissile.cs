/*
 * A boss variant of the runner Missile: it can't collect anything, starts parked far along z with
 * a damped position, runs DriveAI on each cell change, and can drop obstacles on the spline.
 */
using Framework;
using UnityEngine;

namespace IXSARIA
{
    public class BossMissile : GridBasedRunner.Missile
    {
        public GridBasedRunner.RunnerGPI ObstacolePref;

        protected void Awake()
        {
            cantCollectAnything = true;
        }

        protected override void Start()
        {
            base.Start();

            transform.position = Vector3.forward * 99999;
            // Set after base.Start, so this replaces any position the base set up.
            Pos = new DampedVector3 {Value = Vector3.forward * 99999, Damping = 0.2f};

            OnChangeCell += DriveAI;
        }

        protected virtual void AddObstacle(int x, int offSetDistance)
        {
            var go = Instantiate(ObstacolePref, transform.position, Quaternion.identity);
            var rgpi = go as GridBasedRunner.RunnerGPI;
            rgpi.pattern = CurrentModule.Pattern;

            GridBasedRunner.SplineCoordinate coord = rgpi.GetComponent<GridBasedRunner.SplineCoordinate>();
            coord.Binormal = x;
            // Placed ahead of the missile: at Coord.Z 40 with an offset of 5, the obstacle sits at
            // distance 45 in lane x.
            coord.Distance = Coord.Z + offSetDistance;

            rgpi.MoveToSplineCoordinates(coord);
        }
    }
}
