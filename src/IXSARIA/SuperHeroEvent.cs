/*
 * Data asset for a super hero event: an active flag, an emblem prefab reference, a token texture,
 * the costume to unlock and the number of emblems required.
 */
using Framework.Core;
using UnityEngine;

namespace IXSARIA
{
    public class SuperHeroEvent : ScriptableObject
    {
        public bool isEventActive;
        public GameObjectRef SuperHeroEmblem;
        public TextureReference SuperHeroToken;
        public GridBasedRunner.Costume costumeToUnlock;
        public int superHeroEmblemRequired;
    }

}
