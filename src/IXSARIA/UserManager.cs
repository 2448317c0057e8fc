/*
 * Holds the player's saved progression: XP and level, hero emblems, chapter and mission progress,
 * pending rewards, unlocked abilities, free tryouts and the league fury charge. Start copies the
 * authored chapters and reads each value back from the active Preference profile. It then pushes
 * the saved chapter and mission state onto those copies and initialises the FTUE, challenge and
 * tryout systems. During play, methods such as GetXp, AddEmblem and AddPendingReward update a
 * field and write it back under its key string; some call Preference.Save at once, others leave
 * the flush to a later call such as SaveProfile. Chapters unlock from mission points earned at
 * each mission end, within a window above the lowest open chapter.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Framework;
using IXSARIA.Procedural;
using GridBasedRunner;
using UnityEngine;
using Framework.Core;

#endregion

namespace IXSARIA
{
    public class UserManager : Manager<UserManager>
    {
        /// <summary>
        /// Chapter returned by GetEndlessChapter. It is released with the authored chapters in
        /// ReleaseAllGameChapter but, unlike them, is not copied in Start.
        /// </summary>
        [SerializeField]
        private ChapterGeneralInfo endlessChapter;

        #region constantes

        /// <summary>
        /// Used in two places below: Start subtracts it when shifting a saved generated-chapter
        /// value, and UpdateAbilitiesSystem stops reading XpLevels at this index.
        /// </summary>
        private const int CHAPTER_COUNT_BEFORE_1_7 = 25;
        /// <summary>
        /// How far above the lowest open chapter UnlockNextChapter may look for a chapter to
        /// unlock; with the lowest at index 3 it checks indices 4 to 7.
        /// </summary>
        private const int MAX_CHAPTER_DIFF = 4;
        /// <summary>
        /// Mission points earned at the end of a mission: a failed one gives 1, a completed one 2
        /// (see UpdateChapterUnlockProgression).
        /// </summary>
        private const int MISSION_FAILED_POINTS = 1;
        private const int MISSION_SUCCESS_POINTS = 2;
        /// <summary>
        /// Points needed to unlock a chapter, chosen by how many chapters are unlocked but not
        /// complete. The last is int.MaxValue, so with three or more open chapters the threshold
        /// can't be reached.
        /// </summary>
        private const int REQUIRED_POINTS_0_CHAPTER = 0;
        private const int REQUIRED_POINTS_1_CHAPTER = 4;
        private const int REQUIRED_POINTS_2_CHAPTER = 6;
        private const int REQUIRED_POINTS_3_CHAPTER = int.MaxValue;
        /// <summary>
        /// Keys under which each value is stored in the active Preference profile; values saved
        /// under a previous string would no longer be found by the HasKey checks in Start.
        /// </summary>
        private const string USER_AGE_GATE = "AgeGatePassed";
        private const string USER_EMBLEMS = "userEmblems";
        private const string USER_FREE_TRYOUT = "freeTryout";
        private const string USER_FREE_TRYOUT_SUPERHERO = "freeTryoutSuperHero";
        private const string USER_LEAGUE_FURY_CHARGE = "leagueFuryCharge";
        private const string USER_LEVEL = "userLevel";
        private const string USER_MISSIONS = "userMissions";
        private const string USER_MISSION_POINTS = "MissionPoints";
        private const string USER_PENDING_BLINDBAGS = "PendingBlindBags";
        private const string USER_PENDING_BLINDBAGHEROS = "PendingBlindBagHeros";
        private const string USER_PENDING_REWARDS = "PendingRewards";
        private const string USER_TEAM = "userTeam";
        private const string USER_XP = "userXp";
        private const string USER_CHAPTER_CONTAINER = "userChapterContainer";
        private const string UNLOCKED_ABILITIES = "UnlockedAbilities";
        private const string USER_PROCEDURAL_CHAPTER = "userProceduralChapter";
        private const string USER_SUPERHERO_EMBLEM = "userSuperHeroEmblem";
        private const string GENERATED_CHAPTER = "GeneratedChapter";
        private const string GENERATED_MISSION = "GeneratedMission";
        #endregion

        /// <summary>
        /// Signature of OnCostumeUnlocked listeners, which receive this manager and the hero whose
        /// costume was earned.
        /// </summary>
        public delegate void HeroEventHandler(object sender, Hero hero);

        /// <summary>
        /// Raised by AddEmblem when a costume threshold is reached and by AddSuperHeroEmblem once
        /// the event emblem count is met.
        /// </summary>
        public event HeroEventHandler OnCostumeUnlocked;
        /// <summary>
        /// Raised by UpdateLeagueFuryCharge after every change of the charge, including resets to
        /// zero.
        /// </summary>
        public event GenericEventHandler OnJusticeLeagueUpdated;

        /// <summary>
        /// Static, so one value is shared by every instance; GenerateTryout sets it back to true
        /// whenever it produces a tryout.
        /// </summary>
        public static bool ShowFreeTryout = true;
        /// <summary>
        /// Start queues one early-access blind bag when the local clock lies strictly between
        /// MARCH_2 and MARCH_4.
        /// </summary>
        public static DateTime MARCH_2 = new DateTime(2017, 3, 2, 0, 0, 0);

        public static DateTime MARCH_4 = new DateTime(2017, 3, 4, 0, 0, 0);


        /// <summary>
        /// Mission position in generated content, written under GENERATED_MISSION by
        /// SaveGeneratedProgress and read back in Start.
        /// </summary>
        [SerializeField] private int generatedMission;
        public int GeneratedMission
        {
            get
            {
                return generatedMission;
            }
            set
            {
                generatedMission = value;
            }
        }

        /// <summary>
        /// Chapter position in generated content. It keeps this serialized default when the profile
        /// has no GENERATED_CHAPTER value, and Start may shift a saved value (see there).
        /// </summary>
        [SerializeField]
        private int generatedChapter = 31;
        public int GeneratedChapter
        {
            get
            {
                return generatedChapter;
            }
            set
            {
                generatedChapter = value;
            }
        }

        /// <summary>
        /// Counts only the authored chapters; GetChapterAtIndex treats any index from this count
        /// upward as a procedural chapter.
        /// </summary>
        public int NumNonProceduralChapters
        {
            get
            {
                return GameChapters.Length;
            }
        }

        /// <summary>
        /// Supplies chapters for indices outside GameChapters, and its missions are released in
        /// ReleaseAllGameChapter.
        /// </summary>
        public IXSARIAProceduralData                                        IXSARIAProceduralData;
        public  EndlessLevelData                                        endlessData;
        /// <summary>
        /// Set by Start only when a saved generated-chapter value was found.
        /// </summary>
        public bool                                                     generatedContentLoaded = false;
        /// <summary>
        /// Items unlocked only for a while, such as free tryouts; isTemporarlyUnlocked answers by
        /// membership in this list.
        /// </summary>
        private List<iUnlockable>                                       temporaryUnlockedObjects         =  new List<iUnlockable>();
        private bool                                                    ageGatePassed;
        /// <summary>
        /// True by default; Start sets it false when the profile holds no age-gate value yet.
        /// </summary>
        private bool                                                    ageGateSawOnBoot                 = true;
        /// <summary>
        /// Authored chapter prefabs from the inspector. Start replaces each entry with an
        /// instantiated copy, so all later state changes land on the copies.
        /// </summary>
        [SerializeField] private ChapterGeneralInfo[]                   GameChapters;
        private List<string>                                            pendingBlindBagsId               = new List<string>();
        private List<string>                                            pendingRewardsId                 = new List<string>();
        [SerializeField] private EmblemsDictionary                      userEmblems                      = new EmblemsDictionary();
        /// <summary>
        /// Serializable snapshot of chapter and mission state; SaveMissionData rebuilds it from
        /// GameChapters, and LoadMissionsData copies it back onto them.
        /// </summary>
        private List<ChapterProgressionData>                            userMissions                     = new List<ChapterProgressionData>();
        private ChapterContainerData                                    userChapterContainer             = new ChapterContainerData();
        private ProceduralChapterData                                   userProceduralChapter            = new ProceduralChapterData();

        /// <summary>
        /// Holds the id of the hero chosen as the pending blind-bag hero; PendingBlindBagHeros
        /// resolves that id through DataManager.
        /// </summary>
        private UnlockablePP                                            pendingBlindBagHerosUnlockedObjects;
        private List<SerializableGuid>                                  unlockedAbilities = new List<SerializableGuid>();
        /// <summary>
        /// Level index: XpLevels[CurrentLevel].XpRequired is the XP needed to leave it. 1 is kept
        /// when no level is saved.
        /// </summary>
        public int CurrentLevel = 1;
        public int Xp;
        public List<XpLevel> XpLevels;
        [SerializeField] private ChapterGeneralInfo currentChapter;
        [SerializeField] private Mission currentMission;
        private MissionProgressionData currentMissionData;
        private bool tryoutInitialized = false;
        /// <summary>
        /// Regular and super-hero tryouts; ResetFreeTryout tells them apart by the id of their
        /// unlockablePP.
        /// </summary>
        private Tryout freeTryoutUnlockable;
        private Tryout freeSuperHeroTryoutUnlockable;
        private bool isRewardGiven;
        private int leagueFuryCharge;
        /// <summary>
        /// Points towards the next chapter unlock, restored in Start and updated by
        /// UpdateChapterUnlockProgression.
        /// </summary>
        private int missionPoints;
        private bool showEndGame = false;
        /// <summary>
        /// Restored in Start, or 0 when the profile holds no value.
        /// </summary>
        private int superHeroEmblemCount = 0;

        /// <summary>
        /// Indices 0 to GameChapters.Length - 1 return the authored copies; every other index,
        /// negative ones included, goes to IXSARIAProceduralData.CreateChapterAtIndex. With 31
        /// authored chapters, index 30 is authored and 31 is procedural.
        /// </summary>
        public ChapterGeneralInfo GetChapterAtIndex(int index)
        {
            if (index > -1 && index < GameChapters.Length)
                return GameChapters[index];
            else
                return IXSARIAProceduralData.CreateChapterAtIndex(index);
        }

        public ChapterGeneralInfo GetEndlessChapter()
        {
            return endlessChapter;
        }

        public bool TryoutInitialized
        {
            get { return tryoutInitialized; }
        }

        public List<SerializableGuid> UnlockedAbilities
        {
            get
            {
                return unlockedAbilities;
            }
        }

        public int SuperHeroEmblemCount
        {
            get
            {
                return superHeroEmblemCount;
            }
        }

        public bool AgeGatePassed
        {
            get
            {
                return ageGatePassed;
            }
            set
            {
                ageGatePassed = value;
                // Persists and flushes right away, unlike the emblem, XP and level writes.
                Preference.ActiveProfile.SetValue(USER_AGE_GATE, ageGatePassed);
                Preference.Save();
            }
        }

        public bool AgeGateSawOnBoot
        {
            get
            {
                return ageGateSawOnBoot;
            }
            set
            {
                ageGateSawOnBoot = value;
            }
        }

        public ChapterGeneralInfo CurrentChapter
        {
            get
            {
                return currentChapter;
            }
            set
            {
                currentChapter = value;
            }
        }

        public Mission CurrentMission
        {
            get
            {
                return currentMission;
            }
            set
            {
                currentMission = value;
            }
        }

        public MissionProgressionData CurrentMissionData
        {
            get
            {
                return currentMissionData;
            }
            set
            {
                currentMissionData = value;
            }
        }

        public ChapterContainerData CurrentChapterContainerData {
            get
            {
                return userChapterContainer;
            }
        }

        public ProceduralChapterData CurrentProceduralChapter
        {
            get
            {
                return userProceduralChapter;
            }
        }
        
        public Tryout FreeTryoutUnlockable
        {
            get
            {
                return freeTryoutUnlockable;
            }
            set
            {
                freeTryoutUnlockable = value;
                // Precondition: the value must be non-null, since its unlockablePP is stored;
                // InitFreeTryout rebuilds the Tryout from that stored data.
                Preference.ActiveProfile.SetValue(USER_FREE_TRYOUT, freeTryoutUnlockable.unlockablePP);
                Preference.Save();
            }
        }

        public Tryout FreeSuperHeroTryoutUnlockable
        {
            get
            {
                return freeSuperHeroTryoutUnlockable;
            }
            set
            {
                freeSuperHeroTryoutUnlockable = value;
                // Same as FreeTryoutUnlockable, under its own profile key.
                Preference.ActiveProfile.SetValue(USER_FREE_TRYOUT_SUPERHERO, freeSuperHeroTryoutUnlockable.unlockablePP);
                Preference.Save();
            }
        }

        public int LeagueFuryCharge
        {
            get { return leagueFuryCharge; }
        }

        public bool MaxedUp
        {
            // True once CurrentLevel reaches XpLevels.Count, since there is then no entry holding
            // a threshold for the current level; with 20 entries, level 20 counts as maxed.
            get { return CurrentLevel > (XpLevels.Count - 1); }
        }


        public bool CanUnlockHero(Hero _hero)
        {
            if (_hero == null)
            {
                return false;
            }
            Debug.Log("CAN UNLOCK HERO : " + _hero.Costumes[_hero.Costumes.Count - 1].RequiredEmblems + " et " + GetEmblemAmount(_hero));
            // A hero can still be unlocked while it holds fewer emblems than its last costume
            // needs, so the hero needs at least one costume.
            return GetEmblemAmount(_hero) < _hero.Costumes[_hero.Costumes.Count - 1].RequiredEmblems;
        }

        public bool ShowEndGame
        {
            get
            {
                return showEndGame;
            }
            set
            {
                showEndGame = value;
            }
        }

        public void AddEmblem(Hero hero, int amount = 1)
        {
            // Forwards by hero name, so emblems are stored per name, not per Hero object.
            AddEmblem(hero.heroName, amount);
        }

        public void AddEmblem(string heroName, int amount = 1)
        {
            Hero hero;
            // Must run before the emblems are added, because CheckCostumeUnlocked adds amount to
            // the current count itself. With RequiredEmblem 5, 4 owned and amount 1, it returns
            // true, and the count becomes 5 just below.
            var isCostumeUnlocked = CheckCostumeUnlocked(heroName, amount, out hero);

            // The first emblem for a hero creates its entry; later ones add to it.
            if (!userEmblems.ContainsKey(heroName))
            {
                userEmblems.Add(heroName, amount);
            }
            else
            {
                userEmblems[heroName] += amount;
            }

            if (isCostumeUnlocked)
            {
                // Counts the costumes already marked unlocked and finds the one among them that
                // needs the most emblems. Fewer than two means the hero itself is being unlocked;
                // otherwise the costume branch is taken, with castumeIndex pointing at that
                // costume.
                int max =0;
                int castumeIndex=-1;
                int ritualCostumeAmount = 0;
                for (int i = 0; i < hero.Costumes.Count; ++i)
                {
                    if (!hero.Costumes[i].IsLocked)
                    {
                        ritualCostumeAmount++;
                        if (hero.Costumes[i].RequiredEmblems> max)
                        {
                            max = hero.Costumes[i].RequiredEmblems;
                            castumeIndex = i;
                        }
                    }
                }
                
                if (ritualCostumeAmount < 2)
                {
                    Dictionary<string, string> evtHeroUnlock = new Dictionary<string, string>();
                    evtHeroUnlock.Add("hero_name", heroName);
                    Swrve.Instance.SendEvent("hero.hero_unlocked", evtHeroUnlock);
                }
                else
                {
                    Dictionary<string, string> evtHeroUnlock = new Dictionary<string, string>();
                    evtHeroUnlock.Add("hero_name", heroName);
                    evtHeroUnlock.Add("costume_name", hero.Costumes[castumeIndex].CostumeNameTextID.id);
                    Swrve.Instance.SendEvent("hero.costume_unlocked",null);
                }
                    
                    
                    
                // Listeners receive the hero that CheckCostumeUnlocked looked up by name.
                if (OnCostumeUnlocked != null)
                {
                    OnCostumeUnlocked(this, hero);
                }
            }

            // Set on the profile without calling Preference.Save here.
            Framework.Core.Preference.ActiveProfile.SetValue(USER_EMBLEMS, userEmblems);
        }

        public void AddSuperHeroEmblem(int amount = 1)
        {
            // Counts super-hero event emblems, separately from the per-hero dictionary. Once the
            // count has reached superHeroEmblemRequired, every further call takes the unlock
            // branch again: with 10 required, the calls that bring it to 10 and to 11 both raise
            // OnCostumeUnlocked.
            superHeroEmblemCount += amount;

            var isUnlocked = superHeroEmblemCount >= Manager<DataManager>.Instance.superHeroEvent.superHeroEmblemRequired;

            if (isUnlocked)
            {
                var costume = Manager<DataManager>.Instance.superHeroEvent.costumeToUnlock;
                var hero = costume.Hero;

                Dictionary<string, string> evtHeroUnlock = new Dictionary<string, string>();
                evtHeroUnlock.Add("hero_name", hero.heroName);
                evtHeroUnlock.Add("costume_name", costume.CostumeNameTextID.id);
                Swrve.Instance.SendEvent("hero.costume_unlocked",null);

                if (OnCostumeUnlocked != null)
                {
                    OnCostumeUnlocked(this, hero);
                }
            }

            Framework.Core.Preference.ActiveProfile.SetValue(USER_SUPERHERO_EMBLEM, superHeroEmblemCount);
        }

        public void SaveChapterContainerData()
        {
            Framework.Core.Preference.ActiveProfile.SetValue(USER_CHAPTER_CONTAINER, userChapterContainer);
            Preference.Save();
        }

        public void SetProceduralChapterData(ChapterGeneralInfo chapter)
        {
            // Rewrites the stored data only when the chapter changes, so repeated calls for the
            // same chapter keep the mission ids stored the first time.
            if (chapter.ID != userProceduralChapter.chapterId)
            {
                userProceduralChapter.chapterId = chapter.ID;
                List<string> missionsId = new List<string>();
                for (int i = 0; i < chapter.missions.Length; ++i)
                {
                    // Mission ids are kept in the chapter's own mission order.
                    missionsId.Add(chapter.missions[i].ID);
                }
                userProceduralChapter.missionsId = missionsId;
                Framework.Core.Preference.ActiveProfile.SetValue(USER_PROCEDURAL_CHAPTER, userProceduralChapter);
                Preference.Save();
            }
        }

        public void AddPendingBlindBag(BlindBagReward blindBag)
        {
            if (blindBag != null)
            {
                // Ids are stored as strings so the list can be written to the profile; the same
                // bag can be queued more than once.
                pendingBlindBagsId.Add(blindBag.Id.ToString());
                Framework.Core.Preference.ActiveProfile.SetValue(USER_PENDING_BLINDBAGS, pendingBlindBagsId);
            }
        }
        public void AddPendingBlindBags(List<BlindBagReward>blindBags)
        {
            if (blindBags != null)
            {
                for (int i = 0; i < blindBags.Count; ++i)
                {
                    // Null entries are skipped by AddPendingBlindBag, and a null list does
                    // nothing.
                    AddPendingBlindBag(blindBags[i]);
                }
            }
        }

        public void AddPendingReward(Reward reward)
        {
            if (reward != null)
            {
                // Stored by id string, like blind bags; duplicates are kept.
                pendingRewardsId.Add(reward.Id.ToString());
                Framework.Core.Preference.ActiveProfile.SetValue(USER_PENDING_REWARDS, pendingRewardsId);
            }
        }

        /// <summary>
        /// Raises at most one level per call, so an XP gain that crosses several thresholds needs
        /// further calls to catch up. Example: with CurrentLevel 3, XpLevels[3].XpRequired 500 and
        /// Xp 520, the level becomes 4.
        /// </summary>
        public void CheckForLevelUp()
        {
            //If they are maxed, we're done here
            if (MaxedUp)
                return;

            //If they are somehow above the level cap, again, return
            if (CurrentLevel > (XpLevels.Count - 1))
                return;

            //If they don't have enough XP, return as well
            if (Xp < XpLevels[CurrentLevel].XpRequired)
                return;

            //if we've gotten this far, they passed the checks and _do_ level up
            int levelConcerned = CurrentLevel;
            // Incremented before the event so the event reports the new level, while
            // levelConcerned keeps the old index so the unlocked reward is that of the level just
            // left.
            CurrentLevel++;
            SendSwrveEventLevelUp();
            XpLevels[levelConcerned].Unlock();

            //Save the data
            Framework.Core.Preference.ActiveProfile.SetValue(USER_LEVEL, CurrentLevel);
        }

        /// <summary>
        /// Counts only authored chapters in GameChapters, not procedural or endless ones.
        /// </summary>
        public int GetChapterCompleted()
        {
            int completed = 0;
            for (int i = 0; i < GameChapters.Length; ++i)
            {
                if (GameChapters[i].IsComplete)
                {
                    ++completed;
                }
            }
            return completed;
        }

        public ChapterGeneralInfo GetChapterById(Guid id)
        {
            for (int i = 0; i < GameChapters.Length; ++i)
            {
                // IDs are compared as strings, so stored chapter IDs must use the Guid.ToString()
                // form: lowercase hex digits with hyphens.
                if (GameChapters[i].ID == id.ToString())
                    return GameChapters[i];
            }

            return null;
        }

        public ChapterProgressionData GetChapterProgressionById(Guid id)
        {
            // Searches the saved snapshot, not the chapter objects, so the result reflects the
            // last SaveMissionData call or load.
            for (var i = 0; i < userMissions.Count; i++)
            {
                var chapter = userMissions[i];

                if (chapter.ID == id.ToString())
                    return chapter;
            }
            Debug.LogError("No chapter with ID " + id + " exists in the User Saved Game");
            return null;
        }

        public int GetEmblemAmount(Hero heroType)
        {
            // A hero with no entry counts as 0 emblems.
            if (userEmblems.ContainsKey(heroType.heroName))
            {
                return userEmblems[heroType.heroName];
            }
            return 0;
        }

        public MissionProgressionData GetMissionProgressionByDoubleId(Guid chapterId, Guid missionId)
        {
            // Looks only in the snapshot and returns the first mission that matches both ids, or
            // null.
            for (var i = 0; i < userMissions.Count; i++)
            {
                var chapter = userMissions[i];
                if (chapter.ID == chapterId.ToString())
                {
                    for (var j = 0; j < chapter.missions.Count; j++)
                    {
                        var mission = chapter.missions[j];
                        if (mission.ID == missionId.ToString())
                            return mission;
                        else
                            Debug.LogError("No mission with ID " + missionId + " exists in the specified chapter " + chapterId);
                    }
                }
                else
                    Debug.LogError("No chapter with ID " + chapterId + " exists in the User Saved Game");
            }
            return null;
        }

        public MissionProgressionData GetMissionProgressionById(Guid id)
        {
            // Scans every chapter of the snapshot and returns the first mission whose id matches.
            for (int i = 0; i < userMissions.Count; i++)
            {
                ChapterProgressionData chapter = userMissions[i];
                for (int j = 0; j < chapter.missions.Count; j++)
                {
                    MissionProgressionData mission = chapter.missions[j];
                    if (mission.ID == id.ToString())
                        return mission;
                }
            }
            Debug.LogError("No mission with ID " + id + " exists in the User Saved Game");
            return null;
        }

        public int GetTotalMissionCompleted()
        {
            int completed = 0;
            // Only authored chapters are summed, each mission counted through its IsCompleted
            // flag.
            for(int i = 0; i < GameChapters.Length; ++i)
            {
                completed += GetMissionCompletedByChapter(GameChapters[i]);
            }
            return completed;
        }

        public void GetXp(int xp)
        {
            // Adds the XP first, then checks for a single level-up. XP and any new level are set
            // on the profile without a Save call.
            Xp += xp;
            CheckForLevelUp();

            //Save the data
            Framework.Core.Preference.ActiveProfile.SetValue(USER_XP, Xp);
        }

        /// <summary>
        /// Coroutine that hands pending rewards to RewardManager one at a time. It subscribes
        /// OnRewardGiven, sends the request, then yields one frame at a time until that handler
        /// sets isRewardGiven. The handler unsubscribes itself, so each request holds one
        /// subscription. All blind bags go as one batch before the other rewards.
        /// </summary>
        public IEnumerator GivePendingRewards()
        {
            //Give blind bags first
            if (pendingBlindBagsId.Count > 0)
            {
                // Reset before subscribing, so a flag left over from an earlier reward doesn't end
                // the wait early.
                isRewardGiven = false;
                Manager<RewardManager>.Instance.OnRewardGiven += OnRewardGiven;
                Manager<RewardManager>.Instance.GivePendingBlindBags(pendingBlindBagsId);

                while (!isRewardGiven)
                    yield return null;
            }

            for (int i = 0; i < pendingRewardsId.Count; ++i)
            {
                isRewardGiven = false;
                Manager<RewardManager>.Instance.OnRewardGiven += OnRewardGiven;
                Manager<RewardManager>.Instance.GiveReward(pendingRewardsId[i]);

                while (!isRewardGiven)
                    yield return null;
            }           
        }

        public UnlockablePP PendingBlindBagHerosPP
        {
            get { return pendingBlindBagHerosUnlockedObjects; }
            set
            {
                // Assigning persists the value and flushes it.
                pendingBlindBagHerosUnlockedObjects = value;
                Preference.ActiveProfile.SetValue(USER_PENDING_BLINDBAGHEROS, pendingBlindBagHerosUnlockedObjects);
                Preference.Save();
            }
        }

        public iUnlockable PendingBlindBagHeros
        {
            get
            {
                // Resolves the stored id on every read; the field must be filled first by
                // InitPendingBlindBagHeros or the setter.
                return Manager<DataManager>.Instance.GetAllCostumeById(pendingBlindBagHerosUnlockedObjects.Id);
            }
        }
        
        public void InitPendingBlindBagHeros()
        {
            // Reads without a HasKey check, unlike the other loads in Start.
            UnlockablePP unlockable = Preference.ActiveProfile.GetValue<UnlockablePP>(USER_PENDING_BLINDBAGHEROS);
            pendingBlindBagHerosUnlockedObjects = unlockable;
        }


        public void ChangePendingBlindBagHeros()
        {
            // Picks a random hero whose first costume is still available and keeps only its id;
            // assigning through PendingBlindBagHerosPP saves it.
            iUnlockable unlocakble = Manager<DataManager>.Instance.GetRandomAvailableUnlockableFirstCostumeHeros();
            pendingBlindBagHerosUnlockedObjects = new UnlockablePP();
            pendingBlindBagHerosUnlockedObjects.Id = unlocakble.Id;
            PendingBlindBagHerosPP = pendingBlindBagHerosUnlockedObjects;

        }

        public bool IsCollectAllPendingBlindBagHeros()
        {
            // True when DataManager reports no unlockable heroes left.
            return Manager<DataManager>.Instance.IsAvailableUnlockableHeros() == false;
        }

        public void InitFreeTryout()
        {
            // Runs once per manager. It is also skipped while the FTUE keeps tryouts locked, in
            // which case a later call can still initialise.
            if (tryoutInitialized || Manager<FtueManager>.Instance.IsTryoutLocked)
                return;
            // Starts a new temporary-unlock list, so after this only the tryouts restored or
            // generated below count as temporarily unlocked.
            temporaryUnlockedObjects = new List<iUnlockable>();
            if (Preference.ActiveProfile.HasKey(USER_FREE_TRYOUT))
            {
                var unlockable = new UnlockablePP();
                unlockable = Preference.ActiveProfile.GetValue<UnlockablePP>(USER_FREE_TRYOUT);
                // Rebuilds the saved tryout; assigning through the property writes it back to the
                // profile and flushes.
                FreeTryoutUnlockable = new Tryout(unlockable);

                if (!temporaryUnlockedObjects.Contains(FreeTryoutUnlockable.Unlockable))
                {
                    temporaryUnlockedObjects.Add(FreeTryoutUnlockable.Unlockable);
                }

                // An expired tryout is replaced by ResetFreeTryout, which also drops the old item
                // from the temporary list.
                if (FreeTryoutUnlockable.IsExpired)
                    ResetFreeTryout(FreeTryoutUnlockable.unlockablePP.Id.ToString());
                
            }
            else
            {
                FreeTryoutUnlockable = GenerateTryout();
            }

            // The super-hero tryout follows the same restore-or-generate path, but only while the
            // super-hero event is active.
            if (Manager<DataManager>.Instance.superHeroEvent.isEventActive)
            {
                if (Preference.ActiveProfile.HasKey(USER_FREE_TRYOUT_SUPERHERO))
                {
                    var unlockable = new UnlockablePP();
                    unlockable = Preference.ActiveProfile.GetValue<UnlockablePP>(USER_FREE_TRYOUT_SUPERHERO);

                    FreeSuperHeroTryoutUnlockable = new Tryout(unlockable);
                    if (!temporaryUnlockedObjects.Contains(FreeSuperHeroTryoutUnlockable.Unlockable))
                    {
                        temporaryUnlockedObjects.Add(FreeSuperHeroTryoutUnlockable.Unlockable);
                    }

                    if (FreeSuperHeroTryoutUnlockable.IsExpired)
                        ResetFreeTryout(FreeSuperHeroTryoutUnlockable.unlockablePP.Id.ToString());

                }
                else
                {
                    FreeSuperHeroTryoutUnlockable = GenerateTryout();
                }
            }
            // Set whether the tryouts were restored or newly generated.
            tryoutInitialized = true;
        }

        public Tryout ResetFreeTryout(string id)
        {
            // The id is matched against the regular tryout first, then the super-hero one. The
            // matching tryout loses its temporary unlock, is unequipped and is replaced by a new
            // one, which is returned; null comes back when neither matches.
            if (FreeTryoutUnlockable.unlockablePP.Id.ToString() == id)
            {
                temporaryUnlockedObjects.Remove(FreeTryoutUnlockable.Unlockable);
                FreeTryoutUnlockable.Unlockable.UnequipFreeTryout();
                FreeTryoutUnlockable = GenerateTryout();
                return FreeTryoutUnlockable;
            }
            else if (FreeSuperHeroTryoutUnlockable.unlockablePP.Id.ToString() == id)
            {
                temporaryUnlockedObjects.Remove(FreeSuperHeroTryoutUnlockable.Unlockable);
                FreeSuperHeroTryoutUnlockable.Unlockable.UnequipFreeTryout();
                FreeSuperHeroTryoutUnlockable = GenerateTryout();
                return FreeSuperHeroTryoutUnlockable;
            }
            return null;
        }

        private Tryout GenerateTryout()
        {
            Tryout unlockable = new Tryout();
            // Returns null when no unlockable could be picked, leaving ShowFreeTryout unchanged.
            unlockable.GenerateNewTryout();
            if (unlockable.Unlockable != null)
            {
                ShowFreeTryout = true;
                if (!temporaryUnlockedObjects.Contains(unlockable.Unlockable))
                {
                    temporaryUnlockedObjects.Add(unlockable.Unlockable);
                }
                return unlockable;
            }
            return null;
        }

        public void addTemporarlyUnlocked(iUnlockable unlockable)
        {
            // Adds without a duplicate check, unlike the tryout paths.
            temporaryUnlockedObjects.Add(unlockable);
        }

        public bool isTemporarlyUnlocked(iUnlockable unlockable)
        {
            return temporaryUnlockedObjects.Contains(unlockable);
        }

        public void OnDestroy()
        {
            // Pairs with the subscription made in Start.
            GameManager.Instance.TeamChanged -= TeamChanged;
        }

        public void PendingBlindBagGiven(BlindBagReward blindBag)
        {
            if (blindBag != null)
            {
                // List.Remove drops only the first matching id, so a bag queued twice stays queued
                // once.
                pendingBlindBagsId.Remove(blindBag.Id.ToString());
                Framework.Core.Preference.ActiveProfile.SetValue(USER_PENDING_BLINDBAGS, pendingBlindBagsId);
            }
        }

        public void PendingRewardGiven(Reward reward)
        {
            if (reward != null)
            {
                // Removes only the first matching id, as for blind bags.
                pendingRewardsId.Remove(reward.Id.ToString());
                Framework.Core.Preference.ActiveProfile.SetValue(USER_PENDING_REWARDS, pendingRewardsId);
            }
        }

        /*
         * 
         * Saves the given xp to the profile and, if that xp
         * would level up, also saves the next level.
         * 
         */
        public void PreSaveXp(int xp)
        {
            // Writes the given value, not Xp, and leaves the Xp and CurrentLevel fields unchanged;
            // a predicted level-up is saved as exactly one level above CurrentLevel.
            Framework.Core.Preference.ActiveProfile.SetValue(USER_XP, xp);

            if (WillLevelUp(xp))
            {
                Framework.Core.Preference.ActiveProfile.SetValue(USER_LEVEL, CurrentLevel + 1);
            }
        }

        public void ResetLeagueFuryCharge()
        {
            // Goes through UpdateLeagueFuryCharge, so the reset is saved and listeners are told.
            UpdateLeagueFuryCharge(0);
        }

        public void SaveAllMissionsData()
        {
            SaveMissionData();
        }

        public void SaveProfile(bool isOnMissionEnd = false)
        {
            // Rebuilds userMissions from the chapter objects before writing, so the saved missions
            // match the current chapter state.
            SaveMissionData();
            Framework.Core.Preference.ActiveProfile.SetValue(USER_EMBLEMS, userEmblems);
            Framework.Core.Preference.ActiveProfile.SetValue(USER_MISSIONS, userMissions);
            if (isOnMissionEnd)
            {
                // Chapter unlocking by mission points runs only once the FTUE has reached
                // STEP_V2_DONE, and before the final Save, so the new points are flushed too.
                if (Manager<FtueManager>.Instance.CurrentStep == EFtueStep.STEP_V2_DONE)
                    UpdateChapterUnlockProgression();
            }
            Preference.Save();
        }

        public void UpdateLeagueFuryCharge(int charge)
        {
            // No upper bound here; HeroPowerUsed keeps adding one per power use.
            leagueFuryCharge = charge;

            //Save to database
            Framework.Core.Preference.ActiveProfile.SetValue(USER_LEAGUE_FURY_CHARGE, leagueFuryCharge);

            //Broadcast the event
            if (OnJusticeLeagueUpdated != null)
                OnJusticeLeagueUpdated();
        }

        /// <summary>
        /// Same checks as CheckForLevelUp, but against a given XP and without changing state, so
        /// callers can preview a level-up.
        /// </summary>
        public bool WillLevelUp(int xp)
        {
            //If they are maxed, we're done here
            if (MaxedUp)
                return false;

            //If they are somehow above the level cap, again, return
            if (CurrentLevel > (XpLevels.Count - 1))
                return false;

            //If they don't have enough XP, return as well
            if (xp < XpLevels[CurrentLevel].XpRequired)
                return false;

            //If it gets this far, they pass the checks and _do_ level up
            return true;
        }

        /// <summary>
        /// Uses testCurrentLevel for the cap and the threshold, but the first check reads MaxedUp,
        /// which depends on the real CurrentLevel.
        /// </summary>
        public bool WillTestLevelUp(int testCurrentLevel, int xp)
        {
            //If they are maxed, we're done here
            if (MaxedUp)
                return false;

            //If they are somehow above the level cap, again, return
            if (testCurrentLevel > (XpLevels.Count - 1))
                return false;

            //If they don't have enough XP, return as well
            if (xp < XpLevels[testCurrentLevel].XpRequired)
                return false;

            //If it gets this far, they pass the checks and _do_ level up
            return true;
        }

        /// <summary>
        /// True when owned emblems plus amount reach the hero's RequiredEmblem; for example 3
        /// owned, 2 added and 5 required gives true.
        /// </summary>
        private bool CheckCostumeUnlocked(Hero hero, int amount)
        {
            // A hero with no locked costume left logs an error and yields false.
            if (hero.LockedCostumes <= 0)
            {
                Debug.LogError("You're trying to award emblems to a hero that doesn't have any available costume for unlock...");
            }
            else if (hero.RequiredEmblem <= GetEmblemAmount(hero) + amount)
            {
                return true;
            }

            return false;
        }

        private bool CheckCostumeUnlocked(string heroName, int amount, out Hero hero)
        {
            // Looks the hero up by name and hands it back to AddEmblem through the out parameter.
            hero = Manager<DataManager>.Instance.GetHeroByName(heroName);
            return CheckCostumeUnlocked(hero, amount);
        }

        /// <summary>
        /// Returns the id of the lowest level chapter that hasn't been completed yet (does not take into account missions progression)
        /// </summary>
        /// <returns></returns>
        private int GetLowestUnlockedChapterId()
        {
            //Simple case, the game should have at least one chapter unlocked
            for(int i = 0; i < GameChapters.Length; ++i)
            {
                // Returns an index into GameChapters.
                if(!GameChapters[i].IsLocked && !GameChapters[i].IsComplete)
                {
                    return i;
                }
            }

            //Special case. If every unlocked chapter is already completed,
            //returns the id of the chapter right before the first locked, uncompleted one
            for (int i = 0; i < GameChapters.Length; ++i)
            {
                // Example: chapters 0 to 4 unlocked and complete with chapter 5 locked gives 4. If
                // chapter 0 is locked and incomplete and no chapter is open, the result is -1, and
                // UnlockNextChapter then starts its scan at index 0.
                if (GameChapters[i].IsLocked && !GameChapters[i].IsComplete)
                {
                    return i - 1;
                }
            }

            //Latest possible case, last chapter has been unlocked and has already been completed (game is totally finished)
            //Returns the chapter count as a fallback
            return GameChapters.Length;
        }

        private int GetMissionCompletedByChapter(ChapterGeneralInfo chapter)
        {
            int completed = 0;
            for(int i = 0; i < chapter.missions.Length; ++i)
            {
                if (chapter.missions[i].IsCompleted)
                    ++completed;
            }
            return completed;
        }

        /// <summary>
        /// Returns the number of unlocked chapters that are not completed yet.
        /// </summary>
        /// <returns></returns>
        private int GetUnlockedChapterCount()
        {
            int sum = 0;

            for (int i = 0; i < GameChapters.Length; ++i)
            {
                // With three or more, UpdateChapterUnlockProgression blocks further unlocks.
                if (!GameChapters[i].IsLocked && !GameChapters[i].IsComplete)
                {
                    ++sum;
                }
            }

            return sum;
        }

        private void HeroPowerUsed()
        {
            // Subscribed to Power.OnHeroPowerUsed in Start; each power use adds one and saves the
            // charge.
            UpdateLeagueFuryCharge(leagueFuryCharge + 1);
        }

        /// <summary>
        /// Chapters are available iff 
        /// 1) They are locked AND 
        /// 2) They are not completed AND
        /// 3) No unlocked, uncompleted chapter before `chapterId` has the same vilainType
        /// </summary>
        /// <param name="chapterId"></param>
        /// <returns></returns>
        private bool IsChapterAvailable(int chapterId)
        {
            // Example: if chapter 2 is open and uncompleted and shares its vilainType with locked
            // chapter 5, chapter 5 is unavailable until chapter 2 is completed.
            if (!GameChapters[chapterId].IsLocked)
                return false;

            if (GameChapters[chapterId].IsComplete)
                return false;

            for (int i = 0; i < chapterId; ++i)
            {
                if (!GameChapters[i].IsLocked && !GameChapters[i].IsComplete && GameChapters[i].vilainType == GameChapters[chapterId].vilainType)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Copies saved flags from userMissions onto the chapter objects matched by ID. Saved
        /// entries with no matching chapter are ignored, and chapters or missions with no saved
        /// entry keep their authored state. Each inner break stops at the first match.
        /// </summary>
        private void LoadMissionsData()
        {
            for (int i = 0; i < userMissions.Count; ++i)
            {
                for (int j = 0; j < GameChapters.Length; ++j)
                {
                    if (GameChapters[j].ID == userMissions[i].ID)
                    {
                        GameChapters[j].IsLocked = userMissions[i].IsLocked;
                        GameChapters[j].IsComplete = userMissions[i].IsComplete;
                        if (userMissions[i].missions.Count > 0)
                        {
                            for (int k = 0; k < userMissions[i].missions.Count; ++k)
                            {
                                for (int l = 0; l < GameChapters[j].missions.Length; ++l)
                                {
                                    if (GameChapters[j].missions[l].ID == userMissions[i].missions[k].ID)
                                    {
                                        GameChapters[j].missions[l].Attemps = userMissions[i].missions[k].Attemps;
                                        GameChapters[j].missions[l].IsCompleted = userMissions[i].missions[k].IsCompleted;
                                        GameChapters[j].missions[l].IsLocked = userMissions[i].missions[k].IsLocked;
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
            }
        }
        
        public int BlindBagCount
        {
            get
            {
                return pendingBlindBagsId.Count;
            }
        }

        /// <summary>
        /// Handles one reward. Unsubscribing here keeps a single pending subscription per request
        /// made by GivePendingRewards.
        /// </summary>
        private void OnRewardGiven()
        {
            Manager<RewardManager>.Instance.OnRewardGiven -= OnRewardGiven;
            isRewardGiven = true;
        }

        /// <summary>
        /// Builds a new snapshot from the chapter objects and replaces the list. It doesn't write
        /// to the profile, so callers set USER_MISSIONS themselves.
        /// </summary>
        private void SaveMissionData()
        {
            userMissions = new List<ChapterProgressionData>();
            for (int i = 0; i < GameChapters.Length; ++i)
            {
                ChapterProgressionData chapterData = new ChapterProgressionData();
                chapterData.ID = GameChapters[i].ID;
                chapterData.IsComplete = GameChapters[i].IsComplete;
                chapterData.IsLocked = GameChapters[i].IsLocked;
                chapterData.missions = new List<MissionProgressionData>();

                for (int j = 0; j < GameChapters[i].missions.Length; ++j)
                {
                    MissionProgressionData missionData = new MissionProgressionData();
                    missionData.Attemps = GameChapters[i].missions[j].Attemps;
                    missionData.ID = GameChapters[i].missions[j].ID;
                    missionData.IsCompleted = GameChapters[i].missions[j].IsCompleted;
                    missionData.IsLocked = GameChapters[i].missions[j].IsLocked;
                    chapterData.missions.Add(missionData);
                }
                userMissions.Add(chapterData);
            }
        }

        public void ReleaseAllGameChapter()
        {
            for ( int i = 0; i < GameChapters.Length; i++ )
            {
                GameChapters[i].ReleaseChapter();
            }
            
            // The endless chapter isn't in GameChapters, so it is released separately.
            endlessChapter.ReleaseChapter();

            IXSARIAProceduralData.ReleaseAllMission();
            
        }
        

        /// <summary>
        /// Reads CurrentLevel, so it must be called after the increment.
        /// </summary>
        private void SendSwrveEventLevelUp()
        {
            Dictionary<string, string> evtLevelUp = new Dictionary<string, string>();
            evtLevelUp.Add("level", CurrentLevel.ToString());
            Swrve.Instance.SendEvent("level_up", evtLevelUp);
        }

        private void Start()
        {
            for (int i = 0; i < GameChapters.Length; ++i)
            {
                // Each chapter is replaced by an instantiated copy parented to this manager, so
                // progress set on it doesn't touch the prefab. Unused assets are unloaded
                // afterwards.
                GameChapters[i] = Instantiate(GameChapters[i]).gameObject.GetComponent<ChapterGeneralInfo>();
                GameChapters[i].transform.SetParent(transform);
            }
            Resources.UnloadUnusedAssets();

            // While the local clock is between the two fixed dates, an early-access blind bag is
            // queued.
            if (System.DateTime.Now > MARCH_2 && System.DateTime.Now < MARCH_4)
            {
                BlindBagReward reward = Manager<RewardManager>.Instance.GetBlindBagFromGroup(LevelBlindBagGroup.EARLY_ACCESS, true);
                AddPendingBlindBag(reward);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_SUPERHERO_EMBLEM))
            {
                superHeroEmblemCount = Framework.Core.Preference.ActiveProfile.GetValue<int>(USER_SUPERHERO_EMBLEM);
            }
            else
            {
                superHeroEmblemCount = 0;
            }

            // Subscribed before the saved team is restored below.
            GameManager.Instance.TeamChanged += TeamChanged;

            //Get the user's saved teammates from the past
            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_TEAM))
            {
                List<SerializableGuid> team = Framework.Core.Preference.ActiveProfile.GetValue<List<SerializableGuid>>(USER_TEAM);
                GameManager.Instance.Team = Manager<DataManager>.Instance.BuildTeam(team);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_PENDING_REWARDS))
            {                
                pendingRewardsId = Framework.Core.Preference.ActiveProfile.GetValue<List<string>>(USER_PENDING_REWARDS);
            }
            else
            {
                pendingRewardsId = new List<string>();
            }
            
            InitPendingBlindBagHeros();

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_PENDING_BLINDBAGS))
            {
                pendingBlindBagsId = Framework.Core.Preference.ActiveProfile.GetValue<List<string>>(USER_PENDING_BLINDBAGS);
            }
            else
            {
                pendingBlindBagsId = new List<string>();
            }
            
            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_MISSION_POINTS))
            {
                missionPoints = Framework.Core.Preference.ActiveProfile.GetValue<int>(USER_MISSION_POINTS);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_AGE_GATE))
            {
                ageGatePassed = Framework.Core.Preference.ActiveProfile.GetValue<bool>(USER_AGE_GATE);
            }
            else
            {
                // With no stored value, ageGatePassed stays false and the gate counts as not seen
                // on this boot.
                AgeGateSawOnBoot = false;
            }

            //Get the user's current amount of XP
            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_XP))
            {
                Xp = Framework.Core.Preference.ActiveProfile.GetValue<int>(USER_XP);
            }

            //Get the user's current level
            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_LEVEL))
            {
                // Loaded before UpdateAbilitiesSystem below, which grants level rewards up to
                // CurrentLevel.
                CurrentLevel = Framework.Core.Preference.ActiveProfile.GetValue<int>(USER_LEVEL);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_LEAGUE_FURY_CHARGE))
            {
                leagueFuryCharge = Framework.Core.Preference.ActiveProfile.GetValue<int>(USER_LEAGUE_FURY_CHARGE);
            }

            //Check if the user's previous data exists to build where they left off
            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_EMBLEMS))
            {
                userEmblems = Framework.Core.Preference.ActiveProfile.GetValue<EmblemsDictionary>(USER_EMBLEMS);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_MISSIONS))
            {
                userMissions = Framework.Core.Preference.ActiveProfile.GetValue<List<ChapterProgressionData>>(USER_MISSIONS);
            }
            else
            {
                // With no saved missions, the snapshot is built from the authored chapter state,
                // so LoadMissionsData below finds matching entries.
                SaveMissionData();
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_CHAPTER_CONTAINER))
            {
                userChapterContainer = Framework.Core.Preference.ActiveProfile.GetValue<ChapterContainerData>(USER_CHAPTER_CONTAINER);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(USER_PROCEDURAL_CHAPTER))
            {
                userProceduralChapter = Framework.Core.Preference.ActiveProfile.GetValue<ProceduralChapterData>(USER_PROCEDURAL_CHAPTER);
            }

            if( Framework.Core.Preference.ActiveProfile.HasKey(GENERATED_CHAPTER) )
            {
                generatedChapter = Framework.Core.Preference.ActiveProfile.GetValue<int>(GENERATED_CHAPTER);
                // Saved values at or below the authored chapter count are shifted by that count
                // minus CHAPTER_COUNT_BEFORE_1_7. With 31 authored chapters, a saved 28 becomes 31
                // + 28 - 25 = 34, while a saved 40 stays 40.
                if( generatedChapter <= GameChapters.Length )
                {
                    generatedChapter = GameChapters.Length + generatedChapter - CHAPTER_COUNT_BEFORE_1_7;
                }
                generatedContentLoaded = true;
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(GENERATED_MISSION))
            {
                generatedMission = Framework.Core.Preference.ActiveProfile.GetValue<int>(GENERATED_MISSION);
            }

            if (Framework.Core.Preference.ActiveProfile.HasKey(UNLOCKED_ABILITIES))
            {
                unlockedAbilities = Framework.Core.Preference.ActiveProfile.GetValue<List<SerializableGuid>>(UNLOCKED_ABILITIES);
            }
            else
            {
                // Runs only on profiles with no saved ability list.
                UpdateAbilitiesSystem();
            }

            // From here on, each hero power use raises the league fury charge.
            Power.OnHeroPowerUsed += HeroPowerUsed;

            // Runs after userMissions is loaded or built and after the chapter copies exist.
            LoadMissionsData();

            // The FTUE manager is initialised before InitFreeTryout, which reads its
            // IsTryoutLocked flag.
            Manager<FtueManager>.Instance.Init();
            Manager<ChallengeManager>.Instance.Init();
            InitFreeTryout();
            
            // Runs last, once unlockedAbilities has been loaded or built.
            Manager<RewardManager>.Instance.BuildAbilitiesToUnlockList();
        }

        private void UpdateAbilitiesSystem()
        {
            // Starts from the default abilities every player gets.
            for (var i = 0; i < Manager<DataManager>.Instance.DefaultAbilities.Count; ++i)
            {
                unlockedAbilities.Add(Manager<DataManager>.Instance.DefaultAbilities[i].Id);
            }

            // Grants the ability rewards of every level already left (XpLevels[n] is given on
            // leaving level n, so at level 3 those of XpLevels[0..2]), but reads no index past
            // CHAPTER_COUNT_BEFORE_1_7 - 1. For example, at level 30 only XpLevels[0..24] are read.
            for (var i = 0; i < CurrentLevel; ++i)
            {
                if (i >= CHAPTER_COUNT_BEFORE_1_7)
                    break;

                if (XpLevels[i] != null)
                {
                    if (XpLevels[i].Reward != null)
                    {
                        if (XpLevels[i].Reward.Abilities != null)
                        {
                            for (var j = 0; j < XpLevels[i].Reward.Abilities.Count; ++j)
                            {
                                var ability = XpLevels[i].Reward.Abilities[j];
                                unlockedAbilities.Add(ability.Id);
                            }
                        }
                    }
                }
            }

            // Saved and flushed, so the next Start finds the key and doesn't rebuild the list.
            Preference.ActiveProfile.SetValue(UNLOCKED_ABILITIES, unlockedAbilities);
            Preference.Save();
        }

        public void UnlockAbility(Skill skill)
        {
            // Added without a duplicate check, then saved and flushed at once.
            unlockedAbilities.Add(skill.Id);

            Preference.ActiveProfile.SetValue(UNLOCKED_ABILITIES, unlockedAbilities);
            Preference.Save();
        }
        
        //When the user changes the team, save the new members into the user's data
        private void TeamChanged()
        {
            // Stores only hero ids; Start rebuilds the team from them through DataManager.
            List<SerializableGuid> team = new List<SerializableGuid>();
            for (int i = 0; i < GameManager.Instance.Team.Length; ++i)
            {
                team.Add(GameManager.Instance.Team[i].Id);
            }
            Framework.Core.Preference.ActiveProfile.SetValue(USER_TEAM, team);
            Preference.Save();
        }

        private void UnlockChapter(int chapterId)
        {
            ChapterGeneralInfo chapter = GameChapters[chapterId];
            chapter.IsLocked = false;
            // Also sets JustUnlocked, then rebuilds the snapshot so the saved missions include the
            // unlock, and flushes.
            chapter.JustUnlocked = true;
            SaveAllMissionsData();
            Preference.ActiveProfile.SetValue(USER_MISSIONS, userMissions);
            Preference.Save();
        }

        /// <summary>
        /// If we are going to unlock a chapter, this will unlock the correct one depending on how many have been unlocked so far
        /// </summary>
        private void UnlockNextChapter()
        {
            // Example: with the lowest open chapter at 3 and 20 chapters, the scan covers 4 to 7;
            // near the end the top is clamped to the last index. At most one chapter is unlocked,
            // the first that IsChapterAvailable accepts, and none if no chapter qualifies.
            int lowestUnlocked = GetLowestUnlockedChapterId();
            int highestUnlocked = lowestUnlocked + MAX_CHAPTER_DIFF;
            highestUnlocked = highestUnlocked >= GameChapters.Length ? GameChapters.Length - 1 : highestUnlocked;

            for (int i = lowestUnlocked + 1; i <= highestUnlocked; ++i)
            {
                if (IsChapterAvailable(i))
                {
                    UnlockChapter(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Update missions progression (by unlocking new missions)
        /// </summary>
        private void UpdateChapterUnlockProgression()
        {
            // Finds the current mission in GameManager's current chapter by id; if none matches,
            // the newly constructed value is used.
            MissionProgressionData missionCompleted = new MissionProgressionData();
            for (int i = 0; i < GameManager.Instance.currentChapter.missions.Length; ++i)
            {
                if (GameManager.Instance.currentChapter.missions[i].ID == currentMission.Id.ToString())
                {
                    missionCompleted = GameManager.Instance.currentChapter.missions[i];
                    break;
                }
            }

            // Points are added before any unlock, so the just-finished mission always counts.
            missionPoints += missionCompleted.IsCompleted ? MISSION_SUCCESS_POINTS : MISSION_FAILED_POINTS;

            int requiredPoints = 0;
            // Example: one open chapter needs 4 points; with 3 saved, a completed mission gives 5,
            // so the points reset to 0 and the next chapter unlocks. With no open chapter, any
            // mission end unlocks one; with three or more, the points are zeroed and nothing
            // unlocks.
            switch (GetUnlockedChapterCount())
            {
                case 0:
                    requiredPoints = REQUIRED_POINTS_0_CHAPTER;
                    break;
                case 1:
                    requiredPoints = REQUIRED_POINTS_1_CHAPTER;
                    break;
                case 2:
                    requiredPoints = REQUIRED_POINTS_2_CHAPTER;
                    break;
                default:
                    missionPoints = 0;
                    requiredPoints = REQUIRED_POINTS_3_CHAPTER;
                    break;
            }

            if (missionPoints >= requiredPoints)
            {
                missionPoints = 0;
                UnlockNextChapter();
            }
            
            // Set without a Save call here; SaveProfile flushes after this returns.
            Framework.Core.Preference.ActiveProfile.SetValue(USER_MISSION_POINTS, missionPoints);
        }

        public void SaveGeneratedProgress(int chapter, int mission)
        {
            // Stores the raw values; on the next Start, a saved chapter value at or below the
            // authored chapter count is shifted (see there).
            generatedChapter = chapter;
            generatedMission = mission;
            Framework.Core.Preference.ActiveProfile.SetValue(GENERATED_CHAPTER, generatedChapter);
            Framework.Core.Preference.ActiveProfile.SetValue(GENERATED_MISSION, generatedMission);
            Preference.Save();
        }


        /// <summary>
        /// Gives the emblem counts, keyed by hero name, a concrete non-generic type, which Unity's
        /// serializer needs for the SerializeField on userEmblems.
        /// </summary>
        private class EmblemsDictionary : Framework.Core.UDictionary<string, int>
        {
        }
    }
}
