/*
 * UI panel for picking an endless mission. It steps through the user's endless mission list with
 * wraparound, shows each entry's texts, highscore, medal tier and icons, and starts the run with
 * the shown mission. Each time an entry is displayed a new random villain is drawn. That villain
 * supplies the icons and is written into the endless chapter when the run starts, so the panel
 * shows and starts with the same selectedVillain.
 */
using Framework;
using Framework.Core;
using Framework.UI;
using GridBasedRunner;
using UnityEngine;
using UnityEngine.UI;
namespace IXSARIA
{
    using TMPro;
    using System;
    using System.Collections.Generic;


    public class EndlessPanel : MonoBehaviour
    {
        [SerializeField] RawImage objectiveIcon1;
        [SerializeField] RawImage objectiveIcon2;

        [SerializeField] TextMeshProUGUI titleText;
        [SerializeField] TextMeshProUGUI descText;
        [SerializeField] TextMeshProUGUI objText;
        [SerializeField] TextMeshProUGUI highscoreText;

        int currentIndex;
        /// <summary>
        /// Drawn in SetMissionForIndex and read by the icon lookups and OnStartEndless.
        /// </summary>
        EVillain selectedVillain;

        [SerializeField]
        List<MedalItem> listMedalItem;

        public void Init()
        {
            currentIndex = 0;
            SetMissionForIndex(currentIndex);
        }

        private void SetMissionForIndex(int index)
        {
            // Integer Random.Range excludes its max, so the villain value is 1 to 6 inclusive.
            selectedVillain = (EVillain)UnityEngine.Random.Range(1, 7);

            EndlessMissionData endlessData = Manager<UserManager>.Instance.endlessData.missionData[index];

            titleText.text = endlessData.title.ToString();
            descText.text = endlessData.desc.ToString();
            objText.text = endlessData.obj.ToString();
            int highscore = Manager<LeaderboardManager>.Instance.GetHighscore(endlessData.type);
            highscoreText.text = highscore.ToString();
            // The tier is looked up for LeaderboardScreen.type, using the highscore of this
            // mission's type.
            ELeaderboardTier tier = Manager<LeaderboardManager>.Instance.GetTier(LeaderboardScreen.type, highscore);
            MedalItem.SetAllMedal(listMedalItem, tier);

            objectiveIcon2.texture = GetMissionIcon(endlessData.type);

            // Collect and None missions show only the mission icon; other types also show a
            // silhouette.
            if(endlessData.type == Mission.MissionType.Collect || endlessData.type == Mission.MissionType.None)
            {
                objectiveIcon1.gameObject.SetActive(false);
            }
            else
            {
                objectiveIcon1.gameObject.SetActive(true);
                objectiveIcon1.texture = GetSilhouetteIcon(endlessData.type);
            }
        }

        public TextureReference GetMissionIcon(Mission.MissionType type)
        {
            var vilData = Manager<VillainManager>.Instance.GetVillainDataFromType(selectedVillain);
            MissionData outData;
            // Returns null when the villain's data has no entry for this mission type.
            if (vilData.MissionsData.TryGetValue(type, out outData))
            {
                return outData.MissionIcon;
            }

            return null;
        }

        public TextureReference GetSilhouetteIcon(Mission.MissionType type)
        {
            var vilData = Manager<VillainManager>.Instance.GetVillainDataFromType(selectedVillain);
            MissionData outData;
            if (vilData.MissionsData.TryGetValue(type, out outData))
            {
                return outData.SilhouetteIcon;
            }

            return null;
        }

        public void OnNextEndlessMission()
        {
            currentIndex++;
            // Wraps forward: with three missions, index 2 steps to 0.
            currentIndex = currentIndex >= Manager<UserManager>.Instance.endlessData.missionData.Count ? 0 : currentIndex;
            SetMissionForIndex(currentIndex);
        }

        public void OnPreviousEndlessMission()
        {
            currentIndex--;
            // Wraps backward: with three missions, index 0 steps to 2.
            currentIndex = currentIndex < 0 ? Manager<UserManager>.Instance.endlessData.missionData.Count - 1 : currentIndex;
            SetMissionForIndex(currentIndex);
        }

        public void OnStartEndless()
        {
            ChapterGeneralInfo chapter = Manager<UserManager>.Instance.GetEndlessChapter();
            chapter.vilainType = selectedVillain;
            GameManager.Instance.CurrentChapter = chapter;
            // Both managers get the same chapter instance, so they agree on the current chapter.
            Manager<UserManager>.Instance.CurrentChapter = chapter;
            EndlessMissionData mission = Manager<UserManager>.Instance.endlessData.missionData[currentIndex];

            GameManager.Instance.CurrentEndlessMissionData = mission;

            //Shouldn't be done here but hey it's unplanned
            if(Manager<FtueManager>.Instance.IsFirstSession)
            {
                // On the first session, sends an analytics event whose name ends with the
                // lowercased mission type.
                Swrve.Instance.SendEvent("ftue_1_8_A.endless_type_selection." + mission.type.ToString().ToLower());
            }


            // The main screen and background close before the loading transition to team
            // selection.
            UIManager.CloseAllViewOfType<MainScreen>();
            UIManager.CloseAllViewOfType<MainBackground>();
            LoadingScreen.TransitionTo(typeof(TeamSelectionScreen), ViewLayers.Main, null, false);
        }

        
    }
}
