/*
 * After the base spawn coroutine finishes, tells the spawned FtueDone component which run tutorial
 * type it belongs to.
 */
using Framework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class FtueDoneSpawner : Spawner
    {
		public ERunTutoType runTutoType;

        protected override IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            yield return base.SpawnElement(type, destroySpawner);

            instanceTarget.GetComponent<FtueDone>().SetInfo(runTutoType);
        }
    }
}
