/*
 * Header for the main menu that shows a localized title, toggles the logo panel and the shop
 * button per section, and routes the settings, store and back buttons. In Start it subscribes to
 * the menu panel's SectionChanged event and to the localization loaded event, and it unsubscribes
 * in OnDestroy. Each section change records that section's screen type in vType, which the
 * settings and store buttons wrap in a SettingsViewInfo. In the missions section, SetMode also
 * retitles and recolors the header for the chapter selection mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Framework.UI;
using Framework.Localization;

namespace IXSARIA
{
    public class MainMenuHeader : MonoBehaviour
    {
        [SerializeField]
        private GameObject logoPanel;

        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI titleNoLogo;

        [SerializeField]
        MainMenuPanel mainMenu = null;

        [SerializeField]
        private GameObject shopButton;

        [SerializeField]
        private GameObject settingsButton;

        [SerializeField]
        private GameObject backButton;

        /// <summary>
        /// Screen type tied to the current section; it starts as chapter selection to match the
        /// default MISSIONS state.
        /// </summary>
        System.Type vType = typeof(ChapterSelectionScreen);

        MainMenuState state = MainMenuState.MISSIONS;

        public MainMenuState State
        {
            get
            {
                return state;
            }
        }

        public void Start()
        {
            Framework.Localization.LocalizationManager.OnLocalizationLoaded += OnLanguageChanged;
            mainMenu.SectionChanged += UpdateHeader;
            // Applies the default section once here, because MainMenuPanel raises SectionChanged
            // only when the section actually changes.
            UpdateHeader(state);

            var chapters = Framework.UI.UIManager.GetInstance<ChapterSelectionScreen>();
            // Syncs the back button and the missions title with the chapter screen if that screen
            // is already open.
            if (chapters != null) SetMode(chapters.CurrentState);
        }

        public void OnDestroy()
        {
            Framework.Localization.LocalizationManager.OnLocalizationLoaded -= OnLanguageChanged;
            mainMenu.SectionChanged -= UpdateHeader;
        }

        /// <summary>
        /// Both text fields get the same title, and in every listed case titleNoLogo is active
        /// exactly when the logo panel is hidden. An unlisted state keeps the previous vType, texts
        /// and visibility.
        /// </summary>
        private void UpdateHeader(MainMenuState newState)
        {
            state = newState;

            switch (state)
            {
                case MainMenuState.VIDEOS:
                    vType = typeof(VideoSelection);
                    titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "VideosButton");
                    titleNoLogo.gameObject.SetActive(false);
                    logoPanel.SetActive(true);
                    shopButton.SetActive(false);
                    break;
                case MainMenuState.NEWS:
                    vType = typeof(NewsScreen);
                    titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "NewsButton");
                    titleNoLogo.gameObject.SetActive(false);
                    logoPanel.SetActive(true);
                    shopButton.SetActive(false);
                    break;
                case MainMenuState.MISSIONS:
                    vType = typeof(ChapterSelectionScreen);
                    titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "Title");
                    titleNoLogo.gameObject.SetActive(true);
                    logoPanel.SetActive(false);
                    shopButton.SetActive(true);
                    break;
                case MainMenuState.BIOS:
                    vType = typeof(BiosScreen);
                    titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "BiosButton");
                    titleNoLogo.gameObject.SetActive(true);
                    logoPanel.SetActive(false);
                    shopButton.SetActive(false);
                    break;
                case MainMenuState.COMIC:
                    vType = typeof(ComicsScreen);
                    titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "ComicsButton");
                    titleNoLogo.gameObject.SetActive(false);
                    logoPanel.SetActive(true);
                    shopButton.SetActive(false);
                    break;
                default:
                    break;
            }

            // Font assets are refreshed after every text assignment, including the path taken on a
            // language change.
            titleNoLogo.RefreshFontAsset();
            title.RefreshFontAsset();
        }

        /// <summary>
        /// Re-running UpdateHeader fetches the titles again in the new language; it does not
        /// reapply SetMode, so in missions the plain Title text replaces any story or endless
        /// title.
        /// </summary>
        private void OnLanguageChanged()
        {
            UpdateHeader(state);
        }

        public void SettingButtonClicked()
        {
            SettingsViewInfo viewInfo = new SettingsViewInfo(vType);
            UIManager.ShowView<SettingScreen>(ViewLayers.Main, viewInfo);
        }

        public void StoreButtonClicked()
        {
            SettingsViewInfo viewInfo = new SettingsViewInfo(vType);
            UIManager.ShowView<StoreScreen>(ViewLayers.Main, viewInfo);
        }

        public void OnBackClicked()
        {
            // Uses the chapter selection screen's static Instance, so that screen must exist
            // whenever the back button can be pressed.
            ChapterSelectionScreen.Instance.Back();
        }

        public void SetMode(EChapterSelectionState mode)
        {
            // The back button is hidden only at the top-level mode selection.
            backButton.SetActive(mode != EChapterSelectionState.ModeSelection);
            // Titles and colors change only in the missions section; in other sections only the
            // back button is updated.
            if (state == MainMenuState.MISSIONS)
            {
                switch (mode)
                {
                    case EChapterSelectionState.ModeSelection:
                        titleNoLogo.text = title.text = LocalizationManager.GetText("MainMenu", "Title");
                        titleNoLogo.color = title.color = CreateColorFromHexa(255, 255, 255, 255);
                        break;
                    case EChapterSelectionState.Story:
                        // The title is built from two localized parts joined by a space.
                        titleNoLogo.text = title.text = LocalizationManager.GetText("_Common", "Select_Story") + " " + LocalizationManager.GetText("_Common", "Select_Mode");
                        titleNoLogo.color = title.color = CreateColorFromHexa(0, 253, 101, 255);
                        break;
                    case EChapterSelectionState.Endless:
                        titleNoLogo.text = title.text = LocalizationManager.GetText("_Common", "Select_Endless") + " " + LocalizationManager.GetText("_Common", "Select_Mode");
                        titleNoLogo.color = title.color = CreateColorFromHexa(248, 27, 79, 255);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Takes channel values from 0 to 255 and divides each by 255, so 248 becomes about 0.973;
        /// float parameters keep the division from truncating to 0.
        /// </summary>
        Color CreateColorFromHexa(float r, float g, float b, float a)
        {
            Color col = new Color(r / 255, g / 255, b / 255, a / 255);
            return col;
        }
    }
}
