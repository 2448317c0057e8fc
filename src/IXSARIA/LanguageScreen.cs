/*
 * Lists one toggle per available locale, each with a flag and a label, and switches the game's
 * language when one is picked. Choosing a locale loads it, saves it, then closes this view.
 */
using UnityEngine;
using TMPro;
using Framework;
using Framework.Core;
using Framework.UI;
using Framework.Localization;
using System.Collections;

namespace IXSARIA
{
    public class LanguageScreen : View
    {
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private GameObject content;
        [SerializeField]
        private GameObject templateButton;

        public override void Start()
        {
            base.Start();

            for (int i = 0; i < LocalizationManager.Locales.Length; i++)
            {
                GameObject button = Instantiate(templateButton);

                LanguageButtonData data = button.GetComponent<LanguageButtonData>();
                UToggleButton toggle = button.GetComponent<UToggleButton>();

                string locale = LocalizationManager.Locales[i];
                InitTextFields(toggle, locale);

                data.Init(locale);

                button.transform.SetParent(content.transform);
                button.transform.ResetLocalScale();
                button.transform.ResetLocalPosition();

                toggle.onClick.AddListener(() =>
                {
                    ChangeLocale(locale);
                });
                // Only the current language's button starts in the on state, and it is disabled so
                // it can't be picked again.
                toggle.overrideDefaultState = locale == LocalizationManager.Language;
                toggle.Interactable = locale != LocalizationManager.Language;
                toggle.disabledOnTransition = true;
            }
        }

        public override IEnumerator Intro()
        {
            yield return base.Intro();
            // The back-button hook is added only after the intro finishes, and Close removes it
            // again.
            GameManager.Instance.AndroidBackButtonPressed += Close;
            SettingScreen.Instance.lockBackButton = false;
        }

        private void Close()
        {
            GameManager.Instance.AndroidBackButtonPressed -= Close;
            UIManager.CloseView(this);
        }

        private void InitTextFields(UToggleButton button, string locale)
        {
            TextMeshProUGUI onText = button.positionOn.GetComponentInChildren<TextMeshProUGUI>();

            TextMeshProUGUI offText = button.positionOff.GetComponentInChildren<TextMeshProUGUI>();

            // The on and off states show the same text, looked up in the Language section with the
            // locale as the key.
            onText.text = offText.text = LocalizationManager.GetText("Language", locale);

            onText.fontSet = null;
            offText.fontSet = null;
        }

        private void ChangeLocale(string locale)
        {
            LocalizationManager.Load(locale);
            LocalizationManager.SaveLocale();
            Close();
        }
    }
}
