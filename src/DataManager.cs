/*
 * Stores all player progress in PlayerPrefs under string keys built from a prefix plus a table
 * number, operand pair, player number or badge name. The stored values cover challenge high score,
 * per-table stars and completion, game-mode stars, badges, learned operand pairs, table toggles,
 * two-player wins and the full-version purchase. Most writers call PlayerPrefs.Save at once. The
 * "best score" writers only replace a stored value with a larger one. Flag-style entries count as
 * set when they hold any nonzero value. The aggregate checks walk tables 1 to 12, or one of the
 * fixed table arrays, and stop at the first failure.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Badge keys are built from the member name, so renaming a member orphans any badge already saved
/// under the old name.
/// </summary>
public enum BadgeType
    {
        TableProgress_1 = 1,
        TableProgress_2 = 2,
        TableProgress_3 = 3,
        TableProgress_4 = 4,
        TableProgress_5 = 5,
        TableProgress_6 = 6,
        TableProgress_7 = 7,
        TableProgress_8 = 8,
        TableProgress_9 = 9,
        TableProgress_10 = 10,
        TableProgress_11 = 11,
        TableProgress_12 = 12,
        AllTables = 13,
        Guess3 = 14,
        Challenge100 = 15,
        Challenge200 = 16,
        Challenge500 = 17,
        Challenge1000 = 18,
        Challenge2000 = 19,
        Challenge3000 = 20,
        Challenge4000 = 21,
        Challenge5000 = 22,
        LearnAll = 23,
        LearnSelected = 24,
        kChallengeScore = 25,
        kTrainingAnswerNInARow = 26,
        kTwoPlayerWinRounds = 27,
    }

public static class DataManager
{
    public const bool isProVersion = false;

    public const int challengeTargetScore = 3500;
    public const int trainingNumberOfQuestions = 50;
    public const int twoPlayerWinningRounds = 3;
    public const string appleId = "1,2,3,4,5,6,7";

    /// <summary>
    /// Runtime copy of the purchase state. ResetGameStats reloads it from the stored flag, and the
    /// learning and question code reads it to pick 10 or 12 operands.
    /// </summary>
    public static bool isFullVersion = false;

    /// <summary>
    /// The four arrays below list the same six table numbers; threeStarTables and completeTables
    /// keep different orders.
    /// </summary>
    public static readonly int[] threeStarTables = { 1, 2, 5, 10, 3, 4 };
    public static readonly int[] completeTables = { 1, 2, 3, 4, 5, 10 };
    public static readonly int[] freeTables = { 1,2,5,10,3,4 };
    private static readonly int[] completedLearnigTables = { 1,2,5,10,3,4 };


    /// <summary>
    /// Each prefix is joined with an identifier: "TableStars_" + 5 gives "TableStars_5", and
    /// "Badge_" + BadgeType.AllTables gives "Badge_AllTables".
    /// </summary>
    private const string challengeHighScoreKey = "ChallengeHighScore";
    private const string gameModeStarsKey = "GameModeStars";
    private const string badgesKey = "Badge_";
    private const string tableStarsKey = "TableStars_";
    private const string tableCompleteKey = "TableCompleted_";
    private const string learningCompleteKey = "LearningComplete_";
    private const string toggleTableKey = "ToggleTable_";
    private const string doublePlayerWinKey = "DoublePlayerWin_";
    private const string fullVersionKey = "FullVersion";

    /// <summary>
    /// Reads the key "GameModeStars_&lt;table&gt;", for example "GameModeStars_3", and returns 0
    /// when nothing has been stored.
    /// </summary>
    private static int GetGameModeStars(int table)
    {
        string prefKey = gameModeStarsKey + "_" + table;

        return PlayerPrefs.GetInt(prefKey, 0);       
    }

    public static void UpdateChallengeScore(int score)
    {
        // Only a strictly higher score is written, so an equal or lower score leaves the stored
        // best and the file untouched.
        if (score > GetChallengeHighScore())
        {
            PlayerPrefs.SetInt(challengeHighScoreKey, score);
            PlayerPrefs.Save();
        }        
    }

    public static int GetChallengeHighScore()
    {
        return PlayerPrefs.GetInt(challengeHighScoreKey, 0);
    }

    public static void UpdateGameModeStars(int table, int stars)
    {
        if (stars > GetGameModeStars(table))
        {
            string prefKey = gameModeStarsKey + "_" + table;

            PlayerPrefs.SetInt(prefKey, stars);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Sums the stored game-mode stars of tables 1 to 12; tables never played add 0.
    /// </summary>
    public static int GetTotalGameModeStars()
    {
        int total = 0;

        for (int i = 1; i <= 12; i++)
        {
            total += GetGameModeStars(i);
        }

        return total;
    }

    public static void AcquireBadge(BadgeType badgeType)
    {
        // Any nonzero value marks the badge, because IsBadgeAcquired only tests for zero.
        PlayerPrefs.SetInt(badgesKey + badgeType, 1212);      
        PlayerPrefs.Save();
    }

    public static bool IsBadgeAcquired(BadgeType badgeType)
    {
        int value = PlayerPrefs.GetInt(badgesKey + badgeType, 0);     

        return value == 0 ? false : true;
    }

    public static void SubmitTableStars(int tableNumber, int stars)
    {
        // Stars only ever increase for a table. The completion flag below is written on every
        // submission, even with 0 stars.
        if (stars > GetTableStars(tableNumber))
        {
            PlayerPrefs.SetInt(tableStarsKey + tableNumber, stars);
        }

        PlayerPrefs.SetInt(tableCompleteKey + tableNumber, 1212);

        PlayerPrefs.Save();
    }

    public static bool IsTableComplete(int tableNumber)
    {
        // With no default given, a missing key reads as 0, which means not complete.
        int value = PlayerPrefs.GetInt(tableCompleteKey + tableNumber);

        return value == 0 ? false : true;
    }

    public static int GetTableStars(int tableNumber)
    {
        return PlayerPrefs.GetInt(tableStarsKey + tableNumber, 0);
    }

    public static bool Are3StarsTakenInSelectedTables()
    {
        bool areAllStarsComplete = true;        

        // Checks only the tables in threeStarTables and stops at the first one below 3 stars.
        for (int i = 0; i < threeStarTables.Length; i++)
        {
            int tableNumber = threeStarTables[i];
            int stars = GetTableStars(tableNumber);

            if (stars < 3)
            {
                areAllStarsComplete = false;
                break;
            }
        }

        return areAllStarsComplete;
    }

    public static bool Are3StarsTakenInAllTables()
    {
        bool areAllStarsComplete = true;

        for (int i = 1; i <= 12; i++)
        {
            int stars = GetTableStars(i);

            if (stars < 3)
            {
                areAllStarsComplete = false;
                break;
            }
        }

        return areAllStarsComplete;
    }

    public static bool AreAllLevelsComplete()
    {
        bool areAllComplete = true;

        for (int i = 1; i <= 12; i++)
        {
            bool isComplete = IsTableComplete(i);

            if (!isComplete)
            {
                areAllComplete = false;
                break;
            }
        }

        return areAllComplete;
    }

    public static bool IsTableAvailableInFreeMode(int tableNumber)
    {
        return freeTables.ToList().Contains(tableNumber);
    }

    /// <summary>
    /// Returns the number of completed tables plus one: 4 complete gives 5, none gives 1, and all
    /// 12 complete gives 13.
    /// </summary>
    public static int GetNumberOfUnlockedTables()
    {
        int count = 0;

        for (int i = 1; i <= 12; i++)
        {
            if (IsTableComplete(i))
            {
                count++;
            }
        }
        count++;

        return count;
    }

    public static bool IsLearningComplete(int operand1, int operand2)
    {
        // The key combines both operands, so "LearningComplete_3_7" and "LearningComplete_7_3" are
        // separate entries.
        string prefKey = learningCompleteKey + operand1 + "_" + operand2;

        int value = PlayerPrefs.GetInt(prefKey, 0);

        return value == 0 ? false : true;
    }

    public static void CompleteLearning(int operand1, int operand2)
    {
        string prefKey = learningCompleteKey + operand1 + "_" + operand2;

        PlayerPrefs.SetInt(prefKey, 121);

        PlayerPrefs.Save();
    }

    public static bool AreSelectedLearningTablesComplete()
    {
        bool areAllComplete = true;

        // The inner break only leaves the current table's loop. The outer loop keeps checking, but
        // once the flag is false it cannot become true again.
        for (int i = 0; i < completedLearnigTables.Length; i++)
        {
            int tableNo = completedLearnigTables[i];
            // Free players are only checked for operands 1 to 10, while full-version players need
            // 1 to 12.
            int max = 12;
            if (!isFullVersion)
                max = 10;

            for (int j = 1; j <= max; j++)
            {
                bool isComplete = IsLearningComplete(tableNo, j);

                if (!isComplete)
                {
                    areAllComplete = false;
                    break;
                }
            }
        }

        return areAllComplete;
    }

    public static bool AreAllLearningTablesComplete()
    {
        bool areAllComplete = true;

        // Requires all 144 operand pairs from 1×1 to 12×12 to be marked as learned.
        for (int i = 1; i <= 12; i++)
        {
            for (int j = 1; j <= 12; j++)
            {
                bool isComplete = IsLearningComplete(i, j);

                if (!isComplete)
                {
                    areAllComplete = false;
                    break;
                }
            }
        }

        return areAllComplete;
    }

    /// <summary>
    /// Counts learned operand pairs over 1 to 12 by 1 to 12, so the result runs from 0 to 144.
    /// </summary>
    public static int GetLearningStars()
    {
        int stars = 0;

        for (int i = 1; i <= 12; i++)
        {
            for (int j = 1; j <= 12; j++)
            {
                bool isComplete = IsLearningComplete(i, j);

                if (isComplete)
                {
                    stars +=1;
                }
            }
        }

        return stars;
    }

    public static bool IsTableSelected(int tableNumber)
    {
        int value = PlayerPrefs.GetInt(toggleTableKey + tableNumber, 0);

        return value == 0 ? false : true;
    }

    public static void SetTableSelected(int tableNumber, bool isSelected)
    {
        PlayerPrefs.SetInt(toggleTableKey + tableNumber, isSelected ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void IncrementDoublePlayerWin(int playerNumber)
    {
        // Read-modify-write: the count becomes the stored value plus one, starting from 0 for a
        // new player number.
        int count = GetDoublePlayerWinCount(playerNumber) + 1;

        PlayerPrefs.SetInt(doublePlayerWinKey + playerNumber, count);
        PlayerPrefs.Save();
    }

    public static int GetDoublePlayerWinCount(int playerNumber)
    {
        return PlayerPrefs.GetInt(doublePlayerWinKey + playerNumber, 0);
    }

    /// <summary>
    /// Clears only players 1 and 2.
    /// </summary>
    public static void ResetDoublePlayerWins()
    {
        PlayerPrefs.SetInt(doublePlayerWinKey + 1, 0);
        PlayerPrefs.SetInt(doublePlayerWinKey + 2, 0);

        PlayerPrefs.Save();
    }

    public static void ResetGameStats()
    {
        // The purchase state must be captured before DeleteAll, because DeleteAll also erases the
        // FullVersion key and the saved language. Reading it afterwards would make a paying player
        // look free.
        bool isPremium = isFullVersion;

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        // Writes the purchase flag back, then reloads isFullVersion from storage so memory and
        // PlayerPrefs agree.
        if (isPremium)
        {
            PurchaseFullVersion();
        }

        isFullVersion = IsFullVersionPurchased();
    }

    public static void PurchaseFullVersion()
    {
        PlayerPrefs.SetInt(fullVersionKey, 1212);
        PlayerPrefs.Save();
    }

    public static bool IsFullVersionPurchased()
    {
        // A missing key reads as 0, which means not purchased.
        int value = PlayerPrefs.GetInt(fullVersionKey);

        return value == 0 ? false : true;
    }
}
