/*
 * Settings view with music and sound-effect mute toggles, a language flag, a build label,
 * switchable sub-panels and prompts that open external links. Start reads the current mute states
 * and loads the flag for the active language; the flag reloads whenever localization loads again.
 * Leaving goes back, through LoadingScreen, to the view type given in SettingsViewInfo. This
 * happens either through Back or through the Android back button once the intro has played.
 */
using UnityEngine;
using System.Collections;
using Framework.UI;
using Framework;
using Framework.Audio;
using Framework.Localization;
using UnityEngine.UI;
using Framework.Core;
using System;

namespace IXSARIA
{
	/// <summary>
	/// Pairs a sub-panel with the button that shows it; ShowPanel matches on the button.
	/// </summary>
	[Serializable]
	public class SettingPanel
	{
		public GameObject panel;
		public UButton btnPanel;
	}

    /// <summary>
    /// Each constructor leaves the other field at its default: built from a type, hideJusticePacks
    /// is false; built from a flag, viewType is null.
    /// </summary>
    public class SettingsViewInfo : IViewInfo
    {
        public Type viewType;
        public bool hideJusticePacks;

        public SettingsViewInfo(Type vType)
        {
            viewType = vType;
        }

        public SettingsViewInfo(bool hide)
        {
            hideJusticePacks = hide;
        }
    }

	public class SettingScreen : View
	{
		/// <summary>
		/// Prefix for flag textures under Resources; the upper-cased language is appended, so
		/// "es_MX" loads ICO_LANGUAGE_ES_MX.
		/// </summary>
		const string FLAGS_PATH = "Localization/Flags/ICO_LANGUAGE_";

		[SerializeField] SettingPanel[] settingPanels;
		[SerializeField] UToggleButton btnMusic;
		[SerializeField] UToggleButton btnSFX;
		[SerializeField] UButton btnLanguage;
		[SerializeField] UButton btnRateApp;
		[SerializeField] TMPro.TextMeshProUGUI txtBuildRevision;
		public RectTransform backButton;
		public RectTransform title;

		bool isMusicMuted;
		bool isSFXMuted;
		RawImage flag;
		System.Type viewType;

		static SettingScreen instance;
		public static SettingScreen Instance{get{return instance;}}

		/// <summary>
		/// When set, the Android back button is ignored, while Back still works.
		/// </summary>
		public bool lockBackButton = false;

        public void Awake()
        {
            instance = this;
        }

		public override void Start()
		{
			base.Start ();

			if(UIManager.isTallLayout)
			{
				backButton.anchoredPosition = new Vector2(backButton.anchoredPosition.x, -100);
				title.anchoredPosition = new Vector2(title.anchoredPosition.x, -100);
			}

			LocalizationManager.OnLocalizationLoaded += LanguageChanged;
			flag = btnLanguage.GetComponentInChildren<RawImage>();
			flag.texture = Resources.Load(FLAGS_PATH + LocalizationManager.Language.ToUpper()) as Texture;

			btnMusic.onClick.AddListener(() => OnMusicChange());
			btnSFX.onClick.AddListener(()=>OnSFXChange());

			// The toggle shows sound on, the inverse of muted. The local flags read here are what
			// the change handlers flip.
			isMusicMuted = AudioManager.GetCategory(AudioCategory.MUSIC).IsMuted();
			btnMusic.overrideDefaultState = !isMusicMuted;

			isSFXMuted = AudioManager.GetCategory(AudioCategory.SFX).IsMuted();
			btnSFX.overrideDefaultState = !isSFXMuted;
			
			SetBuildRevision();
		}
		
		private void SetBuildRevision()
		{
			TextAsset autoRevText = Resources.Load("buildRevision") as TextAsset;
			
			// Without a buildRevision text asset, the label keeps its existing text.
			if (autoRevText == null) return;
			
			txtBuildRevision.text = "Version: " + autoRevText.text;
		}
		
		public override IEnumerator Intro()
		{
			yield return base.Intro();
			// The back button is hooked only after the intro finishes, so presses during the intro
			// do nothing here.
			GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;
		}
		
		public override void Init(IViewInfo vInfo)
		{
			viewType = (vInfo as SettingsViewInfo).viewType;
		}
		
		public override void OnDestroy()
		{
			LocalizationManager.OnLocalizationLoaded -= LanguageChanged;
			GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
			
			base.OnDestroy();
		}
		
		void OnAndroidBackButtonPressed()
		{
			if(!lockBackButton)
			{
				// Acts only when at most one back-button listener exists. It unhooks itself before
				// starting the transition, so a second press cannot start another.
				if(GameManager.Instance.AndroidBackButtonListeners <= 1)
				{
					GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
					LoadingScreen.TransitionTo(viewType, ViewLayers.Main, null, false);
				}
			}
		}
		
		public void Back()
		{
			LoadingScreen.TransitionTo(viewType, ViewLayers.Main, null, false);
		}
		
		public void LockBackButton()
		{
			lockBackButton = true;
		}
		
		public void CustomerService()
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				// The handler is added before the alert is shown and runs on the user's answer,
				// opening the link only on confirm. Offline, only the network alert appears.
				GenericAlertScreen.onSelection += delegate(object sender, bool hasConfirmed) {
					if (hasConfirmed)
					{
						ExternalUtil.Instance.OpenUrl(Manager<LinkManager>.Instance.customerServiceLink);
					}
				};
				
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
			}
			else
			{
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
			}
		}
		
		void LanguageChanged()
		{
			flag.texture = Resources.Load(FLAGS_PATH + LocalizationManager.Language.ToUpper()) as Texture;
		}
		
		public void OnMusicChange()
		{
			// The local flag is flipped and applied to the MUSIC category, then an analytics event
			// names the new state.
			isMusicMuted = !isMusicMuted;
			AudioManager.GetCategory(AudioCategory.MUSIC).SetMute(isMusicMuted);

			if(isMusicMuted) 
				Swrve.Instance.SendEvent("audio.music.off", null);
			else 
				Swrve.Instance.SendEvent("audio.music.on", null);
		}

		public void OnSFXChange()
		{
			isSFXMuted = !isSFXMuted;
			AudioManager.GetCategory(AudioCategory.SFX).SetMute(isSFXMuted);

			if(isSFXMuted) 
				Swrve.Instance.SendEvent("audio.sound.off", null);
			else 
				Swrve.Instance.SendEvent("audio.sound.on", null);
		}

		public void ShowPanel(UButton button)
		{
			for(int i = 0; i < settingPanels.Length; i++)
			{
				// Only the panel whose button was pressed is shown, and all others are hidden; an
				// unmatched button hides every panel.
				if(settingPanels[i].btnPanel == button)
				{
					settingPanels[i].panel.SetActive(true);
				}
				else
				{
					settingPanels[i].panel.SetActive(false);
				}
			}
		}
		
		public void PrivacyPolicy()
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				GenericAlertScreen.onSelection += delegate(object sender, bool hasConfirmed) {
					if (hasConfirmed)
					{
						ExternalUtil.Instance.OpenUrl(Manager<LinkManager>.Instance.privacyPolicyLink);
					}
				};
				
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
			}
			else
			{
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
			}
		}
		
		public void RateThisApp()
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				// The store link opens only if the rate prompt is confirmed. Pop replaces any open
				// rate prompt without dropping this handler.
				RateAppScreen.onSelection += delegate(object sender, bool hasConfirmed) {
					if (hasConfirmed)
					{
                        ExternalUtil.Instance.OpenUrl(Manager<LinkManager>.Instance.storeLink);
					}
				};
				
				RateAppScreen.Pop();
			}
			else
			{
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
			}
		}
		
		public void RestorePurchase()
		{
		}
		
		public void TermsOfUse()
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				GenericAlertScreen.onSelection += delegate(object sender, bool hasConfirmed) {
					if (hasConfirmed)
					{
						ExternalUtil.Instance.OpenUrl(Manager<LinkManager>.Instance.termsOfUseLink);
					}
				};
				
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
			}
			else
			{
				GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.NETWORK_UNAVAILABLE);
			}
		}
	}
}
