/*
 * Spawner that runs only when its configured mission type matches the current mission's type;
 * otherwise Start destroys it before the base logic runs.
 */
using Framework;
using GridBasedRunner;
using UnityEngine;

namespace IXSARIA
{
    public class MissionCollectableSpawner : Spawner
    {
        [SerializeField]
        private Mission.MissionType missionType;

        protected override void Start()
        {
            if(missionType != GameManager.Instance.CurrentMission.Mission_Type)
            {
                Destroy(this.gameObject);
                return;
            }

            base.Start();
        }
    }
}
