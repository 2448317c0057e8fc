/*
 * Runs the pre-mission team screen. It shows the chapter and mission names and the team's 3D hero
 * models, with three booster toggles, a replay-record toggle and buttons to pick the team,
 * customize heroes, start, or go back. PopulateUI subscribes event handlers and starts at most one
 * tutorial coroutine, chosen from FtueManager state. For endless chapters, Init skips PopulateUI;
 * OnLoadingCompleted first resolves the mission and then populates. A shared isInputLocked flag
 * blocks re-entry: Back, ChooseTeam, CustomizeHero and StartGame set it, and only the close
 * callbacks of the hero selection and customization screens clear it.
 */
using System.Collections;
using Framework;
using Framework.Audio;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	public class TeamSelectionScreen : View
	{
		#region Properties

		[SerializeField]
		private GameObject heroPanel1;
		[SerializeField]
		private TextID chapterTextID;
		[SerializeField]
		private TextID missionTextID;
		[SerializeField]
		private TextMeshProUGUI chapterText;
		[SerializeField]
		private TextMeshProUGUI missionText;
		[SerializeField]
		private UButton selectTeamButton;
		[SerializeField]
		private UButton customizeHeroButton;
		[SerializeField]
		private UButton startButton;

		[SerializeField]
		private Transform shieldAnchor;
		[SerializeField]
		private UToggleButton shieldBooster;
		[SerializeField]
		private Transform doubleJumpAnchor;
		[SerializeField]
		private UToggleButton doubleJumpBooster;
		[SerializeField]
		private Transform furyAnchor;
		[SerializeField]
		private UToggleButton furyBooster;

		[SerializeField]
		private GameObject ftueBlocker;

		[SerializeField]
		public RectTransform background;

		[SerializeField]
		private UToggleButton buttonRecorder;

		private int selectedIndex;
		/// <summary>
		/// Set by PopulateUI and cleared in OnDestroy; read through IsShown.
		/// </summary>
		private bool isShown;
		private bool isInputLocked;

		/// <summary>
		/// Parent slots for hero models, indexed like GameManager.Instance.Team; Load3DModels reads
		/// one entry per hero it spawns, so there must be at least as many containers as team
		/// members.
		/// </summary>
		[SerializeField]
		private System.Collections.Generic.List<GameObject> heroContainers = new System.Collections.Generic.List<GameObject>();

		#region Singleton

		private static TeamSelectionScreen instance = null;

		public static TeamSelectionScreen Instance {
			get { return instance; }
		}

		/// <summary>
		/// The constructor assigns the static instance, so Instance returns the most recently
		/// constructed screen until OnDestroy sets it back to null.
		/// </summary>
		public TeamSelectionScreen () : base()
		{
			instance = this;
		}

		#endregion

		#endregion

		#region View implementation

		public override void Start ()
		{
			base.Start ();
			
			// On tall layouts the background grows to 2350 by 2350 and shifts 48 units right;
			// other layouts keep the values from the scene.
			if (UIManager.isTallLayout) {
				background.sizeDelta = new Vector2 (2350, 2350);
				background.anchoredPosition = new Vector2 (background.anchoredPosition.x + 48, background.anchoredPosition.y);
			}
		}

		public override void Init (IViewInfo viewInfo)
		{
			base.Init (viewInfo);

			// Endless chapters populate later, from OnLoadingCompleted, once their mission has
			// been resolved; other chapters fill in immediately.
			if (!GameManager.Instance.currentChapter.isEndless) {
				PopulateUI ();
			}
		}

		/// <summary>
		/// Resolves the endless mission by matching CurrentEndlessMissionData's type against the
		/// endless chapter's missions, stores it in both GameManager and UserManager, then finds
		/// its progression data by ID before populating the UI.
		/// </summary>
		public void OnLoadingCompleted() {
			ChapterGeneralInfo localEndlessChapterInfo = Manager<UserManager>.Instance.GetEndlessChapter();
			Mission mission = null;

			// The chapter is loaded before its Missions list is read.
			localEndlessChapterInfo.LoadChapter();

			// Find mission according to mission data
			for (int i = 0; i < localEndlessChapterInfo.Chapter.Missions.Count; i++)
			{
				// The first mission with a matching type wins.
				if (localEndlessChapterInfo.Chapter.Missions[i].Mission_Type == GameManager.Instance.CurrentEndlessMissionData.type)
				{
					mission = localEndlessChapterInfo.Chapter.Missions[i];
					break;
				}
			}
			
			GameManager.Instance.CurrentMission = mission;
			Manager<UserManager>.Instance.CurrentMission = mission;

			// Find mission data
			for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
			{
				// Progression data is matched by comparing its string ID with the mission Id as
				// text; this loop has no break, so the last match is the one kept.
				if (GameManager.Instance.CurrentChapter.missions[i].ID == mission.Id.ToString())
				{
					GameManager.Instance.currentMissionData = GameManager.Instance.CurrentChapter.missions[i];
					Manager<UserManager>.Instance.CurrentMissionData = GameManager.Instance.CurrentChapter.missions[i];
				}
			}
		
			PopulateUI();
		}

		private void PopulateUI() {
			// The record toggle appears only when the age gate is passed and ReplayKit reports it
			// is available.
			buttonRecorder.gameObject.SetActive (Manager<UserManager>.Instance.AgeGatePassed && ReplayKitPluginWrapper.IsAvailable());

			// These subscriptions are matched by the removals in OnDestroy.
			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
			buttonRecorder.toggleEvent.AddListener (OnToggleRecord);
			isShown = true;
			HeroSelectionScreen.OnTeamChanged += OnTeamChanged;

			// During the first team selection only Team[0] gets a model.
			Load3DModels(Manager<FtueManager>.Instance.IsFirstTeamSelection);

			Booster.OnBoosterSelected += BoosterSelected;

			// Tutorials are tried in priority order. Endless chapters skip the FTUE step checks,
			// while other chapters test STEP_V2_1 and STEP_V2_2 first. When no tutorial applies,
			// ftueBlocker is hidden so the screen takes input.
			if (GameManager.Instance.currentChapter.isEndless) {
				if (Manager<FtueManager>.Instance.IsFirstTeamSelection) {
					StartCoroutine(ShowTeamSelectionTuto());
				}
				else if (!Manager<FtueManager>.Instance.IsEquipFuryTutoShowed) {
					StartCoroutine(ShowFuryTuto());
				}
				else if (Manager<FtueManager>.Instance.IsAbilityTutoReady()) {
					string title = LocalizationManager.GetText("FTUE", "Customization_Button_title");
					string text = LocalizationManager.GetText("FTUE", "Customization_Button_text");
					StartCoroutine(ShowCustoTuto(title, text));
				}
				else if (Manager<FtueManager>.Instance.IsCostumeTutoReady()) {
					string title = LocalizationManager.GetText("FTUE", "Customization_Button_title");
					string text = LocalizationManager.GetText("FTUE", "Customization_Costume_Desc");
					StartCoroutine(ShowCustoTuto(title, text));
				}
				else {
					ftueBlocker.SetActive(false);
				}
			}
			else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_V2_1) {
				// In STEP_V2_1 a player who has never picked a team is sent to team selection;
				// otherwise the hand points straight at Start.
				if (Manager<FtueManager>.Instance.IsFirstTeamSelection) {
					StartCoroutine(ShowTeamSelectionTuto());
				}
				else {
					StartCoroutine(ShowPlayTuto());
				}
			}
			else if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_V2_2) {
				if (!Manager<FtueManager>.Instance.IsEquipFuryTutoShowed) {
					StartCoroutine(ShowFuryTuto());
				} 
				else {
					StartCoroutine(ShowPlayTuto());
				}
			} 
			else if (Manager<FtueManager>.Instance.IsAbilityTutoReady()) {
				string title = LocalizationManager.GetText("FTUE", "Customization_Button_title");
				string text = LocalizationManager.GetText("FTUE", "Customization_Button_text");
				StartCoroutine(ShowCustoTuto(title, text));
			}
			else if (Manager<FtueManager>.Instance.IsCostumeTutoReady()) {
				string title = LocalizationManager.GetText("FTUE", "Customization_Button_title");
				string text = LocalizationManager.GetText("FTUE", "Customization_Costume_Desc");
				StartCoroutine(ShowCustoTuto(title, text));
			}
			else {
				ftueBlocker.SetActive(false);
			}
			// InitializeText reads CurrentMission, so on the endless path it depends on
			// OnLoadingCompleted having set it.
			InitializeText ();
		}

		public override void OnDestroy ()
		{
			// Removes every listener on the record toggle, not only OnToggleRecord.
			buttonRecorder.toggleEvent.RemoveAllListeners ();
			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
			HeroSelectionScreen.OnTeamChanged -= OnTeamChanged;
			Booster.OnBoosterSelected -= BoosterSelected;
			instance = null;
			isShown = false;
			base.OnDestroy ();
		}

		#endregion

		#region Back handling

		private void OnAndroidBackButtonPressed ()
		{
			// Back runs only when at most one back-button listener is registered, so the press is
			// left alone while others are present.
			if (GameManager.Instance.AndroidBackButtonListeners <= 1) {
				Back ();
			}
		}

		public void Back ()
		{
			if (isInputLocked) {
				return;
			}
			// Nothing on this path clears the lock again, because the screen is being left.
			isInputLocked = true;
			GameManager.Instance.shouldRecord = false;
			Hide3DModels ();
			// Endless runs go through the loading screen to chapter selection in its endless
			// state; story missions return straight to mission selection.
			if (GameManager.Instance.currentChapter.isEndless) {
				ChapterSelectionScreenInfo info = new ChapterSelectionScreenInfo(EChapterSelectionState.Endless);
				LoadingScreen.TransitionTo ("EmptyScene", typeof(ChapterSelectionScreen), ViewLayers.Main, info);
			}
			else {
				UIManager.ShowView<MissionSelectionScreen> (ViewLayers.Main);
			}
		}

		#endregion

		#region Ftue

		/// <summary>
		/// Each tutorial coroutine opens the FtueScreen prompt and polls every frame until its
		/// Instance exists before configuring it.
		/// </summary>
		private IEnumerator ShowTeamSelectionTuto() {
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

			while (FtueScreen.Instance == null) {
				yield return null;
			}

			FtueScreen.Instance.Hitbox.onClick.AddListener(delegate {
				OnTeamSelectionFromTuto();
			});
			FtueScreen.Instance.SetPosition(selectTeamButton.transform.position);
			FtueScreen.Instance.ShowHandAnim();
		}

		private void OnTeamSelectionFromTuto() {
			// Team selection opens only after the prompt has closed. The handler ignores the
			// closing of other views and unsubscribes itself once the FtueScreen closes.
			UIManager.OnClosedView += OnTeamSelectionFromTutoClosed;
			FtueScreen.Instance.Close();
		}

		private void OnTeamSelectionFromTutoClosed(IView screen, IViewInfo viewInfo) {
			if (screen.GetType() == typeof(FtueScreen)) {
				UIManager.OnClosedView -= OnTeamSelectionFromTutoClosed;

				ChooseTeam();
			}
		}

		private IEnumerator ShowFuryTuto() {
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

			while (FtueScreen.Instance == null) {
				yield return null;
			}

			string title = LocalizationManager.GetText("FTUE", "Booster_Fury_Title");
			string desc = LocalizationManager.GetText("FTUE", "Boosters_JusticeLeague");
			FtueScreen.Instance.ShowInfo(title, desc, false);

			// The main buttons and hero panel are hidden so only the fury booster is offered;
			// OnFuryFromTuto shows them again.
			startButton.gameObject.SetActive(false);
			heroPanel1.SetActive(false);
			customizeHeroButton.gameObject.SetActive(false);
			selectTeamButton.gameObject.SetActive(false);
			
			FtueScreen.Instance.Hitbox.onClick.AddListener(delegate {
				OnFuryFromTuto();
			});
			FtueScreen.Instance.SetClickSound(AudioTag.SFX_FURY_ACTIVATION);
			FtueScreen.Instance.SetPosition(furyAnchor.position);
			FtueScreen.Instance.ShowHandAnim();
		}

		/// <summary>
		/// This is the second fury step: it restores the controls, toggles the fury booster and
		/// moves the hand to Start. The next tap marks the fury tutorial as shown and starts the
		/// game.
		/// </summary>
		private void OnFuryFromTuto() {
			FtueScreen.Instance.HideInfo();

			startButton.gameObject.SetActive(true);
			heroPanel1.SetActive(true);
			customizeHeroButton.gameObject.SetActive(true);
			selectTeamButton.gameObject.SetActive(true);

			Manager<FtueManager>.Instance.IsShowBoosterInfoOnSelection(BoostersType.LEAGUE_FURY);
			furyBooster.ToggleFunction();
			
			// The first step's listener is cleared so the next tap does not run OnFuryFromTuto
			// again.
			FtueScreen.Instance.Hitbox.onClick.RemoveAllListeners();
			FtueScreen.Instance.Hitbox.onClick.AddListener(delegate {
				OnFuryEquipedFromTuto();
			});

			FtueScreen.Instance.SetPosition(startButton.transform.position);

			// Sets FtueManager's back-button block; nothing on this screen clears it.
			Manager<FtueManager>.Instance.blockBackButton = true;
		}

		private void OnFuryEquipedFromTuto() {
			Manager<FtueManager>.Instance.IsEquipFuryTutoShowed = true;
			OnPlayFromTuto();
		}

		private IEnumerator ShowCustoTuto(string title, string desc) {
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

			while (FtueScreen.Instance == null) {
				yield return null;
			}

			FtueScreen.Instance.Hitbox.onClick.AddListener(delegate {
				OnCustoFromTuto();
			});
			// The hand points at the customize button; a tap closes the prompt and, once it has
			// closed, opens HeroCustomizationScreen.
			FtueScreen.Instance.SetPosition(customizeHeroButton.transform.position);
			FtueScreen.Instance.ShowHandAnim();
		}

		private void OnCustoFromTuto() {
			UIManager.OnClosedView += OnCustoFromTutoClosed;
			FtueScreen.Instance.Close();
		}

		private void OnCustoFromTutoClosed(IView screen, IViewInfo viewInfo) {
			if (screen.GetType() == typeof(FtueScreen)) {
				UIManager.OnClosedView -= OnCustoFromTutoClosed;

				CustomizeHeroFromTuto();
			}
		}

		/// <summary>
		/// Unlike CustomizeHero, this opens customization without a HeroCustomizationInfo and
		/// without taking the input lock; ftueBlocker is only hidden once that screen closes.
		/// </summary>
		private void CustomizeHeroFromTuto() {
			Hide3DModels();

			UIManager.OnClosedView += OnCustomizeHeroFromTutoClosed;
			UIManager.ShowView<HeroCustomizationScreen>(ViewLayers.Prompt);
		}

		private void OnCustomizeHeroFromTutoClosed (IView screen, IViewInfo viewInfo) {
			if (screen.GetType() == typeof(HeroCustomizationScreen)) {
				UIManager.OnClosedView -= OnCustomizeHeroFromTutoClosed;
				ftueBlocker.SetActive(false);
			}
		}

		private IEnumerator ShowPlayTuto() {
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

			while (FtueScreen.Instance == null) {
				yield return null;
			}

			FtueScreen.Instance.Hitbox.onClick.AddListener(delegate {
				OnPlayFromTuto();
			});
			FtueScreen.Instance.SetPosition(startButton.transform.position);
			FtueScreen.Instance.SetClickSound(AudioTag.SFX_BTN_MISSION_START);
			FtueScreen.Instance.ShowHandAnim();
		}

		/// <summary>
		/// StartGame returns early if input is already locked, though the prompt has been closed by
		/// then.
		/// </summary>
		private void OnPlayFromTuto() {
			FtueScreen.Instance.Close();
			StartGame();
		}

		private IEnumerator ShowBoosterInfo(BoostersType boosterType) {
			UIManager.ShowView<FtueScreen>(ViewLayers.Prompt);

			while (FtueScreen.Instance == null) {
				yield return null;
			}

			string title = string.Empty;
			string desc = string.Empty;
			// Each booster type gets its own title and description; any other type shows empty
			// strings.
			switch (boosterType) {
			case BoostersType.LEAGUE_FURY:
				title = LocalizationManager.GetText("FTUE", "Booster_Fury_Title");
				desc = LocalizationManager.GetText("FTUE", "Boosters_JusticeLeague");
				break;
			case BoostersType.DOUBLE_JUMP:
				title = LocalizationManager.GetText("FTUE", "Booster_DJump_Title");
				desc = LocalizationManager.GetText("FTUE", "Boosters_DoubleJump");
				break;
			case BoostersType.SHIELD:
				title = LocalizationManager.GetText("FTUE", "Booster_Shield_Title");
				desc = LocalizationManager.GetText("FTUE", "Boosters_Shield");
				break;
			default:
				break;
			}

			// DismissBoosterInfo runs on OnInfoShowed, unsubscribes itself, closes the prompt and
			// shows the hidden controls again.
			FtueScreen.Instance.OnInfoShowed += DismissBoosterInfo;
			FtueScreen.Instance.ShowInfo(title, desc, true);

			startButton.gameObject.SetActive(false);
			heroPanel1.SetActive(false);
			customizeHeroButton.gameObject.SetActive(false);
			selectTeamButton.gameObject.SetActive(false);
		}

		void DismissBoosterInfo() {
			FtueScreen.Instance.OnInfoShowed -= DismissBoosterInfo;
			FtueScreen.Instance.HideInfo();
			FtueScreen.Instance.Close();

			startButton.gameObject.SetActive(true);
			heroPanel1.SetActive(true);
			customizeHeroButton.gameObject.SetActive(true);
			selectTeamButton.gameObject.SetActive(true);
		}

		#endregion

		#region Boosters

		private void BoosterSelected(bool isSelected, BoostersType boosterType, AudioTag audio) 
		{
			// Selecting a booster sends an analytics event, adds it to GameManager, plays its own
			// sound and may open its info prompt; deselecting removes it and plays the secondary
			// button sound.
			if (isSelected) {
				SendSwrveEventBooster(boosterType.ToString().ToLower());
				GameManager.Instance.AddBooster(boosterType);
				AudioManager.Play(audio);

				if (Manager<FtueManager>.Instance.IsShowBoosterInfoOnSelection(boosterType)) {
					StartCoroutine(ShowBoosterInfo(boosterType));
				}
			}
			else 
			{
				GameManager.Instance.RemoveBooster(boosterType);
				AudioManager.Play(AudioTag.SFX_BTN_SECONDARY);
			}
		}

		private void SendSwrveEventBooster(string boosterName)
		{
			// Booster
			Swrve.Instance.SendEvent("mission.booster." + boosterName + "_enabled");
		}
		#endregion

		#region Team selection

		public void ChooseTeam ()
		{
			if (isInputLocked) {
				return;
			}
			isInputLocked = true;
			// Input stays locked until OnTeamChoosen sees HeroSelectionScreen close; closes of
			// other views are ignored.
			UIManager.OnClosedView += OnTeamChoosen;
			Hide3DModels ();
			UIManager.ShowView<HeroSelectionScreen> (ViewLayers.Prompt);
		}

		private void OnTeamChoosen (IView screen, IViewInfo viewInfo)
		{
			if (screen.GetType () == typeof(HeroSelectionScreen)) {
				UIManager.OnClosedView -= OnTeamChoosen;
				isInputLocked = false;
            }
		}

		public void CustomizeHero ()
		{
			if (isInputLocked) {
				return;
			}
			isInputLocked = true;
			UIManager.OnClosedView += OnGearChoosen;
			Hide3DModels ();
			// The team is copied into a new list for the customization screen.
			System.Collections.Generic.List<Hero> heroes = new System.Collections.Generic.List<Hero>();
			for (int i = 0; i < GameManager.Instance.Team.Length; i++) {
				heroes.Add(GameManager.Instance.Team[i]);
			}	
			HeroCustomizationInfo info = new HeroCustomizationInfo(heroes);
			UIManager.ShowView<HeroCustomizationScreen> (ViewLayers.Prompt, info);
		}

		private void OnGearChoosen (IView screen, IViewInfo viewInfo)
		{
			if (screen.GetType () == typeof(HeroCustomizationScreen)) {
				UIManager.OnClosedView -= OnGearChoosen;
				isInputLocked = false;
			}
		}

		#endregion

		#region Hero handling

		public void Hide3DModels ()
		{
			heroPanel1.SetActive (false);
		}

		private void InitializeText ()
		{
			chapterText.text = GameManager.Instance.CurrentChapter.Chapter.ChapterName;
			missionText.text = GameManager.Instance.CurrentMission.Name;
		}

		public bool IsShown ()
		{
			return isShown;
		}

		/// <summary>
		/// Instantiates each hero's current costume prefab under the container with the same index
		/// and resets its local position and scale. Idle_Standing then starts at a random
		/// normalized time between 0 and 1, so the models do not begin on the same frame of the
		/// loop.
		/// </summary>
		private void Load3DModels (bool singleHero = false)
		{
			int nHeroes = singleHero ? 1 : GameManager.Instance.Team.Length;
			for (int i = 0; i < nHeroes; i++) {
				GameObject newHero = Instantiate (GameManager.Instance.Team [i].CurrentCostume.GetVisualPrefab().Object) as GameObject;
				newHero.transform.SetParent (heroContainers [i].transform);
				newHero.transform.ResetLocalPosition();
				newHero.transform.ResetLocalScale();
				float idleStart = UnityEngine.Random.Range (0f, 1f);
				newHero.GetComponentInChildren <Animator>().Play ("Idle_Standing", -1, idleStart);
			}
		}

		private void OnTeamChanged ()
		{
			// Finishing the first team selection clears the flag and moves the tutorial on to the
			// Start prompt.
			if (Manager<FtueManager>.Instance.IsFirstTeamSelection) {
				Manager<FtueManager>.Instance.IsFirstTeamSelection = false;
				StartCoroutine(ShowPlayTuto());
			}
			Reload3DModels ();
		}

		public void Reload3DModels ()
		{
			// Destroy current models
			for (int i = 0; i < heroContainers.Count; i++) {
				// Only the first child of each container is destroyed; Unity defers Destroy to the
				// end of the frame, so the new models sit beside the old ones until then.
				if (heroContainers [i].transform.childCount > 0) {
					 Destroy (heroContainers [i].transform.GetChild (0).gameObject);
				}
			}
			// And load others
			Load3DModels ();
		}

		public void Show3DModels ()
		{
			heroPanel1.SetActive (true);
			// Containers without an Animator in their children are skipped.
			for (int i = 0; i < heroContainers.Count; i++) {
				float idleStart = UnityEngine.Random.Range (0f, 1f);
				Animator anim = heroContainers[i].GetComponentInChildren<Animator> ();
				if (anim != null) {
					anim.Play ("Idle_Standing", -1, idleStart);
				}
			}
		}

		#endregion

		#region Level status handling

		public void StartGame ()
		{
			// The lock is never released here; analytics and FtueManager.MissionStarted run before
			// GameManager.LoadGame takes over.
			if (isInputLocked) {
				return;
			}
			isInputLocked = true;
			Hide3DModels ();
			SendSwrveEventMissionStart();
			Manager<FtueManager>.Instance.MissionStarted ();
			GameManager.Instance.LoadGame();
		}

		private void SendSwrveEventMissionStart()
		{
			// Looks up the mission's progression data (first ID match) to report its attempt
			// count; with no match, a default MissionProgressionData is used.
			Mission mission = GameManager.Instance.CurrentMission;

			// Find mission data
			MissionProgressionData missionData = new MissionProgressionData();
			for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
			{
				if (GameManager.Instance.CurrentChapter.missions[i].ID == mission.Id.ToString())
				{
					missionData = GameManager.Instance.CurrentChapter.missions[i];
					break;
				}
			}

			// Mission start
			var parameters = new System.Collections.Generic.Dictionary<string, string>();

			// Team composition
			string heroName = GameManager.Instance.Team[0] ? GameManager.Instance.Team[0].heroName : string.Empty;
			// Reads Team[0] to Team[2] directly, so the team needs at least three slots; a slot
			// that tests false is sent as an empty name.
			parameters["team_member_1"] = heroName;
			heroName = GameManager.Instance.Team[1] ? GameManager.Instance.Team[1].heroName : string.Empty;
			parameters["team_member_2"] = heroName;
			heroName = GameManager.Instance.Team[2] ? GameManager.Instance.Team[2].heroName : string.Empty;
			parameters["team_member_3"] = heroName;

			// Mission
			parameters["mission_id"] = mission.Id.ToString();
			parameters["mission_name"] = mission.Name;
			parameters["fail_count"] = missionData.Attemps.ToString();

			// Sending event
			string villainId = mission.Chapter.VillainType.ToString().ToLower();
			// The event name embeds the lower-cased villain type, as in mission.<villain>.start.
			Swrve.Instance.SendEvent("mission." + villainId + ".start", parameters);

			SwrveMissionEventUtil.SendSwrveEventStart(mission.isEndless, mission.Mission_Type);
		}

		private int TeamHasHero(Hero hero)
		{
			for (int i = 0; i < GameManager.Instance.Team.Length; i++) {
				if (GameManager.Instance.Team[i] == hero) {
					return i;
				}
			}
			return -1;
		}

		#endregion

		public void OnToggleRecord(bool _isOn){
			Debug.Log ("ON TOGGLE : " + _isOn);
			// Back also sets shouldRecord to false.
			GameManager.Instance.shouldRecord = _isOn;
			Debug.Log ("ON TOGGLE : " + GameManager.Instance.shouldRecord);
		}

	}
}
