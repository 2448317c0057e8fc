/*
 * Obstacle subclass whose Enter override only calls the base, so it behaves like Obstacle.
 */
using Framework;

using UnityEngine;

namespace GridBasedRunner
{
    public class DroneObstacle : Obstacle
    {
        public override void Enter()
        {
            base.Enter();
        }
    }
}
