/*
 * Carries the hero list to the customization view. The constructor keeps the caller's list
 * reference, so later changes to that list show here.
 */
using System.Collections.Generic;
using Framework.Core;
using Framework.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using GridBasedRunner;

namespace IXSARIA
{
    public class HeroCustomizationInfo : IViewInfo
    {
        public List<Hero> heroesData;

        public HeroCustomizationInfo(List<Hero> heroes)
        {
            heroesData = heroes;
        }

    }
}
