/// <summary>
/// Hero customization screen.
/// Script handling the HeroesCostume and HeroesPanel screens.
/// Script handling the Heroes, Costumes and Abilities details panel.
/// </summary>

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Framework;
using Framework.UI;
using Framework.Audio;
using TMPro;
using UnityEngine.UI;

using UnityEngine.Serialization;


namespace IXSARIA
{
	/// <summary>
	/// Drives the hero customization view: a strip of hero toggles built from a hero list, one
	/// carousel that shows either the selected hero's abilities or its costumes, a 3D preview
	/// spawned under a separately instantiated renderer, and first-time tutorial steps that force a
	/// hero and carousel index, then walk the player through equipping and going back.
	/// </summary>
	public class HeroCustomizationScreen : View
	{
		/// <summary>
		/// Parent of the ability or costume items; both panels reuse it, and every load destroys
		/// its previous children first.
		/// </summary>
		[SerializeField, FormerlySerializedAs("costumesContainer")]
		private GameObject container;
		[SerializeField, FormerlySerializedAs("HeroesContainer")]
		private GameObject heroesContainer;

		[SerializeField]
		private GameObject characterUIRendererTemplate;

		[SerializeField, FormerlySerializedAs("costumesPanel")]
		private GameObject panel;
		[SerializeField, FormerlySerializedAs("HeroesPanel")]
		private GameObject heroesPanel;

		[SerializeField]
		private IXSARIAToggle costumeTab;
		[SerializeField]
		private IXSARIAToggle abilityTab;

		/// <summary>
		/// availableTemplate is instantiated for both ability and costume items, and the loaders
		/// look up AbilityItem or CostumeItem on its instances.
		/// </summary>
		[SerializeField]
		private GameObject availableTemplate, unavailableTemplate;

		[SerializeField, FormerlySerializedAs("HeroTemplate")]
		private GameObject heroTemplate;

		[SerializeField, FormerlySerializedAs("HeroName")]
		private TextMeshProUGUI heroName;
		[SerializeField, FormerlySerializedAs("HeroPowerImage")]
		private RawImage heroPowerImage;
		[SerializeField, FormerlySerializedAs("HeroPowerDesc")]
		private TextMeshProUGUI heroPowerDesc;
		[SerializeField, FormerlySerializedAs("HeroProgressBarText")]
		private TextMeshProUGUI heroProgressBarText;
		[SerializeField, FormerlySerializedAs("HeroProgressBarFill")]
		private RectTransform heroProgressBarFill;
		[SerializeField]
		private TextMeshProUGUI unlockText;
		[SerializeField]
		private RawImage tokenImage;

		[SerializeField]
		private GameObject lockedContainer;
		[SerializeField]
		private GameObject abilityLockedContainer;
		[SerializeField]
		private GameObject costumeLockedContainer;

		[SerializeField, FormerlySerializedAs("costumesCarousel")]
		private Carousel carousel;

		[SerializeField]
		private Image CostumeBtnImage;
		[SerializeField]
		private Image AbilitiesBtnImage;

		[SerializeField]
		private Transform nextAnchor;
		[SerializeField]
		private Transform costumeAnchor;
		[SerializeField]
		private Transform backAnchor;
        
        [SerializeField]
        private GameObject leftArrow;
        [SerializeField]
        private GameObject rightArrow;

        [SerializeField]
		private GameObject ftueBlocker;

		/// <summary>
		/// Rebuilt by each loader and handed to the carousel as an array; its order defines the
		/// carousel indices that CurrentIndex and forcedId refer to.
		/// </summary>
		private List<RectTransform> carouselData = new List<RectTransform>();

		/// <summary>
		/// Hero whose details are shown; most handlers read its Hero data, so LoadHeroes must set
		/// it during Init before any tab or equip handler runs.
		/// </summary>
		private HeroItem currentHeroItem;
		/// <summary>
		/// Costume currently previewed in the carousel, which may differ from the equipped one;
		/// OnCostumeSelected compares against it to skip redundant model reloads.
		/// </summary>
		private GridBasedRunner.Costume currentCostumeSelected;
		/// <summary>
		/// Source of hero data; HeroItem IDs are indices into this list, and equipping writes back
		/// into its entries.
		/// </summary>
		private List<GridBasedRunner.Hero> heroes;
		/// <summary>
		/// Decides which tab OnHeroSelected reopens for an unlocked hero.
		/// </summary>
		private bool showingAbilities = true;
		private GridBasedRunner.Hero forcedHero = null;
		/// <summary>
		/// Carousel index a tutorial wants selected, or -1 when none; when set it overrides the
		/// equipped item's index on every panel load.
		/// </summary>
		private int forcedId = -1;

		/// <summary>
		/// Renderer instance owned by this view, created in Init and destroyed in OnDestroy; hero
		/// models are spawned under its heroContainer.
		/// </summary>
		private CharacterUIRenderer characterUIRenderer;


        /// <summary>
        /// These four are shifted in Start on tall layouts only.
        /// </summary>
        public RectTransform backButton;
        public RectTransform title;
        public RectTransform heroesBottom;
        public RectTransform heroPanel;

        /// <summary>
        /// Order matters: the renderer must exist before InitHero, because selecting the first hero
        /// loads its model, and the tutorial coroutines read the carousel that InitHero has already
        /// filled. The blocker is only switched off when neither tutorial is ready, so it keeps
        /// blocking input while one runs.
        /// </summary>
        public override void Init(IViewInfo viewInfo)
		{
			GameObject tmp = (GameObject)Instantiate(characterUIRendererTemplate);
			characterUIRenderer = tmp.GetComponent<CharacterUIRenderer>();

			InitHero(viewInfo);

			StartCoroutine(AdjustHeroesTab());
			
			if (Manager<FtueManager>.Instance.IsAbilityTutoReady())
			{
				StartCoroutine(ShowAbilityTuto());
			}
			else if (Manager<FtueManager>.Instance.IsCostumeTutoReady())
			{
				StartCoroutine(ShowCostumeTuto());
			}
			else
			{
				ftueBlocker.SetActive(false);
			}
		}

		private void InitHero(IViewInfo viewInfo)
		{
			// Heroes passed in through HeroCustomizationInfo take priority; any other or null info
			// falls back to the playable heroes.
			if (viewInfo != null && viewInfo is HeroCustomizationInfo)
			{
				HeroCustomizationInfo info = viewInfo as HeroCustomizationInfo;
				heroes = info.heroesData;
			}
			else
			{
				heroes = Manager<DataManager>.Instance.PlayableHeroes;
			}

			// The ability tutorial wins when both are ready, matching the order Init uses to pick
			// which tutorial coroutine to start.
			if (Manager<FtueManager>.Instance.IsAbilityTutoReady())
			{
				forcedHero = Manager<FtueManager>.Instance.HeroRequiredForAbilityTuto;
				forcedId = Manager<FtueManager>.Instance.AbilityIdRequiredForAbilityTuto;
				showingAbilities = true;
			}
			else if (Manager<FtueManager>.Instance.IsCostumeTutoReady())
			{
				forcedHero = Manager<FtueManager>.Instance.HeroRequiredForCostumeTuto;
				forcedId = Manager<FtueManager>.Instance.CostumeIdRequiredForCostumeTuto;
				showingAbilities = false;
			}

			// Must come after the tutorial setup, since LoadHeroes reads forcedHero, forcedId and
			// showingAbilities.
			LoadHeroes();
		}

		IEnumerator AdjustHeroesTab()
		{
			// Waits for the end of the frame so the layout group has sized the container before
			// widths are compared.
			yield return new WaitForEndOfFrame();

			// Only when all hero items fit inside the parent is the strip re-anchored and centred;
			// a wider strip keeps its original anchoring.
			if (heroesContainer.transform.GetComponent<RectTransform>().rect.width <= heroesContainer.transform.parent.GetComponent<RectTransform>().rect.width)
			{
				heroesContainer.GetComponent<HorizontalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;
				heroesContainer.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
				heroesContainer.GetComponent<RectTransform>().anchorMin = new Vector3(0.5f, 0.5f);
				heroesContainer.GetComponent<RectTransform>().anchorMax = new Vector3(0.5f, 0.5f);
				heroesContainer.GetComponent<RectTransform>().ResetLocalPosition();
				
			}

		}

        public override void Start()
        {
            base.Start();
            // -Update Anchor for 18:9 devices
            if (UIManager.isTallLayout)
            {
                backButton.anchoredPosition = new Vector2(backButton.anchoredPosition.x, -50);
                title.anchoredPosition = new Vector2(title.anchoredPosition.x, -100);
                heroesBottom.anchoredPosition = new Vector2(heroesBottom.anchoredPosition.x, 220);
                heroPanel.anchoredPosition = new Vector2(heroPanel.anchoredPosition.x, 100);
            }
            
            // Unsubscribed in OnDestroy so the event stops calling into this view after it is
            // destroyed.
            GameManager.Instance.AndroidBackButtonPressed += CloseView;
            
        }


        void CloseView()
        {
            UIManager.CloseView(this);
        }

		public override void OnDestroy()
		{
            GameManager.Instance.AndroidBackButtonPressed -= CloseView;
            
            // Restores the team selection screen's 3D models when that screen is still shown.
            if (TeamSelectionScreen.Instance != null && TeamSelectionScreen.Instance.IsShown())
			{
				TeamSelectionScreen.Instance.Show3DModels();
				TeamSelectionScreen.Instance.Reload3DModels();
			}

			Destroy(characterUIRenderer.gameObject);
			base.OnDestroy();
		}

		IEnumerator ShowAbilityTuto()
		{
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
			// Polls once per frame until FtueScreen.Instance exists before touching it.
			while (FtueScreen.Instance == null)
			{
				yield return null;
			}

			ShowEquipAbilityHand();
		}

		void ShowEquipAbilityHand()
		{
			// CurrentIndex here is the index LoadAbilitiesPanels set, which is forcedId during
			// this tutorial, so the hand points at the ability the tutorial requires.
			GameObject abilityItemToTuto = carousel.GetComponent<RectTransform>(carousel.CurrentIndex).gameObject;

			AbilityItem itemToUpgrade = abilityItemToTuto.GetComponent<AbilityItem>();
			// The hitbox click equips the item as a manual action, so the tutorial flags and
			// first-equip event are recorded.
			FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnEquipAbilityFromTuto(itemToUpgrade); });
			FtueScreen.Instance.SetPosition(itemToUpgrade.GetButton().transform.position);
			FtueScreen.Instance.ShowHandAnim();
		}

		void OnEquipAbilityFromTuto(AbilityItem abilityItem)
		{
			OnAbilityEquipped(abilityItem, true);
			// Listeners are cleared before ShowBackHand adds its own; reversing these calls would
			// also remove the back-step listener.
			FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
			FtueScreen.Instance.HideHandAnim();
			ShowBackHand();
		}

		IEnumerator ShowCostumeTuto()
		{
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);
			while (FtueScreen.Instance == null)
			{
				yield return null;
			}

			ShowEquipCostumeHand();
		}

		void ShowEquipCostumeHand()
		{
			GameObject costumeItemToTuto = carousel.GetComponent<RectTransform>(carousel.CurrentIndex).gameObject;

			CostumeItem itemToUpgrade = costumeItemToTuto.GetComponent<CostumeItem>();
			FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnEquipCostumeFromTuto(itemToUpgrade); });
			FtueScreen.Instance.SetPosition(itemToUpgrade.GetButton().transform.position);
			FtueScreen.Instance.ShowHandAnim();
		}

		void OnEquipCostumeFromTuto(CostumeItem costumeItem)
		{
			OnCostumeEquipped(costumeItem, true);
			FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
			FtueScreen.Instance.HideHandAnim();
			ShowBackHand();
		}
		
		void ShowBackHand()
		{
			FtueScreen.Instance.Hitbox.onClick.AddListener(() => { OnBackFromTuto(); });
			FtueScreen.Instance.SetPosition(backAnchor.position);
			FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_BACK);
			FtueScreen.Instance.ShowHandAnim();
		}

		void OnBackFromTuto()
		{
			FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
			FtueScreen.Instance.HideHandAnim();
			// Back is allowed again only once the tutorial is finished; then both the tutorial
			// overlay and this view close.
			Manager<FtueManager>.Instance.blockBackButton = false;
			FtueScreen.Instance.Close();
			UIManager.CloseView(this);
		}

        

    
    
		/// <summary>
		/// Populates the heroes tab with all heroes
		/// </summary>
		private void LoadHeroes()
		{
			// Defaults to the first hero, and stays 0 if no hero's heroName matches the forced
			// hero.
			int currentIndex = 0;

			if (forcedHero != null)
			{
				for (int j = 0; j < heroes.Count; j++)
				{
					if (heroes[j].heroName == forcedHero.heroName)
					{
						currentIndex = j;
						break;
					}
				}
			}

			IXSARIAToggleGroup toggleGroup = heroesContainer.GetComponent<IXSARIAToggleGroup>();
			carouselData = new List<RectTransform>();

			for (int i = 0; i < heroes.Count; i++)
			{
				GridBasedRunner.Hero hero = heroes[i];
				// The loop index becomes the hero ID, which later equips use to index heroes.
				HeroItem heroItem = GetHeroItem(hero, i);

				var toggle = heroItem.gameObject.GetComponent<IXSARIAToggle>();

				carouselData.Add((RectTransform)heroItem.transform);

				// Every toggle starts off, and only the selected hero's toggle is turned on, after
				// OnHeroSelected has filled the panels.
				toggle.ChangeState(false);
				if (i == currentIndex)
				{
					OnHeroSelected(heroItem);
					toggle.ChangeState(true);
				}

				// heroItem is declared inside the loop, so each listener captures its own item.
				toggle.onClick.AddListener(() =>
				{
					OnHeroSelected(heroItem);
				});

				toggleGroup.Init(toggle);
			}

			// Called once, after every toggle has been registered through Init.
			toggleGroup.StartListeningToChildren();
		}

		/// <summary>
		/// Gets the hero item.
		/// </summary>
		/// <returns>The hero item.</returns>
		/// <param name="hero">Hero.</param>
		private HeroItem GetHeroItem(GridBasedRunner.Hero hero, int index)
		{
			HeroItem heroItem = ((GameObject)Instantiate(heroTemplate)).GetComponent<HeroItem>();
			heroItem.transform.SetParent(heroesContainer.transform);
			heroItem.transform.localPosition = Vector3.zero;
			heroItem.transform.localScale = Vector3.one;
			heroItem.SetHeroImage(hero.uiIcon);
			heroItem.SetHeroName(hero.HeroNameTextID);
			heroItem.SetHeroData(hero);
			// The ID must equal the hero's position in heroes, since OnAbilityEquipped and
			// OnCostumeEquipped index heroes with it.
			heroItem.SetHeroID(index);
			heroItem.SetLocked(hero.IsLocked);
			return heroItem;
		}

		/// <summary>
		/// Populates the abilities tab with all abilities
		/// </summary>

		private void LoadAbilitiesPanels()
		{
			// Cleaning the container
			foreach (Transform child in container.transform)
			{
				// Object.Destroy takes effect only after the current frame, so old children
				// briefly coexist with the new ones.
				GameObject.Destroy(child.gameObject);
			}

			carouselData = new List<RectTransform>();
			int itemToSetAsCurrent = 0;
			for (int i = 0; i < currentHeroItem.Hero.Abilitys.Count; i++)
			{
				GridBasedRunner.Ability ability = currentHeroItem.Hero.Abilitys[i];
				AbilityItem abilityItem = ((GameObject)Instantiate(availableTemplate)).GetComponent<AbilityItem>();
				abilityItem.transform.SetParent(container.transform);
				abilityItem.transform.localPosition = Vector3.zero;
				abilityItem.transform.localScale = Vector3.one;

				// Entries with a null ability get no data or listener and are not added to
				// carouselData.
				if (ability != null)
				{
					abilityItem.SetIcon(ability.Icon);
					abilityItem.SetName(ability.SkillName);
					abilityItem.SetAbilityData(ability);
					abilityItem.RefreshItemState(currentHeroItem.Hero);
					abilityItem.SetProgression(currentHeroItem.Hero);
					abilityItem.GetButton().onClick.AddListener(() => { OnAbilityEquipped(abilityItem, true); });

					carouselData.Add((RectTransform)abilityItem.transform);


					// Reference comparison: the equipped ability is marked current without the
					// manual flag, so no tutorial state changes; for example, if the third ability
					// is equipped, the carousel opens at index 2.
					if (ability == currentHeroItem.Hero.CurrentAbility)
					{
						itemToSetAsCurrent = i;
						OnAbilityEquipped(abilityItem);
					}
				}
			}

			if (forcedId != -1)
				itemToSetAsCurrent = forcedId;

			// CurrentIndex is set before initCarousel receives the items.
			carousel.CurrentIndex = itemToSetAsCurrent;
			carousel.initCarousel(carouselData.ToArray());
			carousel.onValueChange += OnAbilitySelected;
		}
        
		/// <summary>
		/// Load the costumes 
		/// </summary>
		private void LoadCostumes()
		{

			// Cleaning the container
			foreach (Transform child in container.transform)
			{
				GameObject.Destroy(child.gameObject);
			}
			

            carouselData = new List<RectTransform>();
			var itemToSetAsCurrent = 0;
			bool customTutoCheck = false;
			for (var i = 0; i < currentHeroItem.Hero.Costumes.Count; i++)
			{
				GridBasedRunner.Costume costume = currentHeroItem.Hero.Costumes[i];

				// Regular costumes are always shown; an event costume appears only if it is
				// already unlocked or while the super hero event is active, so a locked event
				// costume outside the event gets no carousel slot.
				bool instantiateCostume = !costume.isSuperHeroEventCostume;

				if (costume.isSuperHeroEventCostume && !costume.IsLocked)
					instantiateCostume = true;
				else if (costume.isSuperHeroEventCostume && Manager<DataManager>.Instance.superHeroEvent.isEventActive)
					instantiateCostume = true;
				
				if (instantiateCostume)
				{
					customTutoCheck = InstantiateCostumeItem(availableTemplate, currentHeroItem, costume, (costume.IsLocked == false));

					// For example, if costume 1 is a hidden event costume and costume 2 is
					// equipped, costume 2 sits at slot 1, which Count - 1 yields where i would
					// give 2.
					if (customTutoCheck)
					{
						// This is an index into carouselData, the position of the equipped costume.
						itemToSetAsCurrent = carouselData.Count - 1;
					}
				}
			}


			if (forcedId != -1)
				itemToSetAsCurrent = forcedId;

			carousel.CurrentIndex = itemToSetAsCurrent;
			carousel.initCarousel(carouselData.ToArray());
			carousel.onValueChange += OnCostumeSelected;
		}

		private bool InstantiateCostumeItem(GameObject template, HeroItem heroItem, GridBasedRunner.Costume costume, bool Available)
		{
			// Returns true only when this costume is the hero's current one; a missing CostumeItem
			// component or a null costume adds nothing and returns false.
			CostumeItem costumeItem = ((GameObject)Instantiate(template)).GetComponent<CostumeItem>();

			if (costumeItem != null && costume != null)
			{
				costumeItem.transform.SetParent(container.transform);
				costumeItem.transform.localPosition = Vector3.zero;
				costumeItem.transform.localScale = Vector3.one;

				costumeItem.SetName(costume.CostumeNameTextID);
				costumeItem.SetHeroTokenIcon(currentHeroItem.Hero.heroToken);
                costumeItem.SetIcon(costume.GetCustomizationIcon);
				costumeItem.SetCostumeData(costume);
				costumeItem.RefreshItemState(currentHeroItem.Hero);
				costumeItem.SetProgression(currentHeroItem.Hero);
				costumeItem.GetButton().onClick.AddListener(() => { OnCostumeEquipped(costumeItem, true); });

				carouselData.Add((RectTransform)costumeItem.transform);
				if (costume == currentHeroItem.Hero.CurrentCostume)
				{
					// Equipped with isManualAction false, so tutorial flags and analytics stay
					// untouched while the panel is built.
					OnCostumeEquipped(costumeItem, false);
					currentCostumeSelected = costumeItem.GetCostumeData();
					return true;
				}
			}
			return false;
		}

		public void OnBackPressed()
		{
			UIManager.CloseView(this);
		}
       

        public void OnAbilitiesPanelButtonPressed()
		{
			SendSwrveEventAbility();

			// The power shown comes from the equipped costume, not from the ability list.
			heroPowerDesc.text = currentHeroItem.Hero.CurrentCostume.GetPower().SkillName;
			heroPowerImage.texture = currentHeroItem.Hero.CurrentCostume.GetPower().Icon;

			showingAbilities = true;
			LoadAbilitiesPanels();
			costumeTab.ChangeState(false);
			abilityTab.ChangeState(true);
            ManageArrows();
		}

		public void OnCostumesPanelButtonPressed()
		{
			SendSwrveEventCostume();

			showingAbilities = false;
			LoadCostumes();
			costumeTab.ChangeState(true);
			abilityTab.ChangeState(false);
            ManageArrows();
        }


        public void OnPreviousItemClicked()
        {
            carousel.GoToPrevious();
            ManageArrows();
        }

        public void OnNextItemClicked()
        {
            carousel.GoToNext();
            ManageArrows();
        }

        /// <summary>
        /// The left arrow hides at the first item and the right arrow at the last; with a single
        /// item, both hide.
        /// </summary>
        void ManageArrows()
        {
            if (carousel.CurrentIndex == 0)
                leftArrow.SetActive(false);
            else
                leftArrow.SetActive(true);

            if (carousel.CurrentIndex == carousel.GetSize() - 1)
                rightArrow.SetActive(false);
            else
                rightArrow.SetActive(true);
        }

		public void OnAbilitySelected(int abilityIndex)
		{
			ManageArrows();
		}

		public void OnAbilityEquipped(AbilityItem ability, bool isManualAction = false)
		{
			if (isManualAction)
			{
				Manager<FtueManager>.Instance.IsEquipAbilityTutoShowed = true;
				if (!Manager<FtueManager>.Instance.IsFirstAbilityEquipped)
				{
					Manager<FtueManager>.Instance.IsFirstAbilityEquipped = true;
					Swrve.Instance.SendEvent("ftue_1_8_A.story_customization.equip_first_ability");
				}
			}

			AbilityItem currentAbilityItem = GetAbilityItemFromAbility(heroes[currentHeroItem.GetHeroID()].CurrentAbility);
			heroes[currentHeroItem.GetHeroID()].CurrentAbility = ability.GetAbilityData();
			
			if (currentAbilityItem != null)
				currentAbilityItem.RefreshItemState(currentHeroItem.Hero);
			ability.RefreshItemState(currentHeroItem.Hero);
		}

		public void OnCostumeSelected(int costumeIndex)
		{
			// Carousel changes while the abilities tab is open are not costume browsing, so they
			// are ignored.
			if (showingAbilities)
				return;

			// Falls back to the equipped costume when nothing has been browsed yet.
			if (currentCostumeSelected == null)
				currentCostumeSelected = currentHeroItem.Hero.CurrentCostume;
			GridBasedRunner.Costume browsedCostume = carousel.GetComponent<CostumeItem>(costumeIndex).GetCostumeData();
			if (currentCostumeSelected.IsEqualTo(browsedCostume))
				return;

			// Browsing only previews: it changes the power text and the 3D model but does not
			// equip, which goes through the item's button.
			currentCostumeSelected = browsedCostume;
			heroPowerDesc.text = currentCostumeSelected.GetPower().SkillName;
			heroPowerImage.texture = currentCostumeSelected.GetPower().Icon;
			LoadHeroModel(currentCostumeSelected);
			ManageArrows();

		}

		public void OnHeroSelected(int heroIndex)
		{
			Debug.Log("hero index: " + heroIndex);
		}
		
		/// <summary>
		/// Manual equips record that the tutorial step was seen, and the first one ever also sends
		/// a one-time analytics event.
		/// </summary>
		public void OnCostumeEquipped(CostumeItem costume, bool isManualAction = false)
		{
			if (isManualAction)
			{
				Manager<FtueManager>.Instance.IsEquipCostumeTutoShowed = true;
				if (!Manager<FtueManager>.Instance.IsFirstCostumeEquipped)
				{
					Manager<FtueManager>.Instance.IsFirstCostumeEquipped = true;
					Swrve.Instance.SendEvent("ftue_1_8_A.story_customization.equip_first_costume");
				}
			}

			// Looks up the item of the costume equipped before this call so its state can be
			// refreshed after the switch; null if it has no carousel item.
			CostumeItem currentCostumeItem = GetCostumeItemFromCostume(heroes[currentHeroItem.GetHeroID()].CurrentCostume);

            // Equipping the already equipped item stops here, after any tutorial flags have been
            // set.
            if (costume.IsEqualTo(currentCostumeItem))
                return;

            // Writes through heroes by hero ID, so the list this view was given sees the change.
            heroes[currentHeroItem.GetHeroID()].CurrentCostume = costume.GetCostumeData();

			if (currentCostumeItem != null)
				currentCostumeItem.RefreshItemState(currentHeroItem.Hero);


			costume.RefreshItemState(currentHeroItem.Hero);
		}

		private CostumeItem GetCostumeItemFromCostume(GridBasedRunner.Costume costume)
		{
			// Linear search by reference over the carousel items; returns null when the costume
			// has no item, for example a hidden event costume.
			for (int i = 0; i < carousel.GetSize(); i++)
			{
				CostumeItem tmp = carousel.GetComponent<CostumeItem>(i);
				if (tmp.GetCostumeData() == costume)
				{
					return tmp;
				}
			}
			return null;
		}

		private AbilityItem GetAbilityItemFromAbility(GridBasedRunner.Ability ability)
		{
			for (int i = 0; i < carousel.GetSize(); i++)
			{
				AbilityItem tmp = carousel.GetComponent<AbilityItem>(i);
				if (tmp.GetAbilityData() == ability)
				{
					return tmp;
				}
			}
			return null;
		}

		/// <summary>
		/// Triggered when hero selected.
		/// </summary>
		/// <param name="heroItem">Hero item.</param>
		public void OnHeroSelected(HeroItem heroItem)
		{
			// Skips reloading only when the heroes panel is visible and the same hero is clicked
			// again.
			if (heroesPanel.activeSelf && currentHeroItem == heroItem)
				return;
            
            currentHeroItem = heroItem;

			SendSwrveEventHero();
			
			heroName.text = currentHeroItem.Hero.HeroNameTextID;
			LoadHeroModel(currentHeroItem.Hero.CurrentCostume);
			heroPowerDesc.text = currentHeroItem.Hero.CurrentCostume.GetPower().SkillName;
			heroPowerImage.texture = currentHeroItem.Hero.CurrentCostume.GetPower().Icon;

			var unlocked = Manager<UserManager>.Instance.GetEmblemAmount(heroItem.Hero);

			bool heroLocked = currentHeroItem.Hero.IsLocked;
			panel.SetActive(!heroLocked);
			lockedContainer.SetActive(heroLocked);
			// Locked heroes show emblem progress instead of the panel; unlocked heroes reopen
			// whichever tab was last shown, which rebuilds the carousel for the new hero.
			if (currentHeroItem.Hero.IsLocked)
			{
				// Remaining equals required minus owned; for example, 5 required with 2 owned puts
				// 3 in place of [emblems].
				int remainingEmblem = currentHeroItem.Hero.RequiredEmblem - Manager<UserManager>.Instance.GetEmblemAmount(currentHeroItem.Hero);

				unlockText.text = Framework.Localization.LocalizationManager.GetText(
					"HeroesCustomization", "GetMoreEmblems").Replace("[emblems]",
					remainingEmblem.ToString());

				RawImage[] emblemList = lockedContainer.GetComponentsInChildren<RawImage>();
				for (int i = 0; i < emblemList.Length; i++)
				{
					// With 2 owned and five emblem images, the first two show the hero token and
					// the other three the empty token.
					emblemList[i].texture = i < unlocked
						? currentHeroItem.Hero.heroToken
						: currentHeroItem.Hero.emptyHeroToken;
				}
			}
			else if (showingAbilities)
			{
				OnAbilitiesPanelButtonPressed();
			}
			else
			{
				OnCostumesPanelButtonPressed();
			}
		}
		private void LoadHeroModel(GridBasedRunner.Costume costume)
		{
			// Cleaning the container

			foreach (Transform child in characterUIRenderer.heroContainer.transform)
			{
				GameObject.Destroy(child.gameObject);
			}

			// A null costume, or one without a visual prefab, leaves the preview empty after the
			// clear above.
			if (costume != null)
			{

				if (costume.GetVisualPrefab() != null)
				{
					GameObject go = (GameObject)Instantiate(costume.GetVisualPrefab().Object);
					// Local position, rotation and scale are reset after parenting so the model
					// sits at the container's origin.
					go.transform.parent = characterUIRenderer.heroContainer.transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localEulerAngles = Vector3.zero;
					go.transform.localScale = Vector3.one;
					// Expects an Animator somewhere in the prefab with an Idle_Standing state.
					go.GetComponentInChildren<Animator>().Play("Idle_Standing");
				}
			}
		}

		#region Swrve

		private void SendSwrveEventHero()
		{
			// Event names use the lowercase hero name; for example, a hero named Knight sends
			// hero.knight.
			string heroName = currentHeroItem.Hero.heroName.ToLower();
			Swrve.Instance.SendEvent("hero." + heroName);
		}

		private void SendSwrveEventAbility()
		{
			string heroName = currentHeroItem.Hero.heroName.ToLower();
			Swrve.Instance.SendEvent("hero.abilities." + heroName);
		}

		private void SendSwrveEventCostume()
		{
			string heroName = currentHeroItem.Hero.heroName.ToLower();
			Swrve.Instance.SendEvent("hero.costume." + heroName);
		}
		#endregion
	}
}
