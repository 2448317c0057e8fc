/*
 * Asset mapping each EVillain to the RunnerGPI prefab to spawn for it; Spawner looks entries up by
 * the chapter's villain, with EVillain.NONE as the generic skin. The map is exposed read-only
 * through SkinnedGPIs.
 */
using Framework;
using UnityEngine;
using Framework.Core;
using GridBasedRunner;
using System;

namespace IXSARIA
{
    [CreateAssetMenu]
    public class GPI : ScriptableObject
    {
        //Serialized Fields
        [SerializeField]
        private SkinnedDictionary skinnedGPI = new SkinnedDictionary();

        //Public Fields
        [Serializable]
        public class SkinnedDictionary : UDictionary<EVillain, RunnerGPI>
        {

        }

        public SkinnedDictionary SkinnedGPIs { get { return skinnedGPI; } }
    }
}
