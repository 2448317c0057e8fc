/*
 * Character grant that names either a specific hero or a random one.
 */
using System;
using Framework;
using Framework.Core;
using UnityEngine;
using Object = UnityEngine.Object;

namespace IXSARIA
{
    #region other classes
    [Serializable]
    public class CharacterReward
    {
        /// <summary>
        /// The Inspect attribute names IsNotRandom, which is true exactly when randomHero is off.
        /// </summary>
        [Inspect("IsNotRandom")]
        public GridBasedRunner.Hero hero;
        public bool randomHero;

        public bool IsNotRandom()
        {
            return !randomHero;
        }
    }
    #endregion
}
