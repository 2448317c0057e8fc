/*
 * Builds the cheat panel. On Start it adds one row under the container for each registered cheat,
 * and it registers its own LeftControl+H cheat that toggles the panel.
 */
using UnityEngine;

namespace Framework.Cheat
{
    public class CheatPanel : MonoBehaviour
    {
        public GameObject cheatContentPrefab;
        public GameObject cheatContent;

        [Cheat("Toggle Cheat Panel", KeyCode.H, KeyCode.LeftControl)]
        public static void ToggleCheatPanel()
        {
            Manager<CheatManager>.Instance.ToggleCheatPanel();
        }

        public void Start()
        {
            var cheats = Manager<CheatManager>.Instance.GetCheats();

            for(int i = 0; i < cheats.Count; i++)
            {
                CheatContent cheatContent = Instantiate(cheatContentPrefab).GetComponent<CheatContent>();
                // Passing false keeps the row's local layout rather than its world position when
                // the row is reparented.
                cheatContent.transform.SetParent(this.cheatContent.transform, false);
                cheatContent.Init(cheats[i]);
            }
        }
    }
}
