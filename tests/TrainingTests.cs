/*
 * Covers choosing facts on the training selection screen, playing them in the Training scene, the
 * grading of the complete popup and SavedTrainingData itself. OpenSelection resets the game and
 * clears the static TrainingModeSelection.savedData, which otherwise keeps a choice across visits.
 * The helpers read the choice back from savedData as "AxB" pairs, list the fact buttons that are
 * drawn at full opacity and tap the answer box that holds a given value. Table buttons and fact
 * buttons are clicked by clone index. ToggleTable and ClearAll act on the table currently shown.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TrainingTests
{
    /// <summary>
    /// The main menu afresh, then the training selection as on the first visit of the process.
    /// </summary>
    static TrainingModeSelection OpenSelection()
    {
        Play.Fresh();
        // savedData is static and outlives Play.Fresh, so it is set to null to get the first-visit
        // state.
        TrainingModeSelection.savedData = null;
        Play.Open("Training", "TrainingModeSelection");
        return Play.Find<TrainingModeSelection>();
    }

    static string Chosen()
    {
        // Keeps the order in which the facts were chosen, e.g. "1x3 2x4".
        return string.Join(" ", TrainingModeSelection.savedData.operands.Select(o => o.operand1 + "x" + o.operand2));
    }

    static string[] LitFacts()
    {
        // A fact counts as lit only when its image alpha is exactly 1.
        return Object.FindObjectsOfType<TableDetailButton>().Where(b => b.GetComponent<Image>().color.a == 1).Select(b => b.GetComponentInChildren<Text>().text).ToArray();
    }

    static void Pick(int answer)
    {
        // Clicks the box by its own object name, found through its Answer value rather than its
        // position.
        Play.Click("Answers/" + Object.FindObjectsOfType<AnswerBox>().First(b => b.Answer == answer).name);
    }

    static void LeaveByEscape()
    {
        Input.PressKey(KeyCode.Escape);
        Play.Wait(0.5f);
        Play.Click("Yes");
        Play.Wait(1);
        // Escape followed by Yes must land back on the selection screen.
        Assert.Equal("TrainingModeSelection", Engine.sceneName);
    }

    [Fact]
    public void ChoosingAFactTicksItsTableAndMakesNextPulseUntilItIsUnchosen()
    {
        Button next = OpenSelection().nextButton;
        Assert.False(next.interactable);
        // Table 1 is shown first, so fact button 3 is 1x3.
        Play.Click("TableDetailButton(Clone)#3");
        Play.Wait(0.25f);
        Assert.Equal("1x3", Chosen());
        Assert.True(next.interactable);
        // After a quarter second the pulse has scaled Next above 1.
        Assert.True(next.transform.localScale.x > 1.01f);
        Assert.True(Play.IsShown("SelectedImage_1"));

        Play.Click("TableDetailButton(Clone)#3");
        Assert.Equal("", Chosen());
        Assert.False(next.interactable);
        // Unchoosing the last fact disables Next and resets its scale to exactly one.
        Assert.Equal(Vector3.one, next.transform.localScale);
        Assert.False(Play.IsShown("SelectedImage_1"));
    }

    [Fact]
    public void ToggleTableFlipsTheShownTablesOpenFactsAndClearAllEmptiesEveryTable()
    {
        Button next = OpenSelection().nextButton;
        Play.Click("TableButton(Clone)#2");
        Play.Click("ToggleTable");
        // Toggling table 2 picks only 2x1 to 2x10, because 11 and 12 are locked in the free
        // version.
        Assert.Equal("2x1 2x2 2x3 2x4 2x5 2x6 2x7 2x8 2x9 2x10", Chosen());
        Assert.Equal(10, LitFacts().Length);
        Assert.True(Play.IsShown("SelectedImage_2"));

        Play.Click("ToggleTable");
        Assert.Equal("", Chosen());
        Assert.False(Play.IsShown("SelectedImage_2"));

        Play.Click("ToggleTable");
        Play.Click("TableButton(Clone)#3");
        Play.Click("TableDetailButton(Clone)#4");
        Play.Click("ClearAll");
        Assert.Equal("", Chosen());
        Assert.Empty(LitFacts());
        Assert.False(next.interactable);
        // Button 3 stands for table 5 here, which is why SelectedImage_5 must be gone after
        // ClearAll as well.
        Assert.False(Play.IsShown("SelectedImage_2") || Play.IsShown("SelectedImage_5"));
    }

    [Fact]
    public void TheFreeVersionLocksTheOtherTablesAndTheElevenAndTwelveFactsWhichTheFullVersionOpens()
    {
        OpenSelection();
        Assert.Equal(new[] { 6, 7, 8, 9, 11, 12 }, Object.FindObjectsOfType<TableButton>().Where(b => !b.GetComponent<Button>().interactable).Select(b => b.TableNumber).OrderBy(n => n));
        // On the shown table 1, only the 11 and 12 facts are locked.
        Assert.Equal(new[] { "1 x 11 = 11", "1 x 12 = 12" }, Object.FindObjectsOfType<TableDetailButton>().Where(b => !b.GetComponent<Button>().interactable).Select(b => b.detailText.text));

        Play.Fresh();
        DataManager.PurchaseFullVersion();
        // Sets both the stored purchase and the runtime flag, and clears savedData again, since
        // Fresh does neither.
        DataManager.isFullVersion = true;
        TrainingModeSelection.savedData = null;
        Play.Open("Training", "TrainingModeSelection");
        // Everything is enabled except Next, which stays off while nothing is chosen.
        Assert.All(Object.FindObjectsOfType<Selectable>(), s => Assert.True(s.interactable || s.name == "Next"));
        Play.Click("TableButton(Clone)#7");
        Play.Click("ToggleTable");
        // Button 7 is table 6, and its toggle now picks all twelve facts, 11 and 12 included.
        Assert.Equal(12, TrainingModeSelection.savedData.operands.Count(o => o.operand1 == 6));
    }

    [Fact]
    public void TheChoiceIsBackAfterLeavingTrainingByTheBackKeyOrTheCompletePopup()
    {
        OpenSelection();
        Play.Click("TableDetailButton(Clone)#3");
        Play.Click("TableButton(Clone)#2");
        Play.Click("TableDetailButton(Clone)#4");

        void AssertChoiceIsBack()
        {
            Assert.Equal("1x3 2x4", Chosen());
            // Only 2x4 is lit, because table 2 is the one shown on return.
            Assert.Equal(new[] { "2 x 4 = 8" }, LitFacts());
            Assert.True(Play.IsShown("SelectedImage_1") && Play.IsShown("SelectedImage_2") && !Play.IsShown("SelectedImage_5"));
            Assert.True(Play.Find<TrainingModeSelection>().nextButton.interactable);
        }

        Play.Open("Next", "Training");
        LeaveByEscape();
        AssertChoiceIsBack();

        Play.Open("Next", "Training");
        Pick(3);
        Play.Wait(1.5f);
        // Answering 3 and then 8 finishes both facts, and the wait brings up the complete popup.
        Pick(8);
        Play.Wait(1.5f);
        Play.Open("TrainingCompletePopup(Clone)/Back", "TrainingModeSelection");
        AssertChoiceIsBack();
    }

    [Fact]
    public void TurningTrainingSoundOffMakesTrainingPlayChallengeMusicInsteadOfSpeaking()
    {
        TrainingModeSelection selection = OpenSelection();
        Assert.True(selection.trainingSoundToggle.isOn);
        Play.Click("TableDetailButton(Clone)#7");
        Play.Open("Next", "Training");
        string printed = Play.Output();
        // With training sound on, the question is spoken from its table sound, and no challenge
        // music plays.
        Assert.Contains("[audio] TableSounds/English/1x7=", printed);
        Assert.DoesNotContain("ChallengeMusic", printed);

        LeaveByEscape();
        Play.Click("TrainingSound");
        // The toggle change is held by SoundManager, so the next training run picks it up.
        Assert.False(SoundManager.SharedManager().IsTrainingSoundOn());
        Play.Output();
        Play.Open("Next", "Training");
        Pick(7);
        printed = Play.Output();
        Assert.Contains("[audio] Sounds/ChallengeMusic", printed);
        Assert.Contains("[audio] Sounds/CorrectAnswerSound", printed);
        // With training sound off, training plays challenge music and the answer sound and never
        // speaks a fact.
        Assert.DoesNotContain("TableSounds/", printed);

        LeaveByEscape();
        // The toggle still shows off on return.
        Assert.False(Play.Find<TrainingModeSelection>().trainingSoundToggle.isOn);
    }

    [Fact]
    public void TrainingAsksTheChosenFactsInOrderAndCountsOnlyFirstAttempts()
    {
        OpenSelection();
        Play.Click("TableDetailButton(Clone)#3");
        Play.Click("TableDetailButton(Clone)#1");
        Play.Click("TableButton(Clone)#2");
        // Chosen as 1x3, 1x1, then 2x4; the questions below come in that order, not sorted.
        Play.Click("TableDetailButton(Clone)#4");
        Play.Open("Next", "Training");

        Assert.Equal("1 x 3 = _", Play.Text("Question"));
        Pick(2);
        Pick(3);
        Assert.Equal("1 x 3 = 3", Play.Text("Question"));
        Assert.Equal("1/3", Play.Text("ProgressText"));
        Assert.Equal("0", Play.Text("CorrectAnswers"));
        // A wrong first pick makes the fact count as wrong even though 3 is then picked correctly.
        Assert.Equal("1", Play.Text("WrongAnswers"));
        Play.Wait(1.5f);

        Assert.Equal("1 x 1 = _", Play.Text("Question"));
        Pick(1);
        Assert.Equal("1", Play.Text("CorrectAnswers"));
        Play.Wait(1.5f);

        Assert.Equal("2 x 4 = _", Play.Text("Question"));
        Pick(6);
        Pick(10);
        Pick(8);
        // Two wrong picks on one question still add only one, so the count goes from 1 to 2.
        Assert.Equal("2", Play.Text("WrongAnswers"));
        // Clears the buffer so that the analytics line checked below comes from the end of the
        // round.
        Play.Output();
        Play.Wait(1.5f);

        // 1 correct out of 3 gets the lowest message.
        Assert.Equal("Keep trying, you can do it!", Play.Text("TrainingCompletePopup(Clone)/Message"));
        Assert.Equal("1", Play.Text("TrainingCompletePopup(Clone)/CorrectAnswers"));
        Assert.Equal("2", Play.Text("TrainingCompletePopup(Clone)/WrongAnswers"));
        Assert.Contains("[analytics] GameMode mode=Training", Play.Output());
    }

    [Fact]
    public void FiftyFirstAttemptAnswersInARowAwardTheBadgeBeforeTheNextQuestionIsSpoken()
    {
        OpenSelection();
        for (int i = 1; i <= 6; i++)
        {
            Play.Click("TableButton(Clone)#" + i);
            // Toggling buttons 1 to 6 picks the six free tables, 60 facts in all, which is enough
            // for 50 questions.
            Play.Click("ToggleTable");
        }
        Play.Wait(0.1f);
        Play.Open("Next", "Training");
        Training training = Play.Find<Training>();
        for (int i = 0; i < 50; i++)
        {
            Assert.False(Play.IsShown("BadgePopup(Clone)"));
            // The question reads "a x b = _", so words 0 and 2 are the operands.
            string[] words = training.questionText.text.Split(' ');
            Pick(int.Parse(words[0]) * int.Parse(words[2]));
            // The wait moves to the next question, and no badge may show before the 50th answer.
            Play.Wait(1.05f);
        }

        Assert.True(Play.IsShown("BadgePopup(Clone)"));
        Assert.True(DataManager.IsBadgeAcquired(BadgeType.kTrainingAnswerNInARow));
        Play.Output();
        Play.Click("Remove");
        Play.Wait(0.5f);
        // Only after the badge is removed is the next question spoken.
        Assert.Contains("[audio] TableSounds/", Play.Output());
    }

    [Fact]
    public void TheCompletePopupGradesTheTruncatedFirstAttemptPercentage()
    {
        OpenSelection();
        Play.Click("TableDetailButton(Clone)#1");
        Play.Open("Next", "Training");
        TrainingCompletePopup prefab = Play.Find<Training>().trainingCompletePopupPrefab;

        // Each row gives wrong, correct, the expected message and the expected sound. 0 of 4 wrong
        // is 100%. 17 of 20 is 85%. 849 of 1000 is 84.9%, truncated to 84. 3 of 4 is 75%. 37 of 50
        // is 74%. 0 of 0 falls to the lowest grade.
        var cases = new[]
        {
            (0, 4, "Perfect!", "JackpotWinSound"),
            (3, 17, "Great job!", "WinningSound"),
            (151, 849, "Almost there!", "DisappointingSound"),
            (1, 3, "Almost there!", "DisappointingSound"),
            (13, 37, "Keep trying, you can do it!", "YouLoseSound"),
            (0, 0, "Keep trying, you can do it!", "YouLoseSound"),
        };
        foreach (var (wrong, correct, message, sound) in cases)
        {
            Play.Output();
            TrainingCompletePopup popup = Object.Instantiate(prefab);
            popup.Init(wrong, correct);
            Assert.Equal(message, popup.msgText.text);
            Assert.Contains("[audio] Sounds/" + sound, Play.Output());
            Object.Destroy(popup.gameObject);
            // Destroys each popup and waits, so that only the next instance is live.
            Play.Wait(0.1f);
        }
    }

    [Fact]
    public void SavedTrainingDataKeepsOneEntryAPairIgnoresMissingPairsAndFallsBackToWhite()
    {
        SavedTrainingData data = new SavedTrainingData();
        data.UpdateData(7);
        // No pair is stored for table 7 yet, so the color falls back to white.
        Assert.Equal(Color.white, data.GetTableColor());
        data.AddOperands(7, 2, Color.red);
        data.AddOperands(7, 2, Color.blue);
        data.AddOperands(3, 7, Color.green);
        // Adding 7x2 twice keeps a single entry with the first color, red. Removing 2x7 does
        // nothing, because the pair is ordered.
        data.RemoveOperands(2, 7);
        Assert.Equal(2, data.operands.Count);
        Assert.Equal(Color.red, data.GetTableColor());
        // As the asserts show, IsQuestionSelected matches the first operand: 3x7 counts for 3,
        // while 7x2 does not count for 2.
        Assert.True(data.IsQuestionSelected(3) && !data.IsQuestionSelected(2));

        data.RemoveOperands(7, 2);
        Assert.False(data.IsQuestionSelected(7));
        // Once 7x2 is gone, table 7 has no pair left and is white again, even though 3x7 is still
        // stored.
        Assert.Equal(Color.white, data.GetTableColor());
    }
}
