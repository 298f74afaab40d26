/*
 * Tests DataManager's stored progress through its static methods, each test starting from
 * Play.Fresh. One test clears progress through the Settings screen's Reset and Yes buttons.
 * Another watches a PlayerPrefs file to see when a score or a star count is written. Two more
 * check how completed tables and learned facts count towards unlocking and completion.
 * CompleteLearning marks every multiplier from 1 to the given maximum as learned for each listed
 * table.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataManagerTests
{
    static void CompleteLearning(int[] tables, int maxMultiplier)
    {
        foreach (int table in tables)
        {
            for (int j = 1; j <= maxMultiplier; j++)
            {
                DataManager.CompleteLearning(table, j);
            }
        }
    }

    [Fact]
    public void ResetInTheSettingsClearsAllProgressButKeepsThePurchase()
    {
        Play.Fresh();
        DataManager.PurchaseFullVersion();
        DataManager.isFullVersion = true;
        DataManager.UpdateChallengeScore(700);
        DataManager.SubmitTableStars(3, 2);
        DataManager.UpdateGameModeStars(3, 2);
        DataManager.CompleteLearning(2, 5);
        DataManager.AcquireBadge(BadgeType.LearnAll);
        DataManager.SetTableSelected(11, true);
        DataManager.IncrementDoublePlayerWin(1);

        Play.Click("Settings");
        Play.Wait(1);
        Play.Click("Reset");
        Play.Wait(1);
        Play.Click("Yes");
        Play.Wait(1);

        Assert.Equal(0, DataManager.GetChallengeHighScore());
        Assert.Equal(0, DataManager.GetTableStars(3) + DataManager.GetTotalGameModeStars() + DataManager.GetLearningStars() + DataManager.GetDoublePlayerWinCount(1));
        Assert.False(DataManager.IsTableComplete(3) || DataManager.IsBadgeAcquired(BadgeType.LearnAll) || DataManager.IsTableSelected(11));
        // Both the full-version flag and the stored purchase survive the reset.
        Assert.True(DataManager.isFullVersion);
        Assert.True(DataManager.IsFullVersionPurchased());
    }

    [Fact]
    public void HighScoreAndStarsOnlyRiseAndATieIsNotWritten()
    {
        Play.Fresh();
        string prefs = Path.GetTempFileName();
        File.Delete(prefs);
        // The file is deleted first, so its existence shows whether anything has been saved since.
        // A score of 0 and 0 stars, being no better than nothing, write nothing, while 50 and 2
        // stars do.
        PlayerPrefs.Load(prefs);

        DataManager.UpdateChallengeScore(0);
        DataManager.UpdateGameModeStars(4, 0);
        Assert.False(File.Exists(prefs));
        DataManager.UpdateChallengeScore(50);
        DataManager.UpdateGameModeStars(4, 2);
        Assert.True(File.Exists(prefs));

        File.Delete(prefs);
        // A tie or a lower value writes nothing and leaves the stored best at 50.
        DataManager.UpdateChallengeScore(50);
        DataManager.UpdateChallengeScore(49);
        DataManager.UpdateGameModeStars(4, 2);
        DataManager.UpdateGameModeStars(4, 1);
        Assert.False(File.Exists(prefs));
        Assert.Equal(50, DataManager.GetChallengeHighScore());
        DataManager.UpdateGameModeStars(5, 3);
        // Game-mode stars add up across modes: mode 4's 2 and mode 5's 3 make 5.
        Assert.Equal(5, DataManager.GetTotalGameModeStars());

        DataManager.SubmitTableStars(6, 3);
        // Table stars keep the best as well, so a 1 after a 3 leaves 3.
        DataManager.SubmitTableStars(6, 1);
        Assert.Equal(3, DataManager.GetTableStars(6));
    }

    [Fact]
    public void UnlockedTablesAreTheCompletedOnesPlusOneEvenWithNoStars()
    {
        Play.Fresh();
        Assert.Equal(1, DataManager.GetNumberOfUnlockedTables());
        // A table with 0 stars still counts as complete. The unlocked count is the number of
        // complete tables plus one, whichever tables they are, so table 7 alone unlocks 2.
        DataManager.SubmitTableStars(7, 0);
        Assert.True(DataManager.IsTableComplete(7));
        Assert.Equal(2, DataManager.GetNumberOfUnlockedTables());

        for (int table = 1; table <= 12; table++)
        {
            DataManager.SubmitTableStars(table, 1);
        }
        Assert.Equal(13, DataManager.GetNumberOfUnlockedTables());
        Assert.True(DataManager.AreAllLevelsComplete());
    }

    [Fact]
    public void LearningCompletenessChecksTenMultipliersInTheFreeVersionAndTwelveInTheFull()
    {
        Play.Fresh();
        int[] others = Enumerable.Range(1, 12).Except(DataManager.freeTables).ToArray();
        CompleteLearning(DataManager.freeTables.Skip(1).ToArray(), 10);
        // The first free table stops at 9, one short of the 10 multipliers the free version asks
        // for.
        CompleteLearning(new[] { DataManager.freeTables[0] }, 9);
        Assert.False(DataManager.AreSelectedLearningTablesComplete());

        DataManager.CompleteLearning(DataManager.freeTables[0], 10);
        Assert.True(DataManager.AreSelectedLearningTablesComplete());
        Assert.False(DataManager.AreAllLearningTablesComplete());

        // The full version asks for 12 multipliers, so the same progress no longer counts.
        DataManager.isFullVersion = true;
        Assert.False(DataManager.AreSelectedLearningTablesComplete());
        CompleteLearning(DataManager.freeTables, 12);
        Assert.True(DataManager.AreSelectedLearningTablesComplete());

        CompleteLearning(others.Skip(1).ToArray(), 12);
        Assert.False(DataManager.AreAllLearningTablesComplete());
        CompleteLearning(others.Take(1).ToArray(), 12);
        Assert.True(DataManager.AreAllLearningTablesComplete());
        // 12 tables of 12 facts give 144, one star for each fact.
        Assert.Equal(144, DataManager.GetLearningStars());
    }
}
