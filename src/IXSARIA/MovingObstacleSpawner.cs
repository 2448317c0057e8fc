/*
 * Spawner whose empty Start override skips all base spawning and self-destruction.
 */
using Framework;
using UnityEngine;

namespace IXSARIA
{
    public class MovingObstacleSpawner : Spawner
	{
        protected override void Start()
        {
        }
    }
}
