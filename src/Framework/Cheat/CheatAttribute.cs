/*
 * Marks a method or property as a cheat. The manager finds and runs the cheat by its name, and
 * KeyCode.None for either key means that key is not used.
 */
using System;
using UnityEngine;

namespace Framework.Cheat
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class CheatAttribute : Attribute
    {
        private string cheatName = string.Empty;
        private KeyCode cheatKey;
        private KeyCode cheatModifierKey;
        /// <summary>
        /// Both keys default to None, so a cheat declared with only a name has no keyboard shortcut
        /// and can be reached only through the panel or by name.
        /// </summary>
        public CheatAttribute(string cheatName, KeyCode cheatKey = KeyCode.None, KeyCode cheatModifierKey = KeyCode.None)
        {
            this.cheatName = cheatName;
            this.cheatKey = cheatKey;
            this.cheatModifierKey = cheatModifierKey;
        }

        public string CheatName
        {
            get { return cheatName; }
        }
        public KeyCode CheatKey
        {
            get { return cheatKey; }
        }
        public KeyCode CheatModifierKey
        {
            get { return cheatModifierKey; }
        }
    }
}
