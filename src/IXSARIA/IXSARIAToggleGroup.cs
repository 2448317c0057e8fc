using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// Keeps one of its toggles on: once it listens, a click on one of them turns that one on and
    /// the others off.
    /// </summary>
    public class IXSARIAToggleGroup : MonoBehaviour
    {
        private readonly List<IXSARIAToggle> toggles = new List<IXSARIAToggle>();

        public void Init(IXSARIAToggle toggle)
        {
            toggles.Add(toggle);
        }

        public void StartListeningToChildren()
        {
            foreach (IXSARIAToggle toggle in toggles)
            {
                IXSARIAToggle clicked = toggle;
                toggle.onClick.AddListener(() => Select(clicked));
            }
        }

        private void Select(IXSARIAToggle selected)
        {
            foreach (IXSARIAToggle toggle in toggles)
            {
                toggle.ChangeState(toggle == selected);
            }
        }
    }
}
