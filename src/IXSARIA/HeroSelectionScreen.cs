/*
 * Lets the player build a three-hero team from the playable heroes, with a guided tutorial on the
 * first team selection. Start makes one button per hero, featured heroes first. Clicking an
 * unlocked hero fills the first empty slot, clicking a filled slot empties it, and confirm is
 * visible only while all three slots are full. The tutorial starts from OnIdle and moves a hitbox
 * over three set heroes, then over confirm. It waits for the tutorial view to close before
 * ChangeTeam stores the team and closes this view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Framework.UI;
using Framework.Core;
using Framework.Audio;
using System.Linq;
using GridBasedRunner;

namespace IXSARIA
{
    public class HeroSelectionScreen : View
    {
        /// <summary>
        /// Set by the constructor and cleared in OnDestroy; Instance returns it.
        /// </summary>
        private static HeroSelectionScreen instance;
        /// <summary>
        /// Raised by ChangeTeam after the team is stored and before this view closes.
        /// </summary>
        public static event GenericEventHandler OnTeamChanged;

        public static HeroSelectionScreen Instance { get { return instance; } }

        [SerializeField]
        private GameObject confirmButton;
        [SerializeField]
        private GameObject heroButtonTemplate;
        [SerializeField]
        private GameObject heroesBox;

        [SerializeField]
        private UToggleButton selectedHero1, selectedHero2, selectedHero3;

        [SerializeField]
        private RawImage heroImage1, heroImage2, heroImage3;

        [SerializeField]
        private GameObject ftueBlocker;

        /// <summary>
        /// Team slots 0 to 2, where null means empty; buttonsList holds, at the same index, the
        /// list button of the hero in that slot.
        /// </summary>
        private Hero[] heroesList = new Hero[3];
        private UToggleButton[] buttonsList = new UToggleButton[3];
        /// <summary>
        /// Built only on first team selection: the unlocked hero buttons the tutorial searches by
        /// name, and the names it picks in order.
        /// </summary>
        private List<GameObject> ftueButtonList;
        private List<string> ftueHeroSelectList;
        /// <summary>
        /// Index into ftueHeroSelectList of the hero the tutorial points at; reaching the list's
        /// count means it points at confirm.
        /// </summary>
        private int ftueHeroId;
        /// <summary>
        /// Kept so the next hero sound, and ChangeTeam, can stop the one still playing.
        /// </summary>
        private AudioTag lastHeroSound;

        public HeroSelectionScreen()
        {
            instance = this;
        }

        public override void OnDestroy()
        {
            // Unhooks the back-button handler added in Start so it is not called for a destroyed
            // view.
            GameManager.Instance.AndroidBackButtonPressed -= Close;

            TeamSelectionScreen.Instance.Show3DModels();
            instance = null;
            base.OnDestroy();
        }

        private void Close()
        {
            UIManager.CloseView(this);
        }

        public override void Start()
        {
            base.Start();

            GameManager.Instance.AndroidBackButtonPressed += Close;

            // The tutorial lists must exist before the button loop below, which adds unlocked
            // buttons to ftueButtonList.
            if (Manager<FtueManager>.Instance.IsFirstTeamSelection)
            {
                ftueButtonList = new List<GameObject>();

                ftueHeroSelectList = new List<string>();
                ftueHeroSelectList.Add("Batman");
                ftueHeroSelectList.Add("Wonder Woman");
                ftueHeroSelectList.Add("Firestorm");
            }

            // Each slot button removes its own slot's hero; RemoveHero maps the button to the slot
            // index.
            selectedHero1.onClick.AddListener(() =>
            {
                RemoveHero(selectedHero1);
            });
            selectedHero2.onClick.AddListener(() =>
            {
                RemoveHero(selectedHero2);
            });
            selectedHero3.onClick.AddListener(() =>
            {
                RemoveHero(selectedHero3);
            });

            // Slots start empty, so their buttons stay disabled until SetSelectedHeroAssets fills
            // them, and confirm stays hidden until all three are full.
            selectedHero1.Interactable = false;
            selectedHero2.Interactable = false;
            selectedHero3.Interactable = false;
            confirmButton.SetActive(false);

            List<Hero> sortedList = SortHeroList();

            for (int i = 0; i < sortedList.Count; i++)
            {
                Hero hero = sortedList[i];

                GameObject button = Instantiate(heroButtonTemplate);
                button.transform.SetParent(heroesBox.transform);
                button.transform.ResetLocalScale();

                HeroButtonData buttonData = button.GetComponent<HeroButtonData>();

                buttonData.InitButton(hero);

                UToggleButton heroButtonComponent = button.GetComponent<UToggleButton>();
                // Hero buttons play no generic click sound, because AddHeroToTeam plays the hero's
                // own sound.
                heroButtonComponent.audioToPlayOnClick = AudioTag.NONE;

                // A local captured per iteration, so each listener adds its own hero.
                Hero selectedHero = sortedList[i];

                // Only unlocked heroes get the add listener and can be picked by the tutorial;
                // locked ones are made non-interactable.
                if (!sortedList[i].IsLocked)
                {
                    heroButtonComponent.onClick.AddListener(() =>
                    {
                        AddHeroToTeam(selectedHero, heroButtonComponent);
                    });

                    if (Manager<FtueManager>.Instance.IsFirstTeamSelection)
                    {
                        ftueButtonList.Add(button.gameObject);
                    }
                }
                else
                {
                    heroButtonComponent.interactable = false;

                    heroButtonComponent.onClick.AddListener(() =>
                    {
                        Debug.Log("TODO - Something about the fact this hero si locked!!");
                    });
                }

                heroButtonComponent.overrideDefaultState = true;
            }
        }

        /// <summary>
        /// Return the list of hero sorted by featured first then the rest of them
        /// </summary>
        /// <returns></returns>
        private List<Hero> SortHeroList()
        {
            // Splits playable heroes into featured and other, each kept in its original order, and
            // Union then puts featured first and drops repeats: [A, B*, C, B*] gives [B*, A, C].
            List<Hero> heroWithFeatured = new List<Hero>();
            List<Hero> heroWithoutFeatured = new List<Hero>();

            for (int i = 0; i < Manager<DataManager>.Instance.PlayableHeroes.Count; i++)
            {
                Hero hero = Manager<DataManager>.Instance.PlayableHeroes[i];
                if (hero.isFeatured)
                {
                    heroWithFeatured.Add(hero);
                }
                else
                {
                    heroWithoutFeatured.Add(hero);
                }
            }

            return heroWithFeatured.Union(heroWithoutFeatured).ToList();
        }

        public void OnIdle()
        {
            // Outside the first team selection, idling only hides the blocker.
            if (Manager<FtueManager>.Instance.IsFirstTeamSelection)
            {
                StartCoroutine(ShowHeroSelectTuto());
            }
            else
            {
                ftueBlocker.SetActive(false);
            }
        }

        private IEnumerator ShowHeroSelectTuto()
        {
            UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
            // The tutorial view may not exist yet right after ShowView, so this checks once per
            // frame until its Instance is set.
            while (FtueScreen.Instance == null)
            {
                yield return null;
            }

            FtueScreen.Instance.Hitbox.onClick.AddListener(() =>
            {
                OnHeroSelectedFromTuto();
            });
            FtueScreen.Instance.ShowHandAnim();

            // Starts at -1 so that the increment in ProcessNextHero points at the first name.
            ftueHeroId = -1;
            ProcessNextHero();
        }

        private void OnHeroSelectedFromTuto()
        {
            // A hitbox click adds the hero the tutorial currently points at, found by name among
            // the unlocked buttons, and then moves the pointer on.
            GameObject buttonToClick = GetHeroButtonByName(ftueHeroSelectList[ftueHeroId]);
            AddHeroToTeam(buttonToClick.GetComponent<HeroButtonData>().Hero, buttonToClick.GetComponent<UToggleButton>());
            ProcessNextHero();
        }

        private void ProcessNextHero()
        {
            ftueHeroId++;
            // With three names, ids 0 to 2 place the pointer over hero buttons and id 3 moves it
            // to confirm.
            if (ftueHeroId < ftueHeroSelectList.Count)
            {
                GameObject button = GetHeroButtonByName(ftueHeroSelectList[ftueHeroId]);
                FtueScreen.Instance.SetPosition(button.transform.position);

                FtueScreen.Instance.SetClickSound(AudioTag.NONE);
            }
            else
            {
                // Without removing the hero listener, a further hitbox click would read past the
                // end of the name list.
                FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
                FtueScreen.Instance.Hitbox.onClick.AddListener(() =>
                {
                    OnConfirmFromTuto();
                });
                FtueScreen.Instance.SetPosition(confirmButton.transform.position);

                FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_PRIMARY);
            }
        }

        private GameObject GetHeroButtonByName(string heroName)
        {
            // Returns the first unlocked button whose hero name matches exactly, or null when
            // there is none.
            foreach (GameObject heroButton in ftueButtonList)
            {
                HeroButtonData heroButtonData = heroButton.GetComponent<HeroButtonData>();
                if (heroButtonData.Hero.heroName == heroName)
                {
                    return heroButton;
                }
            }

            return null;
        }

        private void OnConfirmFromTuto()
        {
            // Subscribes before closing so the close is observed; the team is only stored once the
            // tutorial view has closed.
            UIManager.OnClosedView += OnConfirmFromTutoClosed;
            FtueScreen.Instance.Close();
        }

        private void OnConfirmFromTutoClosed(IView screen, IViewInfo viewInfo)
        {
            // Closes of other views are ignored; the handler unhooks itself so it runs only once.
            if (screen.GetType() == typeof(FtueScreen))
            {
                UIManager.OnClosedView -= OnConfirmFromTutoClosed;
                ChangeTeam();
            }
        }

        public void ChangeTeam()
        {
            // Hands the slot array over as the team, stops the last hero sound, notifies
            // listeners, and then closes this view.
            GameManager.Instance.Team = heroesList;
            AudioManager.Stop(lastHeroSound);
            if (OnTeamChanged != null)
            {
                OnTeamChanged();
            }
            UIManager.CloseView(this);
        }

        private void AddHeroToTeam(Hero hero, UToggleButton linkedButton)
        {
            // Fills the first empty slot: for [A, null, C], adding B sets slot 1, and because all
            // three are now full, confirm is shown. The list button is turned off and disabled so
            // the same hero can't be added twice.
            for (int i = 0; i < 3; i++)
            {
                if (heroesList[i] == null)
                {
                    SendSwrveEventHero(hero.heroName.ToLower());
                    PlayHeroSound(hero.heroSFX);
                    heroesList[i] = hero;
                    linkedButton.Interactable = false;
                    linkedButton.positionOn.SetActive(false);
                    linkedButton.positionOff.SetActive(true);
                    buttonsList[i] = linkedButton;
                    SetSelectedHeroAssets(i, hero);
                    if (HeroesListIsFull())
                    {
                        confirmButton.SetActive(true);
                    }
                    return;
                }
            }
            // All slots are full: the team is unchanged and ToggleFunction is called on the
            // clicked button.
            linkedButton.ToggleFunction();
        }

        private void PlayHeroSound(AudioTag heroSound)
        {
            // Stops the previous hero's sound so only one hero sound plays at a time.
            AudioManager.Stop(lastHeroSound);
            lastHeroSound = heroSound;
            AudioManager.Play(heroSound);
        }

        private void SendSwrveEventHero(string heroName)
        {
            // The event name is "mission.hero" followed by the lowercased name, so a hero named
            // "Ab" gives "mission.heroab".
            Swrve.Instance.SendEvent("mission." + "hero" + heroName);
        }

        private bool HeroesListIsFull()
        {
            for (int i = 0; i < 3; i++)
            {
                if (heroesList[i] == null)
                {
                    return false;
                }
            }
            return true;
        }



        private void RemoveHero(UToggleButton button)
        {
            // Any button other than the first two slot buttons is treated as slot 2.
            if (button == selectedHero1)
            {
                RemoveHeroFromTeam(0);
            }
            else if (button == selectedHero2)
            {
                RemoveHeroFromTeam(1);
            } else
            {
                RemoveHeroFromTeam(2);
            }
            
            // The emptied slot shows its off state and becomes disabled, and confirm is hidden
            // because the team is no longer full.
            button.positionOn.SetActive(false);
            button.positionOff.SetActive(true);
            button.Interactable = false;
            confirmButton.SetActive(false);
        }

        private void RemoveHeroFromTeam(int i)
        {
            // Undoes AddHeroToTeam for slot i: the hero's list button is turned back on and made
            // clickable, then both slot entries are cleared.
            heroesList[i] = null;
            buttonsList[i].positionOff.SetActive(false);
            buttonsList[i].positionOn.SetActive(true);
            buttonsList[i].Interactable = true;
            buttonsList[i] = null;
        }

        private void SetSelectedHeroAssets(int i, Hero hero)
        {
            UToggleButton button;

            // The slot index picks the matching image and slot button, and any index other than 0
            // or 1 goes to the third. The cast expects uiIcon to be a Texture2D.
            if (i == 0)
            {
                heroImage1.texture = (Texture2D)hero.uiIcon;
                button = selectedHero1;
            }
            else if (i == 1)
            {
                heroImage2.texture = (Texture2D)hero.uiIcon;
                button = selectedHero2;
            }
            else
            {
                heroImage3.texture = (Texture2D)hero.uiIcon;
                button = selectedHero3;
            }
            // The filled slot turns on and becomes clickable, which is what allows RemoveHero to
            // empty it.
            button.positionOn.SetActive(true);
            button.positionOff.SetActive(false);
            button.Interactable = true;
        }
    }
}
