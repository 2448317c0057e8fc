/*
 * Shows a short confirmation panel for a finished tutorial action: Show fills the localized title,
 * the given description and icon, triggers the Show animation and starts the Hide coroutine.
 */
using Framework.Localization;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
    public class FtueHudActionDone : MonoBehaviour
    {
        [SerializeField] private TMP_Text title;
        [SerializeField] private TMP_Text desc;
        [SerializeField] private RawImage icon;

        [SerializeField] private Animator animator;

        public void Show(string desc, Texture icon)
        {
            title.text = LocalizationManager.GetText("FTUE", "Done_Title");
            this.desc.text = desc;
            this.icon.texture = icon;

            animator.SetTrigger("Show");

            StartCoroutine(Hide());
        }

        /// <summary>
        /// Coroutine started by Show; it waits two seconds of scaled game time, then triggers the
        /// Hide animation.
        /// </summary>
        public IEnumerator Hide()
        {
            yield return new WaitForSeconds(2);

            animator.SetTrigger("Hide");
        }
    }
}
