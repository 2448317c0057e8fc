/*
 * Maintains a simulated per-mission leaderboard saved in the active preference profile. Start
 * loads each saved board and ages it by the days since the last run: it randomly bumps or adds
 * rival entries, expires old ones, and pads or trims to a fixed size. SetUserScore regenerates a
 * board when the player reaches a higher tier and persists it. GetLeaderboard merges the player
 * into a copy for display and records the rank that GetUserRank returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using Framework.Core;
using IXSARIA.Procedural;
using MissionType = IXSARIA.Mission.MissionType;

namespace IXSARIA
{
	public class LeaderboardManager : Manager<LeaderboardManager>
	{
		const string LEADERBOARD_MODE_SID   = "leaderboardMode_";
		const string LEADERBOARD_USER_NAME_SID   = "leaderboardUserName";
		const string LEADERBOARD_DATE_UPDATED_SID   = "leaderboardDateUpdated";

		public int  userPerTier;
		/// <summary>
		/// Age in days past which a score is discarded, measured against DateTime.Today.
		/// </summary>
		public int  scoreExpiration;
		public int  minVariationPerDay;
		public int  maxVariationPerDay;
		public int  minNameDigit;
		public int  maxNameDigit;

		/// <summary>
		/// Indexed by MissionType ordinal; a null slot is skipped on load and makes GetTier return
		/// None.
		/// </summary>
		[Collection(typeof(MissionType))]
		public List<LeaderboardTierConfig> modeConfig;

		Dictionary<MissionType, LeaderboardData>	leaderboard;

		LeaderboardName userName;
		DateTime dateUpdated;
		int  userRank;

		// Use this for initialization
		void Start ()
		{
			leaderboard = new Dictionary<MissionType, LeaderboardData> ();

			if (Preference.ActiveProfile.HasKey (LEADERBOARD_USER_NAME_SID))
			{
				userName = Preference.ActiveProfile.GetValue<LeaderboardName> (LEADERBOARD_USER_NAME_SID);
			}
			if (Preference.ActiveProfile.HasKey (LEADERBOARD_DATE_UPDATED_SID))
			{
				dateUpdated = Preference.ActiveProfile.GetValue<DateTime> (LEADERBOARD_DATE_UPDATED_SID);
			}
			// Saved boards are keyed by the prefix plus the mode's index, the same key
			// SetUserScore writes.
			for (int i = 0; i < modeConfig.Count; i++)
			{
				if (modeConfig[i] != null && Preference.ActiveProfile.HasKey (LEADERBOARD_MODE_SID + i) == true)
				{
					UpdateLeaderboard ((MissionType)i);
				}
			}
			// This must follow the loop: UpdateLeaderboard counts missed days from the previous
			// dateUpdated, so stamping today first would simulate nothing.
			dateUpdated = DateTime.Today;
			Preference.ActiveProfile.SetValue (LEADERBOARD_DATE_UPDATED_SID, dateUpdated);
			Preference.Save ();
		}

		void UpdateLeaderboard (MissionType type)
		{
			leaderboard[type] = Preference.ActiveProfile.GetValue<LeaderboardData> (LEADERBOARD_MODE_SID + (int)type);
			// A player score older than scoreExpiration days drops the tier to None and leaves the
			// rival entries as they were saved.
			if (((DateTime.Today - leaderboard[type].userScore.date).Days) > scoreExpiration)
			{
				leaderboard[type].tier = ELeaderboardTier.None;
				return;
			}

			int scoreRequired = modeConfig[(int)type].scoreRequired[(int)leaderboard[type].tier];
			int scoreRequiredNext = modeConfig[(int)type].scoreRequired[(int)leaderboard[type].tier + 1];

			{
				// Replays each day since the last run. A last update three days ago gives three
				// rounds, dated one, two and three days after it.
				int dayMissed = (DateTime.Today - dateUpdated).Days;
				LeaderboardEntry newEntry;
				int numDailyVariation;
				int isNewEntry;

				for (int i = 0; i < dayMissed; i++)
				{
					numDailyVariation = UnityEngine.Random.Range (minVariationPerDay, (maxVariationPerDay + 1));

					for (int j = 0; j < numDailyVariation; j++)
					{
						// A coin flip: 0 passes the next tier's threshold to UpdateScore on a
						// random existing entry and restamps its date; 1 appends a newly built
						// entry.
						isNewEntry = UnityEngine.Random.Range (0, 2);
						if (isNewEntry == 0)
						{
							isNewEntry = UnityEngine.Random.Range (0, leaderboard[type].leaderboard.Count);
							newEntry = leaderboard[type].leaderboard[isNewEntry];
							newEntry.score.UpdateScore (scoreRequiredNext);
							newEntry.score.date = dateUpdated.AddDays (i + 1);
						}
						else
						{
							newEntry = new LeaderboardEntry (scoreRequired, scoreRequiredNext);
							newEntry.score.date = dateUpdated.AddDays (i + 1);
							leaderboard[type].leaderboard.Add (newEntry);
						}
					}
				}
			}

			// Walks backward so RemoveAt does not shift entries that are not yet checked.
			for (int i = (leaderboard[type].leaderboard.Count - 1); i >= 0; i--)
			{
				if (((DateTime.Today - leaderboard[type].leaderboard[i].score.date).Days) > scoreExpiration)
				{
					leaderboard[type].leaderboard.RemoveAt (i);
				}
			}

			// Sorted highest first, so the last element is the lowest surviving score. That score
			// replaces the next-tier threshold as the second constructor argument for the filler
			// entries.
			leaderboard[type].leaderboard.Sort (SortEntry);
			if (leaderboard[type].leaderboard.Count > 0)
			{
				scoreRequiredNext = leaderboard[type].leaderboard[leaderboard[type].leaderboard.Count - 1].score.value;
			}
			// Pads to userPerTier: with 10 per tier and 7 survivors, 3 fillers are added. A longer
			// board is trimmed after the re-sort.
			for (int i = leaderboard[type].leaderboard.Count; i < userPerTier; i++)
			{
				leaderboard[type].leaderboard.Add (new LeaderboardEntry (scoreRequired, scoreRequiredNext));
			}
			leaderboard[type].leaderboard.Sort (SortEntry);
			leaderboard[type].leaderboard.RemoveRange (userPerTier, (leaderboard[type].leaderboard.Count - userPerTier));
		}

		/// <summary>
		/// Replaces whatever object was stored for the type, so the userScore and highscore held
		/// there are not kept.
		/// </summary>
		void GenerateLeaderboard (MissionType type, ELeaderboardTier tier)
		{
			LeaderboardData data = new LeaderboardData ();
			data.tier = tier;

			int scoreRequired = modeConfig[(int)type].scoreRequired[(int)tier];
			int scoreRequiredNext = modeConfig[(int)type].scoreRequired[(int)tier + 1];

			for (int i = 0; i < userPerTier; i++)
			{
				data.leaderboard.Add (new LeaderboardEntry (scoreRequired, scoreRequiredNext));
			}

			data.leaderboard.Sort (SortEntry);
			leaderboard[type] = data;
		}

		/// <summary>
		/// Scans thresholds from the highest tier down and takes the first one the score meets.
		/// With 500 at index 2 and 1000 at index 3, a score of 600 gives tier 2.
		/// </summary>
		public ELeaderboardTier GetTier (MissionType type, int score)
		{
			ELeaderboardTier tier = ELeaderboardTier.None;

			LeaderboardTierConfig config = modeConfig[(int)type];
			if (config != null)
			{
				for (int i = (int)ELeaderboardTier.GOD_TIER; i >= (int)ELeaderboardTier.None; i--)
				{
					if (score >= config.scoreRequired[i])
					{
						tier = (ELeaderboardTier)i;
						break;
					}
				}
			}

			tier = (tier == ELeaderboardTier.GOD_TIER ? ELeaderboardTier.God : tier);
			return tier;
		}

		/// <summary>
		/// Higher scores come first; on equal scores, the older date comes first.
		/// </summary>
		int SortEntry (LeaderboardEntry entry1, LeaderboardEntry entry2)
		{
			if (entry1.score.value > entry2.score.value)
			{
				return -1;
			}
			else if (entry1.score.value < entry2.score.value)
			{
				return 1;
			}
			else
			{
				if (entry1.score.date < entry2.score.date)
				{
					return -1;
				}
				else if (entry1.score.date > entry2.score.date)
				{
					return 1;
				}
			}

			return 0;
		}

		public void SetUserName (int firstNameId, int lastNameId, string nameDigit)
		{
			if (userName == null)
			{
				userName = new LeaderboardName ();
			}

			userName.firstNameId	= firstNameId;
			userName.lastNameId		= lastNameId;
			userName.nameDigit		= nameDigit;

			Preference.ActiveProfile.SetValue (LEADERBOARD_USER_NAME_SID, userName);
			Preference.Save ();
		}

		public LeaderboardName UserName
		{
			get
			{
				return userName;
			}

			set
			{
				userName = value;
			}
		}

		public void SetUserScore (MissionType type, int score)
		{
			ELeaderboardTier tier = GetTier (type, score);
			// Regenerates only when no board exists or the score reaches a higher tier, so a lower
			// score never demotes the board.
			if (leaderboard.ContainsKey (type) == false || leaderboard[type].tier < tier)
			{
				GenerateLeaderboard (type, tier);
			}

			// An equal score still refreshes the date, which keeps it from expiring. The highscore
			// changes only on a strictly greater score.
			if (score >= leaderboard[type].userScore.value)
			{
				leaderboard[type].userScore.value	= score;
				leaderboard[type].userScore.date	= DateTime.Today;
			}

			if (score > leaderboard[type].highscore)
			{
				leaderboard[type].highscore			= score;
			}

			Preference.ActiveProfile.SetValue (LEADERBOARD_MODE_SID + (int)type, leaderboard[type]);
			Preference.Save ();
		}

		/// <summary>
		/// Works on a copy. The lowest stored entry is dropped to make room, then the player goes
		/// before the first entry whose score is not higher, so the player ranks ahead on ties. For
		/// example, [900, 700, 400] with a player at 700 gives [900, player, 700] and rank 1.
		/// </summary>
		public List<LeaderboardEntry> GetLeaderboard (MissionType type)
		{
			List<LeaderboardEntry> rank = new List<LeaderboardEntry> ();
			rank.AddRange (leaderboard[type].leaderboard);
			rank.RemoveAt (leaderboard[type].leaderboard.Count - 1);

			LeaderboardEntry user = new LeaderboardEntry (userName, leaderboard[type].userScore);
			userRank = -1;

			for (int i = 0; i < rank.Count; i++)
			{
				if (user.score.value >= rank[i].score.value)
				{
					userRank = i;
					rank.Insert (i, user);
					break;
				}
			}

			if (userRank == -1)
			{
				userRank = rank.Count;
				rank.Add (user);
			}

			return rank;
		}

		/// <summary>
		/// Returns the rank from the last GetLeaderboard call, so that call must come first; before
		/// any call the rank is 0.
		/// </summary>
		public int GetUserRank ()
		{
			return userRank;
		}

		/// <summary>
		/// Modes that have no board yet report 0.
		/// </summary>
		public int GetHighscore (MissionType type)
		{
			if (leaderboard.ContainsKey (type))
			{
				return leaderboard[type].highscore;
			}

			return 0;
		}
	}
}
