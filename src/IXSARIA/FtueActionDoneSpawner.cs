/*
 * Lets the base spawn coroutine complete, then passes the tutorial type, localized description and
 * icon to the spawned FtueActionDone component.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class FtueActionDoneSpawner : Spawner
    {
		public ERunTutoType runTutoType;
		public TextID desc;
		public Texture icon;

        protected override IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            yield return base.SpawnElement(type, destroySpawner);

            instanceTarget.GetComponent<FtueActionDone>().SetInfo(runTutoType, desc, icon);
        }
    }
}
