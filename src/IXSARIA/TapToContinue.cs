using UnityEngine;

namespace IXSARIA
{
    /// <summary>
    /// The "tap to continue" prompt, shown once the screen under it is ready to go on.
    /// </summary>
    public class TapToContinue : MonoBehaviour
    {
        public void ToggleTapToContinue(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
