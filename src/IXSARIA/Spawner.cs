/*
 * Base component that places a RunnerGPI from a GPI asset where the spawner sits. Start drops
 * spawners too near the start, picks the chapter's villain skin or the generic EVillain.NONE one,
 * and starts SpawnElement. SpawnElement waits for a free frame, then Spawning pool-instantiates
 * the prefab, links it into the parent Pattern's grid and optionally destroys the spawner. Static
 * state is shared by every spawner: the last spawn frame, and the list of spawned objects that
 * DestroyAllSpawned clears.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using GridBasedRunner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace IXSARIA
{
    public class Spawner : MonoBehaviour
    {
        [HideInInspector]
        public static int LastSpawnFrame = 0;
        [HideInInspector]
        public static WaitForEndOfFrame SkipFrame = new WaitForEndOfFrame();
        [HideInInspector]
        public static List<GameObject> SpawnedObjects = new List<GameObject>();

        /// <summary>
        /// Entries that compare equal to null, including objects already destroyed, are skipped;
        /// the list is cleared either way.
        /// </summary>
        public static void DestroyAllSpawned ()
        {
            for (int i = 0; i < SpawnedObjects.Count; i++)
            {
                GameObject gobject = SpawnedObjects[i];
                if(gobject != null)
                    Destroy(gobject);
            }
            SpawnedObjects.Clear();
        }

        public GPI Target;
        public Color DisplayMeshColor;
        public GameObject instanceTarget;
        public Mesh ObjectDisplayMesh;

        [SerializeField]
        private bool alwaysVillainsSkins = false;

        [SerializeField, RangeAttribute(0, 1), Inspect("NotAlwayVillains")]
        private float chancesOfGeneric = .50f;

        public bool NotAlwayVillains() { return !alwaysVillainsSkins; }

        protected bool DestroyIfToCloseFromStart ()
        {
            // Anything below z 150 is removed; callers must return when this reports true.
            if (transform.position.z < 150)
            {
                Destroy(gameObject);
                return true;
            }
            return false;
        }

        protected virtual IEnumerator SpawnElement(EVillain type, bool destroySpawner = true)
        {
            // Waiters resume at the end of each frame; the first one to find a new frame claims
            // it, and the others loop again, so spawners started together spread over later
            // frames.
            while (Time.frameCount == LastSpawnFrame)
            {
                yield return new WaitForEndOfFrame();
            }

            LastSpawnFrame = Time.frameCount;

            RunnerGPI element;

            if (!Target.SkinnedGPIs.TryGetValue(type, out element))
                yield break;

            // Covers the spawner or the prefab having been destroyed while waiting.
            if (gameObject == null || element == null || element.gameObject == null)
                yield break;

            Spawning(element, destroySpawner);
        }

        protected virtual void SpawnElementImediate(EVillain type, bool destroySpawner = true)
        {
            // Spawns at once without waiting, but still marks this frame so queued coroutine
            // spawns defer.
            LastSpawnFrame = Time.frameCount;

            RunnerGPI element;

            if (!Target.SkinnedGPIs.TryGetValue(type, out element))
                return;

            Spawning(element, destroySpawner);
        }

        protected virtual void Start()
        {
            if (DestroyIfToCloseFromStart())
                return;
            if (Target == null)
            {
                Destroy(gameObject);
                return;
            }

            if (Target.SkinnedGPIs == null || Target.SkinnedGPIs.Count == 0)
            {
                Destroy(gameObject);
                return;
            }

            EVillain selected = GameManager.Instance.CurrentChapter.vilainType;
            bool forceGeneric = false;
            // Example: with chancesOfGeneric 0.5 and a NONE entry, a roll of 0.3 switches to the
            // generic skin unless the chapter sets NoGenericGPI; a roll of 0.7 keeps the villain
            // skin.
            if (Target.SkinnedGPIs.ContainsKey(selected))
            {
                if (!alwaysVillainsSkins && Target.SkinnedGPIs.ContainsKey(EVillain.NONE))
                {
                    float rand = UnityEngine.Random.Range(0f, 1f);
                    if (rand < chancesOfGeneric && !GameManager.Instance.CurrentChapter.Chapter.NoGenericGPI)
                        forceGeneric = true;
                }
            }
            else
            {
                // If the villain has no entry and alwaysVillainsSkins is set, the missing key
                // makes SpawnElement end without spawning or destroying the spawner.
                forceGeneric = !alwaysVillainsSkins;
            }

            StartCoroutine(SpawnElement(forceGeneric ? EVillain.NONE : selected));
        }

        protected void Spawning (RunnerGPI element, bool destroySpawner = true)
        {
            instanceTarget = Framework.Pooling.Pool.Instantiate(element.gameObject, transform.position, transform.rotation);
            instanceTarget.name = "Spawned_" + instanceTarget.name;
            instanceTarget.transform.parent = transform.parent;
            RunnerGPI inst = instanceTarget.GetComponent<RunnerGPI>();
            // The Pattern is read from the spawner's parent, which the instance now shares.
            inst.pattern = AquirePattern();
            SplineCoordinate coord = GetComponent<SplineCoordinate>();
            if (coord != null)
            {
                // The copied grid coordinates also register the instance in the pattern's GPIs
                // array at Binormal, Height and Distance.
                SplineCoordinate instCoord = instanceTarget.AddComponent<SplineCoordinate>();
                instCoord.Binormal = coord.Binormal;
                instCoord.Height = coord.Height;
                instCoord.Distance = coord.Distance;
                instCoord.pattern = inst.pattern;
                inst.pattern.GPIs[instCoord.Binormal, instCoord.Height, instCoord.Distance] = inst;
            }
            // Tracked so DestroyAllSpawned can remove it later.
            SpawnedObjects.Add(instanceTarget);
            if (destroySpawner) Destroy(gameObject);
        }

        private Pattern AquirePattern()
        {
            return transform.parent.GetComponent<Pattern>();
        }
    }
}
