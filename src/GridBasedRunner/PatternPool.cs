/*
 * Asset holding the list of PatternRef entries that LevelData references as its pattern pool.
 */
using Framework;
using Framework.Core;
using System.Collections.Generic;
using UnityEngine;

namespace GridBasedRunner
{
    [CreateAssetMenu]
    public class PatternPool : ScriptableObject
    {
        public List<PatternRef> PatternsRef;
    }
}
