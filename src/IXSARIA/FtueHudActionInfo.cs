/*
 * Displays the tutorial instruction panel for one action type along with a matching hand
 * animation; Show activates the panel and that animation, and Hide deactivates both.
 */
using Framework;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudActionInfo : MonoBehaviour
    {
        [SerializeField] private TMP_Text title;
        [SerializeField] private TMP_Text desc;
        [SerializeField] private RawImage icon;
        /// <summary>
        /// Looked up by the integer value of the action type, so each enum value needs an entry at
        /// its own index.
        /// </summary>
        [SerializeField, Collection(typeof(EFtueActionType))] private List<GameObject> handAnimList;
        /// <summary>
        /// Remembers which animation Show turned on, so that Hide switches off the same one.
        /// </summary>
        private int handAnimIndex;

        public void Show(EFtueActionType actionType, string title, string desc, Texture icon)
        {
            this.title.text = title;
            this.desc.text = desc;
            this.icon.texture = icon;

            handAnimIndex = (int)actionType;

            gameObject.SetActive(true);
            handAnimList[handAnimIndex].SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            handAnimList[handAnimIndex].SetActive(false);
        }
    }
}
