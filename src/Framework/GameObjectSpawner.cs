/*
 * Instantiates the Target prefab at this object's position and rotation, and does so in Start when
 * SpawnOnStart is set. Spawn is private, so within this class Start is its only caller.
 */
using Framework;
using Framework.Core;
using Framework.Localization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace Framework
{
    public class GameObjectSpawner : MonoBehaviour {

        public bool SpawnOnStart = false;

        public GameObject Target;

        public bool Parent = false;

        public Mesh ObjectDisplayMesh;

        public Color DisplayMeshColor;

        void Start ()
        {
            if(SpawnOnStart)
            {
                Spawn();
            }
        }

        void Spawn ()
        {
            GameObject inst = (GameObject)GameObject.Instantiate(Target, transform.position, transform.rotation);
            // When Parent is false the instance stays at the scene root; otherwise it becomes a
            // sibling of the spawner under the spawner's parent, not a child of the spawner.
            if(!Parent) return;
            inst.transform.parent = transform.parent;
        }
    }
}
