/*
 * Drives one row of the cheat panel. Init writes the cheat name and shortcut into the label, and
 * for a property cheat it shows an input field filled with the property's current value.
 * ActivateCheat then runs the cheat by name through the CheatManager singleton, first converting
 * the field text to the property's type when needed.
 */
using Framework.UI;
using TMPro;
using UnityEngine;

namespace Framework.Cheat
{
    public class CheatContent : MonoBehaviour
    {
        private CheatManager.CheatInfo cheatInfo;
        public TextMeshProUGUI text;
        public UInputField inputField;

        public void Init(CheatManager.CheatInfo cheatInfo)
        {
            this.cheatInfo = cheatInfo;

            string cheatText = cheatInfo.cheatAttribute.CheatName;
            // The modifier is shown only when a main key is also set, giving a label like "Toggle
            // Cheat Panel(LeftControl+H)". A modifier with no main key adds nothing to the label.
            if(cheatInfo.cheatAttribute.CheatModifierKey != KeyCode.None && cheatInfo.cheatAttribute.CheatKey != KeyCode.None)
            {
                cheatText += "(" + cheatInfo.cheatAttribute.CheatModifierKey + "+" + cheatInfo.cheatAttribute.CheatKey + ")";
            } else if(cheatInfo.cheatAttribute.CheatKey != KeyCode.None)
            {
                cheatText += "(" + cheatInfo.cheatAttribute.CheatKey + ")";
            }

            text.text = cheatText;

            // The input field is turned on here only for properties, so method rows keep whatever
            // active state the prefab gives the field.
            if(cheatInfo.cheatType == CheatManager.ECheatType.Property)
            {
                inputField.gameObject.SetActive(true);
                inputField.Input.text = (cheatInfo as CheatManager.PropertyCheatInfo).GetValue().ToString();
            }
        }
        public void ActivateCheat()
        {
            switch(cheatInfo.cheatType)
            {
                case CheatManager.ECheatType.Method:
                    Manager<CheatManager>.Instance.ExecuteCheat(cheatInfo.cheatAttribute.CheatName, null);
                    break;
                case CheatManager.ECheatType.Property:
                    ExecutePropertyCheat();
                    break;
            }
        }
        private void ExecutePropertyCheat()
        {
            // Property types other than string, int, float and bool leave param null, and that
            // null is passed to the setter unchanged.
            object param = null;
            var propertyInfo = (cheatInfo as CheatManager.PropertyCheatInfo).propertyInfo;

            if(propertyInfo.PropertyType == typeof(string))
            {
                param = inputField.Input.text;
            } else if(propertyInfo.PropertyType == typeof(int))
            {
                // int.Parse and float.Parse throw on text that isn't a number, so ExecuteCheat is
                // never reached for such input.
                param = int.Parse(inputField.Input.text);
            } else if(propertyInfo.PropertyType == typeof(float))
            {
                param = float.Parse(inputField.Input.text);
            } else if(propertyInfo.PropertyType == typeof(bool))
            {
                // Only text that reads "true" in any letter case gives true; anything else,
                // including "1" or "yes", sets false.
                param = inputField.Input.text.ToLower() == "true";
            }
            Manager<CheatManager>.Instance.ExecuteCheat(cheatInfo.cheatAttribute.CheatName, param);
        }
    }
}
