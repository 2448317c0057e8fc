/*
 * Finds cheats by reflection at Start by scanning the static methods and properties of every type
 * in the executing assembly for CheatAttribute. It stores them in a static dictionary keyed by
 * cheat name. Update polls each cheat's keyboard shortcut and watches for a three-finger tap that
 * toggles the cheat panel. ExecuteCheat is the common entry point used by both the key handler and
 * the panel rows: it calls a method cheat or sets a property cheat by name.
 */
using Framework.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Framework.Cheat
{
    public class CheatManager : Manager<CheatManager>
    {
        public enum ECheatType { Method, Property}

        public bool cheatManagerEnabled = true;

        /// <summary>
        /// The dictionary is static, so it outlives any single manager instance. AddCheat keeps the
        /// first cheat found for each name.
        /// </summary>
        private static Dictionary<string, CheatInfo> cheatList = new Dictionary<string, CheatInfo>();

        private GameObject cheatPanelInstance;
        [DefaultPrefab("Framework5/Prefabs/Cheat/CheatPanel")]
        public GameObject cheatPanelPrefab;

        private void Start()
        {
            // When disabled, nothing is registered here, so ExecuteCheat and GetCheats see only
            // what the static dictionary already holds.
            if(cheatManagerEnabled)
            {
                FindAllCheats();
            }
        }
        private void FindAllCheats()
        {
            Type[] types = Assembly.GetExecutingAssembly().GetTypes();

            foreach(var type in types)
            {
                // Only static members are scanned, because cheats are invoked with a null target.
                var methodInfos = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                foreach(var methodInfo in methodInfos)
                {
                    var attributes = methodInfo.GetCustomAttributes(typeof(CheatAttribute), false);
                    if(attributes != null && attributes.Length > 0)
                    {
                        var attribute = attributes[0] as CheatAttribute;
                        var cheatInfo = new MethodCheatInfo(attribute, type, methodInfo);
                        AddCheat(cheatInfo);
                    }
                }

                var propertyInfos = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                foreach (var propertyInfo in propertyInfos)
                {
                    var attributes = propertyInfo.GetCustomAttributes(typeof(CheatAttribute), false);
                    if (attributes != null && attributes.Length > 0)
                    {
                        var attribute = attributes[0] as CheatAttribute;
                        var cheatInfo = new PropertyCheatInfo(attribute, type, propertyInfo);
                        AddCheat(cheatInfo);
                    }
                }
            }
        }

        private void AddCheat(CheatInfo cheatInfo)
        {
            // A later cheat with a duplicate name is dropped, so two cheats sharing a name cannot
            // both be reached.
            if (cheatList.ContainsKey(cheatInfo.name)) return;
            cheatList.Add(cheatInfo.name, cheatInfo);
        }

        private void Update()
        {
            if (!cheatManagerEnabled) return;

            // This guard skips the per-cheat loop on frames with no new key press. The
            // three-finger check below sits behind the same guard.
            if (Input.anyKeyDown == false) return;

            foreach (var cheatInfo in cheatList.Values)
            {
                if(cheatInfo.cheatAttribute.CheatKey != KeyCode.None)
                {
                    if (Input.GetKeyDown(cheatInfo.cheatAttribute.CheatKey))
                    {
                        // With a modifier set, the modifier must be held down when the main key is
                        // pressed. For example, holding LeftControl and then pressing H fires the
                        // cheat, while pressing H alone does not.
                        if (cheatInfo.cheatAttribute.CheatModifierKey != KeyCode.None)
                        {
                            if (Input.GetKey(cheatInfo.cheatAttribute.CheatModifierKey))
                            {
                                ExecuteCheat(cheatInfo.cheatAttribute.CheatName);
                            }
                        }
                        else
                        {
                            ExecuteCheat(cheatInfo.cheatAttribute.CheatName);
                        }
                    }
                }
            }

            if (Input.touchCount == 3)
            {
                bool allTouchesValid = true;

                // All three touches must begin in the same frame, so a finger that is already
                // resting on the screen blocks the toggle.
                foreach (var touch in Input.touches)
                {
                    if (touch.phase != TouchPhase.Began)
                    {
                        allTouchesValid = false;
                        break;
                    }
                }

                if (allTouchesValid)
                {
                    ToggleCheatPanel();
                }
            }
        }

        public void ToggleCheatPanel()
        {
            if (cheatPanelPrefab == null)
            {
                return;
            }

            // The panel instance itself is the toggle state: the panel is created when absent, and
            // destroyed and cleared when present.
            if (cheatPanelInstance == null)
            {
                cheatPanelInstance = Instantiate(cheatPanelPrefab);
            } else
            {
                Destroy(cheatPanelInstance);
                cheatPanelInstance = null;
            }
        }

        public void ExecuteCheat(string cheatName, object param = null)
        {
            CheatInfo cheatInfo = null;
            // Unknown names do nothing. Method cheats ignore param, and property cheats pass it
            // straight to the setter, so param must already match the property type.
            if (cheatList.TryGetValue(cheatName, out cheatInfo))
            {
                switch(cheatInfo.cheatType)
                {
                    case ECheatType.Method:
                        (cheatInfo as MethodCheatInfo).Execute();
                        break;
                    case ECheatType.Property:
                        (cheatInfo as PropertyCheatInfo).Execute(param);
                        break;
                }
            }
        }

        public List<CheatInfo> GetCheats()
        {
            // Copies the values into a new list, so callers cannot change the registry through it.
            return cheatList.Values.ToList();
        }

        public class CheatInfo
        {
            public CheatAttribute cheatAttribute;
            public string name;
            public Type type;
            public ECheatType cheatType;

            public CheatInfo(CheatAttribute cheatAttribute, Type type, ECheatType cheatType)
            {
                this.cheatAttribute = cheatAttribute;
                this.name = cheatAttribute.CheatName;
                this.type = type;
                this.cheatType = cheatType;
            }
        }

        public class MethodCheatInfo : CheatInfo
        {
            public MethodInfo methodInfo;
            public MethodCheatInfo(CheatAttribute cheatAttribute, Type type, MethodInfo methodInfo) : base(cheatAttribute, type, ECheatType.Method)
            {
                this.methodInfo = methodInfo;
            }

            public void Execute()
            {
                // A null target and null arguments mean the method must be static and take no
                // parameters, or Invoke throws.
                methodInfo.Invoke(null, null);
            }
        }

        public class PropertyCheatInfo : CheatInfo
        {
            public PropertyInfo propertyInfo;
            public PropertyCheatInfo(CheatAttribute cheatAttribute, Type type, PropertyInfo propertyInfo) : base(cheatAttribute, type, ECheatType.Property)
            {
                this.propertyInfo = propertyInfo;
            }

            public void Execute(object param)
            {
                // Sets the static property with no index. A property that has no setter throws
                // here.
                propertyInfo.SetValue(null, param, null);
            }

            public object GetValue()
            {
                return propertyInfo.GetValue(null, null);
            }
        }
    }
}
