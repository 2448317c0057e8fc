/*
 * Holds serializable leaderboard state: the player's best score, tier and a list of entries.
 * Filler entries get a random name and a random score within a range. Names are stored as two
 * indices plus a digit string, and only become text when GetName looks up localized first and
 * second names. A default score has value -1 and is dated today.
 */
using Framework;
using Framework.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IXSARIA
{
    [Serializable]
    public class LeaderboardData
    {
        public int highscore; // highest across all difficulties
        public LeaderboardScore userScore;
        public ELeaderboardTier tier;
        public List<LeaderboardEntry> leaderboard;

        public LeaderboardData()
        {
            highscore = 0;
            userScore = new LeaderboardScore();
            tier = ELeaderboardTier.None;
            leaderboard = new List<LeaderboardEntry>();
        }
    }
    
    [Serializable]
    public class LeaderboardEntry
    {
        public LeaderboardName name;
        public LeaderboardScore score;

        public LeaderboardEntry()
        {

        }

        public LeaderboardEntry(LeaderboardName name, LeaderboardScore score)
        {
            this.name = name;
            this.score = score;
        }

        public LeaderboardEntry(int minScore, int maxScore)
        {
            name = new LeaderboardName();
            score = new LeaderboardScore(minScore, maxScore);
        }
    }

    [Serializable]
    public class LeaderboardName
    {
        public int firstNameId;
        public int lastNameId;
        public string nameDigit;

        int FIRST_NAME_ID_COUNT = 10;
        int LAST_NAME_ID_COUNT = 10;

        public LeaderboardName()
        {
            firstNameId = UnityEngine.Random.Range(0, FIRST_NAME_ID_COUNT);
            lastNameId = UnityEngine.Random.Range(0, LAST_NAME_ID_COUNT);

            nameDigit = string.Empty;
            // The upper bound is maxNameDigit + 1 because int Random.Range excludes its maximum.
            // For example, 2 and 4 give 2 to 4 digits.
            int maxCount = UnityEngine.Random.Range(LeaderboardManager.Instance.minNameDigit, LeaderboardManager.Instance.maxNameDigit + 1);
            for (int i = 0; i < maxCount; ++i)
            {
                nameDigit += UnityEngine.Random.Range(0, 10);
            }
        }

        public string GetName()
        {
            // Keys use the one-based id padded to two digits. Id 0 becomes firstName01 and id 9
            // becomes firstName10.
            string firstName = LocalizationManager.GetText("Leaderboard", "firstName" + ((firstNameId + 1) < 10 ? "0" : string.Empty) + (firstNameId + 1));
            string secondName = LocalizationManager.GetText("Leaderboard", "secondName" + ((lastNameId + 1) < 10 ? "0" : string.Empty) + (lastNameId + 1));

            return firstName + secondName + nameDigit;
        }
    }

    [Serializable]
    public class LeaderboardScore
    {
        public int value;
        public DateTime date;

        public LeaderboardScore()
        {
            value = -1;
            date = DateTime.Today;
        }

        public LeaderboardScore(int minScore, int maxScore)
        {
            value = UnityEngine.Random.Range(minScore, maxScore);
            // The date falls between today and scoreExpiration minus 1 days earlier, because the
            // upper bound is excluded.
            date = DateTime.Today.AddDays(-UnityEngine.Random.Range(0, LeaderboardManager.Instance.scoreExpiration));
        }

        public void UpdateScore(int maxScore)
        {
            // When maxScore is larger, the new value is drawn from the current value up to, but
            // excluding, maxScore.
            value = UnityEngine.Random.Range(value, maxScore);
        }
    }
}
