/*
 * Spawner that drops at most one emblem instead of a GPI. Start first tries a hero emblem and, if
 * none spawns, a super hero event emblem, then destroys the spawner either way. Each kind uses its
 * own static chance, shared by all instances, which resets to 0.25 on a successful roll and grows
 * by 0.1 after each failed one.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class EmblemSpawner : Spawner
    {
        private int nbMissionNeeded = 2;

        private float startingChance = 0.25f;
        private float chanceIncreasing = 0.1f;

        /// <summary>
        /// Static, so the chance carries across spawners and runs. Example: failures lift it 0.25,
        /// 0.35 up to 0.95, and after eight failures it reaches 1.05, so the next roll always
        /// succeeds.
        /// </summary>
        private static float chanceToSpawn = 0.25f;

        protected override void Start()
        {
            // Spawners closer than 150 on z are destroyed here; base.Start is not called, so no
            // GPI is spawned.
            if (DestroyIfToCloseFromStart())
                return;
            if(!SpawnHeroEmblem())
				SpawnSuperHeroEmblem();
            Destroy(this.gameObject);
        }

        private bool SpawnHeroEmblem ()
        {
            // Returning early here leaves chanceToSpawn unchanged.
            if (DataManager.Instance.PlayableHeroes.Count == 0 || !GameManager.Instance.CanSpawnEmblem(nbMissionNeeded)) return false;
            float add = Random.Range(0f, 1f);
            if (add < chanceToSpawn)
            {
                // The chance is reset before a hero is picked, so a roll with no eligible hero
                // still uses up the success.
                chanceToSpawn = startingChance;
                int index = ValidHeroIndex();
                if (index == -1) return false;
                GameObject elem = DataManager.Instance.PlayableHeroes[index].Emblem.Object;
                instanceTarget = (GameObject)Instantiate(elem, transform.position, transform.rotation);
                GameManager.Instance.CurrentMission.EmblemSpawned = true;
				return true;
            }
            else
            {
                chanceToSpawn += chanceIncreasing;
            }
            return false;
        }

        private static float chanceToSpawnSuperHeroEmblem = 0.25f;

        private int ValidHeroIndex ()
        {
            // Only heroes with locked costumes qualify; one is chosen uniformly, and -1 means none
            // qualifies.
            List<int> availablesHeroes = new List<int>();
            for (int i = 0; i < DataManager.Instance.PlayableHeroes.Count; i++)
            {
                var h = DataManager.Instance.PlayableHeroes[i];
                if (h.LockedCostumes > 0)
                    availablesHeroes.Add(i);
            }
            if(availablesHeroes.Count > 0)
            {
                return availablesHeroes[Random.Range(0, availablesHeroes.Count)];
            }
            return -1;
        }

        private void SpawnSuperHeroEmblem ()
        {
			// Requires an active event, permission from GameManager and a user emblem count below
			// the required total.
			if(!DataManager.Instance.superHeroEvent.isEventActive || !GameManager.Instance.CanSpawnSuperHeroEmblem() || UserManager.Instance.SuperHeroEmblemCount >= DataManager.Instance.superHeroEvent.superHeroEmblemRequired) return;

			float add = Random.Range(0f, 1f);
			if (add < chanceToSpawnSuperHeroEmblem)
			{
				chanceToSpawnSuperHeroEmblem = startingChance;
                GameObject elem = DataManager.Instance.superHeroEvent.SuperHeroEmblem.Object;
                instanceTarget = (GameObject)Instantiate(elem, transform.position, transform.rotation);
                GameManager.Instance.CurrentMission.SuperHeroEmblemSpawned = true;
                return;
			}
			else
			{
				chanceToSpawnSuperHeroEmblem += chanceIncreasing;
			}
        }

    }
}
