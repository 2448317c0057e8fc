/*
 * Shows one medal slot in one of three states and keeps a static list, shared by all slots, of
 * which of the four medals have been earned. GetActiveMedal loads that list from the active
 * preference profile the first time, or fills it with four false values. SetAllMedal shows earned
 * medals as On and the rest as Inactive. It then marks the given tier's medal as Selected and
 * earned, saving the change; Tier_A maps to the last slot and Tier_D to the first.
 */
using Framework.Audio;
using Framework.Core;
using GridBasedRunner;
using Framework.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    public class MedalItem : MonoBehaviour
    {
        public GameObject inactiveState;
        public GameObject onState;
        public GameObject selectedState;
        private static String LIST_ACTIVE_MEDAL = "listSaveActiveMedal";
        private static int numMedal = 4;

        private static List<bool> listSaveActiveMedal = new List<bool>();

        /// <summary>
        /// Turns on the object that matches the state and turns the other two off.
        /// </summary>
        public void SetActive(EMedalState state)
        {
            inactiveState.SetActive(state == EMedalState.Inactive);
            onState.SetActive(state == EMedalState.On);
            selectedState.SetActive(state == EMedalState.Selected);
        }
        
        public static void SetActiveMedal (int indexActive)
        {
            // Writes and saves only when the medal is not yet recorded. The list must already be
            // filled by GetActiveMedal.
            if(!listSaveActiveMedal[indexActive])
            {
                listSaveActiveMedal[indexActive] = true;
                Framework.Core.Preference.ActiveProfile.SetValue(LIST_ACTIVE_MEDAL, listSaveActiveMedal);
                Framework.Core.Preference.Save();
            }
        }
        public static void GetActiveMedal()
        {
            // Loads only while the list is empty, so later calls keep the copy already in memory.
            if (listSaveActiveMedal.Count == 0)
            {
                if (Framework.Core.Preference.ActiveProfile.HasKey(LIST_ACTIVE_MEDAL))
                {
                    listSaveActiveMedal = Framework.Core.Preference.ActiveProfile.GetValue<List<bool>>(LIST_ACTIVE_MEDAL);
                }
                else
                {
                    for (int i = 0; i < numMedal; i++)
                    {
                        listSaveActiveMedal.Add(false);
                    }
                }
            }
        }
        public static void SetAllMedal (List<MedalItem> listMedalItem, ELeaderboardTier medal)
        {
            GetActiveMedal();
            if (listMedalItem == null || listMedalItem.Count == 0)
            {
                Debug.LogError("SetAllMedal() the list of medal is empty.");
                return;
            }
            
            // Walks four slots, so listMedalItem needs at least four items. The tier switch below
            // then overrides one slot.
            for (int i = 0; i < numMedal; ++i)
            {
                if ( !listSaveActiveMedal[i] )
                {
                    listMedalItem[i].SetActive(EMedalState.Inactive);
                }
                else
                {
                    listMedalItem[i].SetActive(EMedalState.On);
                }
            }

            switch (medal)
            {
                case ELeaderboardTier.Tier_A:
                    {
                        listMedalItem[3].SetActive(EMedalState.Selected);
                        SetActiveMedal(3);
                        break;
                    }

                case ELeaderboardTier.Tier_B:
                    {
                        listMedalItem[2].SetActive(EMedalState.Selected);
                        SetActiveMedal(2);
                        break;
                    }

                case ELeaderboardTier.Tier_C:
                    {
                        listMedalItem[1].SetActive(EMedalState.Selected);
                        SetActiveMedal(1);
                        break;
                    }

                case ELeaderboardTier.Tier_D:
                    {
                        listMedalItem[0].SetActive(EMedalState.Selected);
                        SetActiveMedal(0);
                        break;
                    }

                case ELeaderboardTier.None:
                    {
                        break;
                    }
            }
        }
    }
    
}
