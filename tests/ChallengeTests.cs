/*
 * Drives the Challenge scene through the Play helper and checks the results with xUnit. A scene
 * test starts with StartChallenge, taps named buttons and lets game time pass with Play.Wait. It
 * then reads the score text, the time bar's fill and colour, the bear's head sprite, the booster
 * counts and the stored high score. Answer taps by value: it works out the product from the
 * question text and finds the box that holds it, so no test depends on where the right answer
 * lands. The last test builds QuestionData directly and samples it through Drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    static ChallengeMode StartChallenge()
    {
        Play.Fresh();
        Play.Open("Challenge", "Challenge");
        return Play.Find<ChallengeMode>();
    }

    static int Product(ChallengeMode mode)
    {
        // The operands are the first and third space-separated words, and the question ends in "=
        // _" until it is answered.
        string[] words = mode.questionText.text.Split(' ');
        return int.Parse(words[0]) * int.Parse(words[2]);
    }

    /// <summary>
    /// Taps the first answer box that is right, or wrong, for the question shown.
    /// </summary>
    static void Answer(ChallengeMode mode, bool right)
    {
        int product = Product(mode);
        // FindIndex is 0-based while the buttons run from Answer1 to Answer4, hence the +1. With
        // right false, this taps the first box whose answer differs from the product.
        Play.Click("Answers/Answer" + (Array.FindIndex(mode.answerBoxes, b => (b.Answer == product) == right) + 1));
    }

    /// <summary>
    /// Each wrong answer takes 0.1 of the bar, and a wrong answer at a score of 0 leaves the score
    /// at 0.
    /// </summary>
    [Fact]
    public void RightAnswerScoresAHundredAndAddsTimeWrongOneTakesFiftyNeverBelowZeroAndTime()
    {
        ChallengeMode mode = StartChallenge();
        Image fill = mode.timeBar.filledImage;
        HeadAnimatedAvatar bear = mode.bear;

        float before = fill.fillAmount;
        Answer(mode, false);
        Answer(mode, false);
        Assert.Equal("0", mode.scoreText.text);
        Assert.Equal(before - 0.2f, fill.fillAmount, 0.005f);
        Assert.Same(bear.sadSprite, bear.headImage.sprite);

        Play.Wait(0.6f);
        before = fill.fillAmount;
        Answer(mode, true);
        // This wrong answer is tapped while the answered question still shows its product, so it
        // counts for nothing: the score stays 100 and the bar keeps just the right answer's 0.1
        // gain.
        Answer(mode, false);
        Assert.Equal("100", mode.scoreText.text);
        Assert.Equal(before + 0.1f, fill.fillAmount, 0.005f);
        Assert.EndsWith("= " + Product(mode), mode.questionText.text);

        // The happy face restarts the timer that the sad one set.
        Play.Wait(0.6f);
        Assert.DoesNotContain("_", mode.questionText.text);
        Assert.Same(bear.happySprite, bear.headImage.sprite);
        Play.Wait(0.5f);
        Assert.Same(bear.normalSprite, bear.headImage.sprite);
        Assert.EndsWith("= _", mode.questionText.text);
        Answer(mode, false);
        Assert.Equal("50", mode.scoreText.text);
    }

    /// <summary>
    /// Each booster has two uses. A Pause tap while the pause runs spends none, and the bar stays
    /// white and still for 4 s before it turns green and runs down again.
    /// </summary>
    [Fact]
    public void PauseRemoveTwoAndSkipBoostersWorkTwiceEachAndThenDoNothing()
    {
        ChallengeMode mode = StartChallenge();
        Image fill = mode.timeBar.filledImage;

        Play.Click("Pause");
        float held = fill.fillAmount;
        Play.Click("Pause");
        Assert.Equal("1", Play.Text("Pause/Count"));
        Play.Wait(3.9f);
        Assert.Equal(Color.white, fill.color);
        Assert.Equal(held, fill.fillAmount);
        Play.Wait(0.2f);
        Assert.Equal(Color.green, fill.color);
        Assert.True(fill.fillAmount < held);
        Play.Click("Pause");
        Play.Wait(4.1f);
        Play.Click("Pause");
        Assert.Equal("0", Play.Text("Pause/Count"));
        Assert.NotEqual(Color.white, fill.color);

        Play.Click("RemoveTwo");
        // The repeat tap on the same question spends nothing: two wrong boxes are dimmed and one
        // use remains.
        Play.Click("RemoveTwo");
        AnswerBox[] dimmed = mode.answerBoxes.Where(b => b.GetComponent<Image>().color.a < 1).ToArray();
        Assert.Equal(2, dimmed.Length);
        Assert.DoesNotContain(dimmed, b => b.Answer == Product(mode));
        Assert.Equal("1", Play.Text("RemoveTwo/Count"));

        Play.Click("Skip");
        Assert.Equal("1", Play.Text("Skip/Count"));
        Assert.All(mode.answerBoxes, b => Assert.Equal(1f, b.GetComponent<Image>().color.a));
        Play.Click("RemoveTwo");
        Play.Click("Skip");
        string question = mode.questionText.text;
        // Both boosters are spent, so these taps neither dim boxes nor change the question.
        Play.Click("RemoveTwo");
        Play.Click("Skip");
        Assert.Equal("0", Play.Text("RemoveTwo/Count"));
        Assert.Equal("0", Play.Text("Skip/Count"));
        Assert.Equal(question, mode.questionText.text);
        Assert.All(mode.answerBoxes, b => Assert.Equal(1f, b.GetComponent<Image>().color.a));
    }

    [Fact]
    public void WhenTheTimeRunsOutThePopupShowsTheScoreTheHighScoreIsStoredAndTapsDoNothing()
    {
        ChallengeMode mode = StartChallenge();
        // The full bar, though the right answer went past it, runs down over the 50 s.
        Answer(mode, true);
        Play.Wait(49.5f);
        Assert.False(Play.IsShown("ChallengeCompletePopup(Clone)"));
        Play.Wait(1f);
        Assert.True(Play.IsShown("ChallengeCompletePopup(Clone)"));
        Assert.Equal("100", Play.Text("NewScore"));
        Assert.Equal("100", Play.Text("HighScore"));
        Assert.Equal(100, DataManager.GetChallengeHighScore());
        Assert.Contains("[analytics] GameMode", Play.Output());

        // After the end, answers and Skip are ignored: the score stays 100 and Skip keeps both its
        // uses.
        Answer(mode, true);
        Play.Click("Skip");
        Assert.Equal("100", mode.scoreText.text);
        Assert.Equal("2", Play.Text("Skip/Count"));

        // PlayAgain reloads the scene, and the new ChallengeMode starts from a score of 0.
        Play.Open("PlayAgain", "Challenge");
        Assert.Equal("0", Play.Find<ChallengeMode>().scoreText.text);
    }

    [Fact]
    public void ProgressBarHoldsWhiteWhilePausedRunsDownToMinValAndKeepsItsFillInRange()
    {
        StartChallenge();
        KTProgressBar bar = Play.Find<KTProgressBar>();
        Image fill = bar.filledImage;
        int resumed = 0;
        int emptied = 0;
        bar.OnProgressBarEmpty += () => emptied++;

        // DecreaseBar and IncreaseBar take seconds of the 50 s bar. So 5 s taken during the pause
        // removes 0.1 at once, and the callback runs only when the 4 s are up.
        bar.Pause(4f, () => resumed++);
        float held = fill.fillAmount;
        Play.Wait(2f);
        bar.DecreaseBar(5f);
        Play.Wait(1.9f);
        Assert.Equal(Color.white, fill.color);
        Assert.Equal(held - 0.1f, fill.fillAmount, 0.0001f);
        Assert.Equal(0, resumed);
        Play.Wait(0.2f);
        Assert.Equal(Color.green, fill.color);
        Assert.Equal(1, resumed);
        Assert.True(fill.fillAmount < held - 0.1f);

        // 30 s would add 0.6, but the fill stops at 1.
        bar.IncreaseBar(30f);
        Assert.Equal(1f, fill.fillAmount);

        // A fill of 0.2 runs down over 0.2 of the 50 s.
        bar.DecreaseBar(40f);
        Play.Wait(9.8f);
        Assert.Equal(0, emptied);
        // OnProgressBarEmpty fires once, between 9.8 and 10.1 s, and leaves the fill at minVal; a
        // further decrease cannot take it lower.
        Play.Wait(0.3f);
        Assert.Equal(1, emptied);
        Assert.Equal(bar.minVal, fill.fillAmount, 0.0001f);

        bar.DecreaseBar(100f);
        Assert.Equal(bar.minVal, fill.fillAmount);
    }

    /// <summary>
    /// The bar is green above three quarters, blue down to a quarter and red below. From a bar near
    /// full, 13 s leaves about 0.74 (blue), 25 s more about 0.24 (red), +5 s about 0.34 (blue) and
    /// +25 s about 0.84 (green). Each 0.1 s wait costs only 0.002.
    /// </summary>
    [Fact]
    public void ProgressBarColourStepsDownAndBackUpAtAQuarterAndThreeQuartersOfTheFill()
    {
        StartChallenge();
        KTProgressBar bar = Play.Find<KTProgressBar>();
        Image fill = bar.filledImage;
        Color blue = new Color(65f / 255f, 137f / 255f, 200f / 255f);

        bar.DecreaseBar(13f);
        Play.Wait(0.1f);
        Assert.Equal(blue, fill.color);
        bar.DecreaseBar(25f);
        Play.Wait(0.1f);
        Assert.Equal(Color.red, fill.color);
        bar.IncreaseBar(5f);
        Play.Wait(0.1f);
        Assert.Equal(blue, fill.color);
        bar.IncreaseBar(25f);
        Play.Wait(0.1f);
        Assert.Equal(Color.green, fill.color);
    }

    [Fact]
    public void PauseBoosterHoldsTheBarWhenTheNextQuestionComesAndRunsItDownOnceAfterAnswersInThePause()
    {
        ChallengeMode mode = StartChallenge();
        Image fill = mode.timeBar.filledImage;
        Answer(mode, true);
        Play.Click("Pause");
        float held = fill.fillAmount;
        Play.Wait(2f);
        // The next question has come during the pause, yet the bar stays held.
        Assert.EndsWith("= _", mode.questionText.text);
        Assert.Equal(held, fill.fillAmount);

        // Two wrong answers in the pause leave one run-down, from the lowered fill.
        int product = Product(mode);
        foreach (int box in Enumerable.Range(1, 4).Where(i => mode.answerBoxes[i - 1].Answer != product).Take(2))
        {
            Play.Click("Answers/Answer" + box);
        }
        held = fill.fillAmount;
        // 2 s of pause remain, then the bar runs for held times 50 s. For example, with held at
        // 0.5 the popup must come between 26.8 and 27.2 s from here.
        Play.Wait(2f + held * 50f - 0.2f);
        Assert.False(Play.IsShown("ChallengeCompletePopup(Clone)"));
        Play.Wait(0.4f);
        Assert.True(Play.IsShown("ChallengeCompletePopup(Clone)"));
        Assert.Equal(mode.timeBar.minVal, fill.fillAmount, 0.0001f);
    }

    /// <summary>
    /// The stored 150 outlasts this round's 100, and the 100 is still reported. 0.4 s after Yes the
    /// old scene is mid-fade, and by 0.6 s the menu has loaded with the same SoundManager and
    /// LanguageManager objects.
    /// </summary>
    [Fact]
    public void BackYesKeepsTheBetterScoreAndFadesToBlackBeforeLoadingTheMenuKeepingKeptObjects()
    {
        ChallengeMode mode = StartChallenge();
        DataManager.UpdateChallengeScore(150);
        Func<GameObject> sound = () => UnityEngine.Object.FindObjectsOfType<GameObject>().Single(g => g.name == "SoundManager");
        GameObject soundManager = sound();
        LanguageManager language = Play.Find<LanguageManager>();
        Answer(mode, true);
        Input.PressKey(KeyCode.Escape);
        Play.Wait(0.5f);
        Play.Click("Yes");
        Play.Wait(0.4f);

        Assert.Equal("Challenge", Engine.sceneName);
        Assert.InRange(Play.Find<SceneSwitchingCanvas>().backgroundImage.color.a, 0.1f, 0.9f);
        Play.Wait(0.2f);
        Assert.Equal("MainMenu", Engine.sceneName);
        Assert.Equal(150, DataManager.GetChallengeHighScore());
        Assert.Contains("[social] report score 100", Play.Output());
        Assert.Same(soundManager, sound());
        Assert.Same(language, Play.Find<LanguageManager>());
    }

    [Fact]
    public void QuestionsHoldTheAnswerAndShiftedWrongOnesAndDrawOnlyThePlayableTables()
    {
        Play.Fresh();
        // A fixed seed makes the random draws the same on every run.
        UnityEngine.Random.InitState(1);
        QuestionData question = new QuestionData(7, 12, false);
        Assert.Equal(84, question.GetAnswer());
        // The wrong choices step down from the answer by the first operand: 84 minus 7, 14 and 21.
        // For 7 times 1, where stepping down would reach 0, they step up instead, to 14, 21 and
        // 28.
        Assert.Equal(new[] { 63, 70, 77, 84 }, question.choices.OrderBy(c => c));
        Assert.Equal(new[] { 7, 14, 21, 28 }, new QuestionData(7, 1, false).choices.OrderBy(c => c));
        for (int i = 0; i < 10; i++)
        {
            // Each call picks two different choices out of the three wrong ones.
            int[] wrong = question.GetWrongAnswers();
            Assert.Equal(2, wrong.Distinct().Count());
            Assert.All(wrong, w => Assert.Contains(w, new[] { 63, 70, 77 }));
        }

        // In the free version the first operand comes from freeTables and the second from 1 to 10.
        // In the full version the first also runs from 1 to 10, and 12 joins both operands once it
        // is selected.
        Assert.Equal(DataManager.freeTables.OrderBy(t => t), Drawn(q => q.operand1));
        Assert.Equal(Enumerable.Range(1, 10), Drawn(q => q.operand2));
        DataManager.isFullVersion = true;
        Assert.Equal(Enumerable.Range(1, 10), Drawn(q => q.operand1));
        DataManager.SetTableSelected(12, true);
        Assert.Equal(Enumerable.Range(1, 10).Append(12), Drawn(q => q.operand1));
        Assert.Equal(Enumerable.Range(1, 10).Append(12), Drawn(q => q.operand2));
    }

    /// <summary>
    /// Builds 400 questions and returns the distinct values of one operand in order. 400 draws make
    /// it all but certain that every allowed value shows up.
    /// </summary>
    static IEnumerable<int> Drawn(Func<QuestionData, int> operand)
    {
        return Enumerable.Range(0, 400).Select(i => operand(new QuestionData(12, 12, true))).Distinct().OrderBy(n => n).ToArray();
    }
}
