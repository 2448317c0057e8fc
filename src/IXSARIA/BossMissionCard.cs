/*
 * Fills a mission card's title, description and chapter icon from a mission, and hides the play
 * button when the mission is locked. A click sends two Swrve events, records the mission as
 * current in both GameManager and UserManager, then loads the team selection screen. Init must run
 * first because it stores the mission and attaches the click listener.
 */
using System;
using System.Collections.Generic;
using Framework;
using Framework.Localization;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace IXSARIA
{
	public class BossMissionCard : MonoBehaviour, IMissionCard 
	{
		public UButton playButton;
		public TextMeshProUGUI title;
		public TextMeshProUGUI description;
		public RawImage villainIcon;

		public Mission mission;

		public void Init(MissionProgressionData missionData, Mission mission, int? missionId = null)
		{
			this.mission = mission;

			if(missionId == null){
				title.text = mission.Name;
			}else{
				title.text = LocalizationManager.GetText("_Common", "MissionNumber");
				// missionId is zero-based, so a missionId of 2 replaces the "[mission]"
				// placeholder with "3".
				title.text = title.text.Replace("[mission]",(missionId + 1).ToString());
			}

			description.text = mission.Description;

			villainIcon.texture = (Texture)Manager<UserManager>.Instance.CurrentChapter.ChapterIcon.Object;

			if (missionData.IsLocked && !MissionSelectionScreen.forceUnlockMissions) {
				playButton.gameObject.SetActive(false);
			}

			if(playButton != null){
				playButton.onClick.AddListener(() => OnPlayClicked());
			}

		}

		public void OnPlayClicked()
		{
            SendSwrveEventMission();

			GameManager.Instance.CurrentMission = mission;
			Manager<UserManager>.Instance.CurrentMission = mission;
			// Chapter entries are matched by comparing their string ID with the mission's Id text;
			// the loop keeps going after a match, so the last matching entry is the one stored.
			for(int i =0; i < GameManager.Instance.CurrentChapter.missions.Length; i++) 
			{
				if (GameManager.Instance.CurrentChapter.missions[i].ID == mission.Id.ToString())
				{
					GameManager.Instance.currentMissionData = GameManager.Instance.CurrentChapter.missions[i];
					Manager<UserManager>.Instance.CurrentMissionData = GameManager.Instance.CurrentChapter.missions[i];
				}
				
			}
			LoadingScreen.TransitionTo(typeof(TeamSelectionScreen), ViewLayers.Main);
		}

        private void SendSwrveEventMission()
        {
            Dictionary<string, string> missionEvent = new Dictionary<string, string>();
            missionEvent["mission_number"] = mission.Id.ToString();
            Swrve.Instance.SendEvent("mission.mission", missionEvent);

            string castName = mission.Chapter.VillainType.ToString().ToLower();
            Swrve.Instance.SendEvent("mission." + castName, null);
        }

		public UButton GetPlayButton()
		{
			return playButton;
		}
	}
}
