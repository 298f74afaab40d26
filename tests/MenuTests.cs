/*
 * Drives the menu, settings, achievements, rate button and editor unlock commands as a player
 * would. Most tests reset with Play.Fresh, click buttons by name and wait out fades, then check
 * the screen, DataManager, PlayerPrefs or the printed audio, analytics and url lines. Play.Click
 * and Play.Wait also fail on any engine error. The first test runs the game twice as separate
 * programs that share one prefs file, so a language saved by one run is what the next run starts
 * with.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartAppliesTheSavedLanguageStartsTheMenuMusicAndLogsTheStartOncePerRun()
    {
        // Both runs get this file as prefs, so the German choice saved by the first run is loaded
        // at the start of the second.
        string prefs = Path.GetTempFileName();
        // This run only saves Deutsch; its output is not checked.
        Play.RunProgram(prefs, "click Settings", "wait 1", "click Deutsch", "click Close", "wait 1");

        // Going into Challenge and back out with escape and Yes brings the main menu up again
        // within the same run.
        string printed = Play.RunProgram(prefs, "click Settings", "wait 1", "show", "click Close", "wait 1", "click Challenge", "wait 1", "key escape", "click Yes", "wait 1");

        Assert.Contains("[audio] Sounds/MenuMusic", printed);
        Assert.Contains("Mit der Premium-Version", printed);
        // Exactly one GameStart line: coming back to the menu from Challenge must not log the
        // start a second time.
        Assert.Single(printed.Split("\n"), l => l.StartsWith("[analytics] GameStart"));
        // The language comes from the first run's saved choice, while music keeps its default.
        Assert.Contains("[analytics] GameStart language=de musicOn=True", printed);
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksAndNoKeepsTheMenuWhileYesQuits()
    {
        Play.Fresh();
        Input.PressKey(KeyCode.Escape);
        Play.Wait(0.5f);
        // The half-second wait lets the escape popup appear.
        Assert.True(Play.IsShown("BackPopup(Clone)"));

        Play.Click("No");
        Play.Wait(0.5f);
        Assert.False(Play.IsShown("BackPopup(Clone)"));
        // No only closes the popup; the application keeps running.
        Assert.False(Application.isQuitRequested);

        // Yes is checked in its own process because quitting ends the program. A new temp prefs
        // file gives it default settings.
        string printed = Play.RunProgram(Path.GetTempFileName(), "key escape", "wait 1", "click Yes", "wait 1", "show");
        // Only the text from the first analytics line on is searched, so anything printed before
        // it does not count.
        Assert.DoesNotContain("scene MainMenu", printed.Substring(printed.IndexOf("[analytics]")));
    }
}

public class SettingsTests
{
    [Fact]
    public void SoundAndMusicAreKeptOnCloseAndALanguageSwitchChangesTheTextsAndTheLogo()
    {
        Play.Fresh();
        Play.Click("Settings");
        Play.Wait(1);
        // From a fresh start, one click each turns sound and music off.
        Play.Click("Sound");
        Play.Click("Music");
        Play.Click("Deutsch");

        // The language switch shows while the popup is still open, in the texts and in the logo
        // sprite.
        Assert.StartsWith("Mit der Premium-Version", Play.Text("GoPremium/Description"));
        Assert.Equal("Logo_de", Play.Find<Logo>().GetComponent<Image>().sprite.name);

        Play.Click("Close");
        Play.Wait(1);
        Assert.False(Play.IsShown("SettingsPopup(Clone)"));
        Assert.False(SoundManager.SharedManager().IsSoundOn());
        Assert.False(SoundManager.SharedManager().IsMusicOn());
        // Closing keeps both toggles and stores the language under this key.
        Assert.Equal("de", PlayerPrefs.GetString("LastSavedLanguageKey"));

        // Clears the buffer so that the next check sees only what reopening printed.
        Play.Output();
        Play.Click("Settings");
        Play.Wait(1);
        // With sound off, reopening the settings plays nothing.
        Assert.DoesNotContain("[audio]", Play.Output());
        Assert.False(Play.Find<SettingsPopup>().soundToggle.isOn);
        Assert.False(Play.Find<SettingsPopup>().musicToggle.isOn);
    }

    /// <summary>
    /// Settings, Go Premium, Buy, and Yes to the purchase.
    /// </summary>
    static void BuyPremium()
    {
        Play.Click("Settings");
        Play.Wait(1);
        Play.Click("GoPremium");
        Play.Wait(1);
        // GoPremium closes the settings instead of stacking the premium popups on top of them.
        Assert.False(Play.IsShown("SettingsPopup(Clone)"));
        Play.Click("Buy");
        Play.Wait(1);
        Play.Click("Yes");
        Play.Wait(1);
    }

    [Fact]
    public void ThePremiumPurchaseAnswersUnpaidAndTheInfoPopupComesBack()
    {
        Play.Fresh();
        BuyPremium();

        // Fresh leaves purchases unapproved, so the purchase is declined and the info popup comes
        // back with the full version still locked.
        Assert.True(Play.IsShown("PremiumInfoPopup(Clone)"));
        Assert.False(Play.IsShown("PremiumPurchasePopup(Clone)"));
        Assert.False(DataManager.isFullVersion);
        Assert.False(DataManager.IsFullVersionPurchased());

        Play.Click("Back");
        Play.Wait(1);
        Assert.True(Play.IsShown("GoPremium"));
    }

    [Fact]
    public void AnApprovedPurchaseUnlocksTheFullVersionAndClosesTheSettings()
    {
        Play.Fresh();
        // This is set after Fresh, which resets it to false.
        UnityEngine.Purchasing.UnityPurchasing.TestApprovesPurchases = true;
        BuyPremium();

        Assert.True(DataManager.isFullVersion);
        // Both the runtime flag and the stored purchase change.
        Assert.True(DataManager.IsFullVersionPurchased());
        Assert.False(Play.IsShown("PremiumInfoPopup(Clone)"));
        Assert.False(Play.IsShown("SettingsPopup(Clone)"));

        Play.Click("Settings");
        Play.Wait(1);
        Assert.False(Play.IsShown("GoPremium"));
        // Once the app is bought, the settings show Table12 and no longer offer GoPremium.
        Assert.True(Play.IsShown("Table12"));
    }
}

public class AchievementsTests
{
    [Fact]
    public void TheAchievementsShowTheHighScoreTheStarsTheAcquiredBadgesAndTheInfoNumbers()
    {
        Play.Fresh();
        DataManager.UpdateChallengeScore(1200);
        DataManager.UpdateGameModeStars(1, 3);
        DataManager.UpdateGameModeStars(2, 2);
        DataManager.CompleteLearning(3, 4);
        // Seeds a score of 1200, 3 and 2 stars in modes 1 and 2, one learning fact and one badge.
        DataManager.AcquireBadge(BadgeType.kChallengeScore);

        Play.Click("Achievements");
        Play.Wait(1);
        // The Settings button is gone while the achievements are open, and it is back after Back.
        Assert.False(Play.IsShown("Settings"));
        Assert.Equal("1200", Play.Text("HighScore"));
        // 3 + 2 = 5 mode stars, out of the 36 shown as the total.
        Assert.Equal("5/36", Play.Text("GameModeStars"));
        Assert.Equal("1/144", Play.Text("LearningStars"));
        Assert.True(Play.Find<Badge>().iconObj.activeSelf);
        // Only the acquired badge has its icon active.
        Assert.Equal(new[] { BadgeType.kChallengeScore }, UnityEngine.Object.FindObjectsOfType<Badge>().Where(b => b.iconObj.activeSelf).Select(b => b.badgeType));

        Play.Click("BadgesInfo");
        Assert.Equal("Get 3 stars in tables 1, 2, 5, 10, 3, 4", Play.Text("ThreeStarTables"));
        Assert.Equal("Complete tables 1, 2, 3, 4, 5, 10", Play.Text("CompleteTables"));
        Assert.EndsWith("3500", Play.Text("ScoreAbove"));
        Assert.Contains("50", Play.Text("AnswerQuestions"));
        Assert.Contains("3", Play.Text("WinRounds"));

        // The tick closes the info and returns to the page that shows the high score.
        Play.Click("InfoTick");
        Assert.True(Play.IsShown("HighScore"));
        Play.Click("Back");
        Play.Wait(1);
        Assert.False(Play.IsShown("AchievementsPopup(Clone)"));
        Assert.True(Play.IsShown("Settings"));
    }
}

public class RateTests
{
    [Theory]
    [InlineData(RuntimePlatform.Android, "[url] market://details?id=")]
    [InlineData(RuntimePlatform.IPhonePlayer, "[url] itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=1,2,3,4,5,6,7")]
    [InlineData(RuntimePlatform.LinuxPlayer, null)]
    public void RateOpensTheStoreOnAndroidAndIPhoneAndNothingElsewhere(RuntimePlatform platform, string url)
    {
        Play.Fresh(platform);
        // Drops the output from startup, so that only the click is checked.
        Play.Output();
        Play.Click("Rate");
        string printed = Play.Output();

        if (url == null)
        {
            Assert.DoesNotContain("[url]", printed);
        }
        else
        {
            // The Android link ends with the app identifier, so the identifier is appended to the
            // expected text; the iPhone link is complete as given.
            Assert.Contains(url + (platform == RuntimePlatform.Android ? Application.identifier : ""), printed);
        }
    }
}

public class EditorToolsTests
{
    [Fact]
    public void TheContextMenuItemsUnlockWhatTheySay()
    {
        Play.Fresh();
        Host.Menu("Unlock Selected Tables");
        Assert.True(DataManager.Are3StarsTakenInSelectedTables());
        Assert.False(DataManager.AreAllLevelsComplete());
        // The selected tables get three stars and 7 tables unlock, but not every level counts as
        // complete.
        Assert.Equal(7, DataManager.GetNumberOfUnlockedTables());

        Host.Menu("Unlock All Tables");
        Assert.True(DataManager.Are3StarsTakenInAllTables());
        Assert.Equal(36, DataManager.GetTotalGameModeStars());

        Host.Menu("Unlock Learning Selected Tables");
        Assert.False(DataManager.AreSelectedLearningTablesComplete());
        // The selected-learning unlock leaves 4 x 10 undone; completing it makes the selected
        // learning tables complete.
        Assert.False(DataManager.IsLearningComplete(4, 10));
        DataManager.CompleteLearning(4, 10);
        Assert.True(DataManager.AreSelectedLearningTablesComplete());

        Host.Menu("Unlock Learning All Tables");
        // The all-learning unlock gives 143 stars, yet not all learning tables count as complete.
        Assert.Equal(143, DataManager.GetLearningStars());
        Assert.False(DataManager.AreAllLearningTablesComplete());
    }
}
