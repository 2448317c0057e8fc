/*
 * Level asset pairing one ModulePool with one PatternPool.
 */
using Framework;
using UnityEngine;

namespace GridBasedRunner
{
    // Level Data
    [CreateAssetMenu]
    public class LevelData : ScriptableObject
    {
        public ModulePool ModulePool;
        public PatternPool PatternPool;
    }
}
