/*
 * Main menu tab bar, plus the view info that carries a starting section. ChangeSection switches
 * sections only when the new one differs from the current one. It then marks the matching toggle
 * button as selected and raises SectionChanged, which MainScreen and MainMenuHeader subscribe to.
 * The static Instance is assigned in the constructor.
 */
using UnityEngine;
using Framework.UI;

namespace IXSARIA
{
    public class MainMenuInfo : IViewInfo
    {
        public MainMenuState state;

        public MainMenuInfo(MainMenuState state)
        {
            this.state = state;
        }
    }

    public class MainMenuPanel : MonoBehaviour
    {
        public delegate void SectionChangedHandler(MainMenuState state);
        public event SectionChangedHandler SectionChanged;

        [SerializeField]
        public UToggleButton btnVideos;
        [SerializeField]
        public UToggleButton btnNews;
        [SerializeField]
        public UToggleButton btnMissions;
        [SerializeField]
        public UToggleButton btnBios;
        [SerializeField]
        public UToggleButton btnComic;
        [SerializeField]
        private UToggleButton selectedButton;

        private static MainMenuPanel instance;
        public static MainMenuPanel Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Starts at MISSIONS, so a first request for MISSIONS does nothing and raises no event.
        /// </summary>
        MainMenuState state = MainMenuState.MISSIONS;

        /// <summary>
        /// Instance is assigned while the object is being constructed, before Awake runs.
        /// </summary>
        public MainMenuPanel()
        {
            instance = this;
        }

        public void Awake()
        {
            // Only the missions button, the one for the initial section, gets overrideDefaultState
            // set.
            btnMissions.overrideDefaultState = true;
        }

        public void Init()
        {
        }

        /// <summary>
        /// The index is cast straight to MainMenuState, so button indices must follow the enum's
        /// order; any click also flags the hub tutorial as shown.
        /// </summary>
        public void ChangeStateFromClick(int index)
        {
            Framework.Manager<FtueManager>.Instance.IsHubTutoShowed = true;
            ChangeSection((MainMenuState)index);
        }

        public void ChangeSection(MainMenuState newState)
        {
            if (newState != state)
            {
                state = newState;
                switch (state)
                {
                    case MainMenuState.VIDEOS:
                        ChangeButtonState(btnVideos);
                        break;
                    case MainMenuState.NEWS:
                        ChangeButtonState(btnNews);
                        break;
                    case MainMenuState.MISSIONS:
                        ChangeButtonState(btnMissions);
                        break;
                    case MainMenuState.BIOS:
                        ChangeButtonState(btnBios);
                        break;
                    case MainMenuState.COMIC:
                        ChangeButtonState(btnComic);
                        break;
                    default:
                        break;
                }

                // Raised with the new state only after the toggle buttons have been updated.
                if(SectionChanged != null)
                {
                    SectionChanged(newState);
                }
            }
        }

        /// <summary>
        /// Deselects and re-enables the old button, then selects and disables the new one so the
        /// current tab cannot be clicked again; if newButton is the old button, it ends up
        /// selected.
        /// </summary>
        private void ChangeButtonState(UToggleButton newButton)
        {
            if(selectedButton != null)
            {
                selectedButton.toggleState = false;
                selectedButton.ChangeState();
                selectedButton.interactable = true;
            }

            selectedButton = newButton;
            selectedButton.toggleState = true;
            selectedButton.ChangeState();
            selectedButton.interactable = false;
        }
    }
}
