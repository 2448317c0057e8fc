using Framework;
using Framework.ProceduralGeneration;
using UnityEngine;

namespace IXSARIA
{
    public class SkinnedGameObjectSpawner : MonoBehaviour
    {
        //public
        public SkinnedGameObject Objects;
        public bool SpawnOnstart = true;
        [Range(0, 1)]
        public float ChancesOfSpawn = 1f;

        /// <summary>
        /// Spawn from start.
        /// </summary>
        private void Start()
        {
            if (SpawnOnstart)
            {
                Spawn();
            }
            // The spawner removes itself even when nothing spawned; instances are parented to its
            // parent, not to it.
            Destroy(this.gameObject);
        }

        /// <summary>
        /// make the actual spawn.
        /// </summary>
        public void Spawn()
        {
            // random seed
            int seed = (int)(transform.position.x * transform.position.z);

            // The seed comes from the position, so the same spot gives the same result on every
            // load. For example, x 2 and z 3.5 give seed 7, and any point with x or z at 0 gets
            // seed 0. With ChancesOfSpawn 0.3, a roll passes only below 30.
            if (NoiseUtil.Range(0, 100, seed) >= (int)(ChancesOfSpawn * 100))
                return;
            // Choose a random skin of the object.
            int i = NoiseUtil.Range(0, Objects.SkinsRef.Count, seed);

            // If the object is not null.
            if (Objects.SkinsRef[i].Object != null)
            {
                // Create a new instance of the obje that is being spawned.
                GameObject inst = (GameObject)Instantiate(Objects.SkinsRef[i].Object, transform.position, transform.rotation);

                // Set its name, parent and scale.
                inst.name = Objects.SkinsRef[i].Object.name;
                // Assigning parent keeps the world scale and so changes localScale; this resets it
                // to one.
                inst.transform.parent = transform.parent;
                inst.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Draw debug red marker where the object will be spawned.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(transform.position, Vector3.one * .25f);
        }
    }
}
