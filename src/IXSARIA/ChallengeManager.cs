/*
 * Keeps up to two gameplay challenges active at a time, drawn in list order from Challenges.
 * Completed guids and active progress are stored in the active preference profile. Init starts the
 * system once the common run tutorial is done, or else waits for the tutorial-completed event.
 * Each save retires completed active challenges, sends a Swrve event and queues a blind bag for
 * each, refills free slots and writes both lists back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Framework;
using Framework.Cheat;
using Framework.Core;
using UnityEngine;

namespace IXSARIA {
	[Serializable]
	public class ChallengeManager : Manager<ChallengeManager> {
		/// <summary>
		/// Profile keys: completed challenge guids are stored under one, and guid and progress
		/// pairs of the active challenges under the other.
		/// </summary>
		private const string ACTIVE_CHALLENGES = "ActiveChallenges";
		private const string CHALLENGES_COMPLETE = "ChallengesComplete";

		private const int NumberOfActiveChallenges = 2;

		public List<Chalenge> Challenges;

		public List<Chalenge> CurrentActiveChallenges = new List<Chalenge>();

		private List<SerializableGuid> completedChallenges = new List<SerializableGuid>();

		/// <summary>
		/// Walks Challenges in order, so list position decides which challenge comes next; returns
		/// null once every entry is complete, skipped or already active.
		/// </summary>
		private Chalenge FirstNonCompleteNonActiveChallenge {
			get {
				foreach(Chalenge challenge in Challenges) {
					if(!challenge.IsComplete &&
					 !challenge.SkipChallenge && 
					 !CurrentActiveChallenges.Contains(challenge)) {
						return challenge;
					}
				}
				return null;
			}
		}
		
		public void Init() {
			if(Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common)) {
				StartChallenges();
			} else {
				// Removing before adding keeps a single subscription when Init runs more than
				// once, as it does after a reset.
				Manager<FtueManager>.Instance.OnTutorialCompleted -= StartChallenges;
				Manager<FtueManager>.Instance.OnTutorialCompleted += StartChallenges;
			}
		}
			
		private void StartChallenges() {
			Manager<FtueManager>.Instance.OnTutorialCompleted -= StartChallenges;
			LoadChallenges();
			// Saving right after loading retires any completed active challenge, fills empty slots
			// and persists the result.
			SaveChallenges(false);
		}

		public void LoadChallenges() {
			this.completedChallenges = new List<SerializableGuid>();
			if(Preference.ActiveProfile.HasKey(CHALLENGES_COMPLETE)) {
				this.completedChallenges = Preference.ActiveProfile.GetValue<List<SerializableGuid>>(CHALLENGES_COMPLETE);
				for(int i = 0; i < completedChallenges.Count; i++) {
					Chalenge challenge = GetChallengeById(this.completedChallenges[i]);
					challenge.IsComplete = true;
				}
			}
			CurrentActiveChallenges = new List<Chalenge>();
			if(Preference.ActiveProfile.HasKey (ACTIVE_CHALLENGES)) {
				List<SavedChallenge> actChallenges = Preference.ActiveProfile.GetValue<List<SavedChallenge>>(ACTIVE_CHALLENGES);
				for(int i = 0; i < actChallenges.Count; i++) {
					GamePlayChalenge challenge = GetChallengeById(actChallenges[i].guid) as GamePlayChalenge;
					// Defaults are set before the saved progress is restored, and the challenge is
					// started only if it is not already running.
					challenge.SetDefaultValues();
					challenge.SetProgress(actChallenges[i].progress);
					if(!challenge.IsActive) {
						challenge.Start();
					}
					CurrentActiveChallenges.Add(challenge);
				}
			}
		}

		public void SaveChallenges(bool skipReward = false) {
			var actChallenges = new List<SavedChallenge>();
			// Slot 1 is handled before slot 0 so RemoveAt(1) leaves slot 0 in place; e.g. when
			// both are complete, both are removed and two blind bags are queued.
			if(CurrentActiveChallenges.Count >= NumberOfActiveChallenges && CurrentActiveChallenges[1].IsComplete) {
				completedChallenges.Add(CurrentActiveChallenges[1].guid);
				var dic2 = new Dictionary<string, string>();
				dic2["challenge_name"] = CurrentActiveChallenges[1].Name.id;
				Swrve.Instance.SendEvent("challenge.completed", dic2);
				CurrentActiveChallenges.RemoveAt(1);
				if(!skipReward) {
					var bag = Manager<RewardManager>.Instance.GetBlindBagForChallenge();
					Manager<UserManager>.Instance.AddPendingBlindBag(bag);
				}
			}

			if(CurrentActiveChallenges.Count >= 1 && CurrentActiveChallenges[0].IsComplete) {
				completedChallenges.Add(CurrentActiveChallenges[0].guid);
				var dic2 = new Dictionary<string, string>();
				dic2["challenge_name"] = CurrentActiveChallenges[0].Name.id;
				Swrve.Instance.SendEvent("challenge.completed", dic2);
				CurrentActiveChallenges.RemoveAt(0);
				if(!skipReward) {
					var bag = Manager<RewardManager>.Instance.GetBlindBagForChallenge();
					Manager<UserManager>.Instance.AddPendingBlindBag(bag);
				}
			}
			Preference.ActiveProfile.SetValue(CHALLENGES_COMPLETE, this.completedChallenges);
			Preference.Save ();

			// Slots freed above are refilled before the active list is written, so newly acquired
			// challenges are saved with progress 0.
			AquireChallenges();
			for(int i = 0; i < CurrentActiveChallenges.Count; i++) {
				SavedChallenge sC = new SavedChallenge ();
				sC.guid = CurrentActiveChallenges[i].guid;
				sC.progress = CurrentActiveChallenges[i].Progress;
				actChallenges.Add(sC);
			}
			Preference.ActiveProfile.SetValue(ACTIVE_CHALLENGES, actChallenges);
			Preference.Save ();
		}

		private void AquireChallenges() {
			if(!Manager<FtueManager>.Instance.GetRunTutoCompleted(ERunTutoType.Common)) {
				return;
			}
			Chalenge challenge = FirstNonCompleteNonActiveChallenge;
			// Stops when two challenges are active or no candidate remains; each new one is reset
			// to progress 0 and started if idle.
			while(CurrentActiveChallenges.Count < NumberOfActiveChallenges && challenge != null) {
				challenge = FirstNonCompleteNonActiveChallenge;
				if(challenge == null) {
					break;
				}
				CurrentActiveChallenges.Add(challenge);
				(challenge as GamePlayChalenge).SetDefaultValues();
				(challenge as GamePlayChalenge).SetProgress(0);
				if(!challenge.IsActive) {
					challenge.Start();
				}
			}
		}

		/// <summary>
		/// Linear search by guid; returns null when no challenge matches.
		/// </summary>
		private Chalenge GetChallengeById(SerializableGuid guid) {
			for(int i = 0; i < Challenges.Count; i++) {
				if(Challenges[i].guid.Equals(guid)) {
					return Challenges[i];
				}
			}
			return null;
		}

		[Cheat("Complete Challenge", KeyCode.C)]
		public static void CompleteChallenge() {
			// Sets the first active challenge's progress to its Objective and completes it;
			// nothing is saved until SaveChallenges runs.
			if(Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Count > 0) {
				(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] as GamePlayChalenge).SetDefaultValues();
				(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] as GamePlayChalenge).SetProgress((Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] as GamePlayChalenge).Objective);
				(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] as GamePlayChalenge).Complete();
			}
		}

		[Cheat("Reset All Challenges")]
		public static void ResetAllChallenge() {
			// Clears both profile keys, stops each active challenge, resets every completion and
			// active flag, then calls Init to start again from the first challenges in list order.
			Preference.ActiveProfile.DeleteKey(CHALLENGES_COMPLETE);
			Preference.ActiveProfile.DeleteKey(ACTIVE_CHALLENGES);
			Preference.Save ();
			foreach(var item in Manager<ChallengeManager>.Instance.CurrentActiveChallenges) {
				item.StopChallenge(false);
			}

			foreach(var item in Manager<ChallengeManager>.Instance.Challenges) {
				item.IsComplete = false;
				item.IsActive = false;
			}
			Manager<ChallengeManager>.Instance.Init();
		}

		[Cheat("Force Challenge")]
		public static int ForceChallenge {
			get{ return 0; }
			// Setting an index resets everything, then repeatedly stops slot 0 and saves with
			// skipReward true until the chosen challenge is active; out-of-range or skipped
			// indices do nothing, and the getter always reads 0.
			set {
				if(Manager<ChallengeManager>.Instance.Challenges.Count <= value) {
					return;
				}
				if(Manager<ChallengeManager>.Instance.Challenges[value].SkipChallenge) {
					return;
				}
				ResetAllChallenge();
				while(!Manager<ChallengeManager>.Instance.CurrentActiveChallenges.Contains(Manager<ChallengeManager>.Instance.Challenges[value])) {
					(Manager<ChallengeManager>.Instance.CurrentActiveChallenges[0] as GamePlayChalenge).StopChallenge(true);
					Manager<ChallengeManager>.Instance.SaveChallenges(true);
				}
			}
		}
	}
}
