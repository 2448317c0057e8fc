/*
 * Level environment asset grouping the building skin set with its offset and spacing, plus
 * references to the sky box and sideway objects.
 */
using Framework;
using UnityEngine;
using Framework.Core;

namespace GridBasedRunner
{
    // Level Environemnt Infos
    [CreateAssetMenu]
    public class Environement : ScriptableObject
    {
        public Vector3 BuildingOffset;
        public SkinnedGameObject Buildings;
        public float BuildingSpacing;

        public GameObjectRef SkyBoxRef;
        public GameObjectRef SidewayRef;
    }
}
