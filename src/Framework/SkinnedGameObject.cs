/*
 * Asset listing interchangeable skins of one object as GameObjectRef entries in SkinsRef.
 */
using Framework;
using System.Collections.Generic;
using UnityEngine;
using Framework.Core;

namespace Framework
{
    [CreateAssetMenu]
    public class SkinnedGameObject: ScriptableObject
    {
        // Skins
        public List<GameObjectRef> SkinsRef;
    }
}
