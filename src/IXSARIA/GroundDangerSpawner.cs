/*
 * Spawner subclass adding nothing; it behaves exactly like Spawner under its own type.
 */
using Framework;
using UnityEngine;

namespace IXSARIA
{
    public class GroundDangerSpawner : Spawner
    {
	}
}
