using System;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The tuning of a boss fight at one difficulty, copied onto the Boss by Boss.Init.
    /// </summary>
    [Serializable]
    public class BossData
    {
        public int Life;
        public float TargetMinSize;
        public float TargetMaxSize;
        public int NumTargetPerEvent;
        public int NumToGetPerEvent;
        public Vector2 SpawnButtonRateRange;
        public float BadTargetPercent;
        public float TargetLifeTime;
    }
}
