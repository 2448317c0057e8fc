using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    /// <summary>
    /// A notice of the in-game HUD: a title and a picture, filled in before Show plays it in.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class NotificationHud : MonoBehaviour
    {
        public TextMeshProUGUI title;
        public RawImage emblemPic;

        public void Show()
        {
            gameObject.SetActive(true);
            GetComponent<Animator>().Play("IN");
        }
    }
}
