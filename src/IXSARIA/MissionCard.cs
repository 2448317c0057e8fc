/*
 * Fills one mission card from a saved progression record and a mission definition. It shows
 * exactly one of the locked marker, the completed marker or the play button, picks a single or
 * double icon layout by mission type, and fills the objective counter from localized templates. A
 * play click sends analytics events through Swrve, stores the mission and its progression record
 * as current in GameManager and UserManager, and then transitions to team selection. StartGame
 * sends the start event and loads the game. It reads the progression record saved by Init, so Init
 * must run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GridBasedRunner;
using UnityEngine.UI;
using Framework.Localization;
using Framework.UI;
using Framework;
using Framework.Core;
using TMPro;

namespace IXSARIA
{
	public class MissionCard : MonoBehaviour, IMissionCard
	{
		public GameObject doubleContainer;
		public GameObject lockedButton;
		public GameObject missionCompleteButton;
		public GameObject objectiveFX;
		public GameObject singleContainer;
		public Sprite lockedColor;
		public Sprite unlockedColor;
		public Image background;
		public Mission mission;

        [SerializeField] private Framework.Localization.TextID collectCountID;
		[SerializeField] private string collectCountHexColor = "#6BEBFEFF";
		[SerializeField] private string collectCountXSize = "60%";

        [SerializeField] private Framework.Localization.TextID reachDistanceID;

		public TextMeshProUGUI description;
        [SerializeField]
		public TextMeshProUGUI objectiveCounterText;
		public TextMeshProUGUI title;
		public RawImage doubleContainerIconOne;
		public RawImage doubleContainerIconTwo;
		public UButton playButton;
		private MissionProgressionData missionData;

		public void Init(MissionProgressionData missionData, Mission mission, int? missionId = null)
		{
			this.mission = mission;
			this.missionData = missionData;
            // The same IsLocked flag also chooses which button is enabled just below.
            background.sprite = this.missionData.IsLocked ? lockedColor : unlockedColor;

			if (this.missionData.IsLocked)
			{
				lockedButton.SetActive(true);
			}
			else if (this.missionData.IsCompleted)
			{
				missionCompleteButton.SetActive(true);
			}
			else
			{
				playButton.gameObject.SetActive(true);

				if (playButton != null)
				{
					// The listener is added on each Init call, so calling Init more than once on
					// the same card stacks handlers.
					playButton.onClick.AddListener(() =>
					{
						OnPlayClicked();
					});
				}
			}

            // Without a mission index the definition's name is used. With an index, the localized
            // "MissionNumber" text is used and "[mission]" is replaced by the 1-based number:
            // missionId 0 gives "1".
            if (missionId == null)
            {
                title.text = mission.Name;
            }
            else
            {
                title.text = LocalizationManager.GetText("_Common", "MissionNumber").Replace("[mission]", (missionId + 1).ToString());
            }
            
			description.text = mission.Description;

			// Collect and NONE missions show the single icon. Every other type shows both the
			// mission icon and the silhouette icon.
			if (mission.Mission_Type == Mission.MissionType.Collect || mission.Mission_Type == Mission.MissionType.NONE) {
				singleContainer.SetActive (true);
				doubleContainer.SetActive (false);
				singleContainer.GetComponentInChildren<RawImage> ().texture = ((UWeakReference<Texture2D>)mission.MissionIcon).Object;
			} else {
				singleContainer.SetActive(false);
				doubleContainer.SetActive (true);
				doubleContainerIconOne.texture = ((UWeakReference<Texture2D>)mission.MissionIcon).Object;
				doubleContainerIconTwo.texture = ((UWeakReference<Texture2D>)mission.SilhouetteIcon).Object;
				if (objectiveFX != null)
				{
					// The objective effect is hidden only for Reach missions.
					objectiveFX.SetActive(mission.Mission_Type != Mission.MissionType.Reach);
				}
			}
			
			
			if (objectiveCounterText != null)
			{
				// NONE missions show a distance from the reach template. Every other type shows an
				// amount to collect.
				if (mission.Mission_Type == Mission.MissionType.NONE) {
					string text = (string)reachDistanceID;
					objectiveCounterText.text = text.Replace ("[Distance]", mission.GetDistanceToTravelFromModuleCount ().ToString());
				} else {
					string text = (string)collectCountID;
					// The collect template's [Size], [Color] and [Count] tokens are filled from
					// the serialized size and color strings and the mission's amount. With
					// AmounToCollect 5, "[Count]" becomes "5".
					text = text.Replace ("[Size]", collectCountXSize).Replace ("[Color]", collectCountHexColor).Replace ("[Count]", mission.AmounToCollect.ToString ());
					objectiveCounterText.text = text;
				}
			}
		}

		public void OnPlayClicked()
		{
			SendSwrveEventMission ();
			GameManager.Instance.CurrentMission = this.mission;
			Manager<UserManager>.Instance.CurrentMission = this.mission;

			// The progression record is found by comparing its ID string with the mission Id as
			// text. The loop has no break, so the last match wins. If nothing matches, the
			// previous current record stays in place.
			for (int i = 0; i < GameManager.Instance.CurrentChapter.missions.Length; i++)
            {
				if (GameManager.Instance.CurrentChapter.missions[i].ID == this.mission.Id.ToString())
                {
					GameManager.Instance.currentMissionData = GameManager.Instance.CurrentChapter.missions[i];
					Manager<UserManager>.Instance.CurrentMissionData = GameManager.Instance.CurrentChapter.missions[i];
                }
            }
			LoadingScreen.TransitionTo(typeof(TeamSelectionScreen), ViewLayers.Main, null, false);
		}

		private void SendSwrveEventMission()
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict ["mission_number"] = this.mission.Id.ToString();
			Swrve.Instance.SendEvent ("mission.mission", dict);

			// The event name is built from the chapter's villain type in lower case, as
			// "mission.<villain>".
			var mockName = this.mission.Chapter.VillainType.ToString ().ToLower();
			Swrve.Instance.SendEvent ("mission."+mockName, null);

			// This extra tutorial event is sent only during the player's first session.
			if(Manager<FtueManager>.Instance.IsFirstSession) Swrve.Instance.SendEvent ("ftue_1_8_A.story_mission_selection", null);
		}

		public void StartGame()
		{
			SendSwrveEventMissionStart();
			GameManager.Instance.LoadGame();
		}

		private void SendSwrveEventMissionStart()
		{
			Mission currentMission = GameManager.Instance.CurrentMission;
			var dict = new Dictionary<string, string>();

			// Reads team slots 0 to 2, so Team needs at least three entries. An empty or destroyed
			// slot converts to false and sends an empty name.
			string nameHero = GameManager.Instance.Team[0] ? GameManager.Instance.Team[0].heroName : String.Empty;
			dict["team_member_1"] = nameHero;
			nameHero = GameManager.Instance.Team[1] ? GameManager.Instance.Team[1].heroName : String.Empty;
			dict["team_member_2"] = nameHero;
			nameHero = GameManager.Instance.Team[2] ? GameManager.Instance.Team[2].heroName : String.Empty;
			dict["team_member_3"] = nameHero;
			dict["mission_id"] = currentMission.Id.ToString();
			dict["mission_name"] = currentMission.Name;
			// The attempt count comes from the progression record passed to Init, not from
			// GameManager's current record.
			dict["fail_count"] = missionData.Attemps.ToString();

			var mockName = currentMission.Chapter.VillainType.ToString ().ToLower();
			Swrve.Instance.SendEvent ("mission."+mockName+ ".start", dict);

			SwrveMissionEventUtil.SendSwrveEventStart (currentMission.isEndless, currentMission.Mission_Type);
		}

		public UButton GetPlayButton()
		{
			return playButton;
		}
	}
}
