/*
 * Builds a list of hero bio buttons, one for each entry in the serialized bio list that matches a
 * filter, and opens a detail view for the tapped bio. Start raises onBiosSelectionScreen, hooks
 * the Android back button, builds the unfiltered list and shows MainScreen and MainBackground if
 * no instance of either exists. Init raises MainBackground.IsLoading and CreateBiosList clears it
 * once the buttons exist. Changing the filter destroys the children of biosContent and rebuilds
 * them. The static Instance is set in the constructor and cleared in OnDestroy.
 */
namespace IXSARIA
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
    using UnityEngine.UI;
	using Framework.Audio;
	using Framework.Core;
	using Framework.Cheat;
	using Framework.UI;
	using Framework.Localization;
	using GridBasedRunner;
	using TMPro;
	using Framework;

	public class BiosScreen : View 
	{
		public static Action onBiosSelectionScreen;
		private static BiosScreen instance;

		// References
		[SerializeField] private GameObject biosContent;
		/// <summary>
		/// Buttons cycle through these templates by the bio's index in the full list.
		/// </summary>
		[SerializeField] private GameObject[] bioButtonTemplates;

		// Data
		[SerializeField] private List<Bio> bios;

        [SerializeField] private GameObject loadWrapper;
		// Vars
		private bool isReady;

		// Getters
		public static BiosScreen Instance
		{
			get
			{
				return instance;
			}
		}

		public BiosScreen ()
		{
			// Setting the static here rather than in Awake makes Instance available as soon as the
			// object is constructed.
			instance = this;
		}

        public void Awake()
        {
            // Clearing first makes OnLoaded the only handler on MainBackground.onLoaded.
            MainBackground.onLoaded.Clear();
            MainBackground.onLoaded += OnLoaded;
        }

        public void OnLoaded()
        {
            loadWrapper.SetActive(true);
            // Unsubscribing itself means loadWrapper is activated only on the first load
            // notification.
            MainBackground.onLoaded -= OnLoaded;
        }

		public override void Start ()
		{
			base.Start ();

			if(onBiosSelectionScreen != null)
			{
				onBiosSelectionScreen();
			}
            GameManager.Instance.AndroidBackButtonPressed += OnAndroidBackButtonPressed;

			CreateBiosList(BioFilter.All);

            if (UIManager.GetInstance<MainScreen>() == null)
            {
                UIManager.ShowView<MainScreen>(ViewLayers.Prompt);
            }
            if (UIManager.GetInstance<MainBackground>() == null)
            {
                UIManager.ShowView<MainBackground>(ViewLayers.Back);
            }


		}

        void OnAndroidBackButtonPressed()
        {
            // The quit prompt appears only when at most one back-button listener is registered;
            // with more registered, the press does nothing here.
            if (GameManager.Instance.AndroidBackButtonListeners <= 1)
            {
                GenericAlertScreen.onSelection += (object sender, bool hasConfirmed) =>
                {
                    if (hasConfirmed)
                    {
                        Application.Quit();
                    }
                };

                // Quitting happens only if the alert reports a confirmed selection.
                GenericAlertScreen.Pop(GenericAlertScreen.CannedMessage.EXTERNAL_LINK);
            }
        }

        public override void OnDestroy()
        {
            GameManager.Instance.AndroidBackButtonPressed -= OnAndroidBackButtonPressed;
            MainBackground.onLoaded -= OnLoaded;
            instance = null;
			
			base.OnDestroy ();
		}

		public override void Init (IViewInfo viewInfo)
		{
			base.Init (viewInfo);

		    // Cleared again at the end of CreateBiosList, after the buttons are built.
		    MainBackground.IsLoading = true;
			if(viewInfo == null)
			{
				return;
			}

		}

		public void OpenBioDetails (Bio bio)
		{
			// The event name is "bios." followed by the lowercased hero name.
			SendSwrveEventBios (bio.GetHeroName ().ToLower ());

			BioDetailsViewInfo viewInfo = new BioDetailsViewInfo (bio);
			UIManager.ShowView<BioDetailsScreen> (ViewLayers.Prompt, viewInfo);
		}

		void SendSwrveEventBios (string heroName)
		{
			Swrve.Instance.SendEvent ("bios." + heroName);
		}

		public void ChangeFilter (int filterValue)
		{
			// Takes the filter as an int and casts it to BioFilter.
			OnFilterChanged ((BioFilter)filterValue);
		}

		private void CreateBiosList (BioFilter filter = BioFilter.All)
		{
			// For each Bio
			for (int count = 0; count < bios.Count; count++)
			{
				// Check if the bio filter matches with the bio
				Bio currentBio = bios[count];
				if (filter == BioFilter.All || currentBio.Filter == filter)
				{
					// Instantiate the BioButton
					GameObject bioButton = (GameObject) GameObject.Instantiate (bioButtonTemplates[count % bioButtonTemplates.Length]);
					// Strips the seven-character "(Clone)" suffix that Unity adds to instantiated
					// copies.
					bioButton.name = bioButton.name.Remove(bioButton.name.IndexOf("(Clone)"), 7);
					bioButton.transform.SetParent (biosContent.transform);
					bioButton.transform.ResetLocalPosition ();
					bioButton.transform.ResetLocalScale ();

					// Set the button values
					bioButton.GetComponentInChildren<RawImage>().texture = currentBio.BioIcon;
					bioButton.GetComponentInChildren<TextMeshProUGUI>().text = currentBio.GetHeroName();
					UButton button = bioButton.GetComponent<UButton>();
					// currentBio is declared inside the loop, so each listener captures its own
					// bio.
					button.onClick.AddListener(() => OpenBioDetails(currentBio));
				}
			}

			MainBackground.IsLoading = false;
		}

		public void OnFilterChanged(BioFilter filter)
		{
			// Destroy old Biologies
			foreach(Transform biologyEntry in biosContent.transform)
			{
				// Unity defers Destroy to the end of the frame, so the old buttons stay under
				// biosContent alongside the new ones until then.
				Destroy(biologyEntry.gameObject);
			}

			// Instantiate new Biologies
			CreateBiosList(filter);
		}

	}
}
