/*
 * Always passes false for destroySpawner, so the spawner survives its spawn; afterwards it hands
 * tutorial type, action type, title, description and icon to the spawned FtueActionInfo component.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class FtueActionInfoSpawner : Spawner
    {
		public ERunTutoType runTutoType;
		public EFtueActionType actionType;
		public TextID title;
		public TextID desc;
		public Texture icon;

        protected override IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            yield return base.SpawnElement(type, false);

            instanceTarget.GetComponent<FtueActionInfo>().SetInfo(runTutoType, actionType, title, desc, icon);
        }
    }
}
