/*
 * Plays the two-player mode through its two PlayerArea halves. Answer reads the question "a x b"
 * shown to a player and taps that player's first answer box that is right, or wrong, as asked. The
 * tests check that both halves ask the same question, that a right answer scores one and a wrong
 * one takes one away, that the first player to reach five wins, and how wins and the badge are
 * counted.
 */
using System;
using Xunit;

public class TwoPlayerTests
{
    static PlayerArea Area(int player)
    {
        TwoPlayer game = Play.Find<TwoPlayer>();
        return player == 1 ? game.player1Area : game.player2Area;
    }

    /// <summary>
    /// Taps the first of the player's answer boxes that is right, or wrong, for the question shown.
    /// </summary>
    static void Answer(int player, bool right)
    {
        PlayerArea area = Area(player);
        string[] words = area.questionText.text.Split(' ');
        int product = int.Parse(words[0]) * int.Parse(words[2]);
        // Boxes are named from Answer1, so the zero-based index is shifted by one.
        Play.Click("Player" + player + "/GamePlay/Answers/Answer" + (Array.FindIndex(area.answerBoxes, b => (b.Answer == product) == right) + 1));
    }

    [Fact]
    public void BothPlayersGetTheSameQuestionsScorePlusAndMinusOneAndTheFirstToFiveWins()
    {
        Play.Fresh();
        Play.Open("TwoPlayer", "TwoPlayer");
        for (int round = 1; round <= 5; round++)
        {
            Assert.Equal(Area(1).questionText.text, Area(2).questionText.text);
            if (round <= 2)
            {
                Answer(1, false);
                Assert.Equal("0", Area(1).scoreText.text);
                // At zero a wrong answer leaves the score at 0, and in round 2 it takes 1 back
                // down to 0.
                Assert.Equal(0.2f, Area(1).filledProgressImage.fillAmount, 0.001f);
            }
            Answer(2, true);
            Assert.Equal(round.ToString(), Area(2).scoreText.text);
            if (round < 5)
            {
                Answer(1, true);
            }
            // The wait lets the next question come up once both players have answered.
            Play.Wait(1.1f);
        }

        Assert.Equal(1f, Area(2).filledProgressImage.fillAmount, 0.001f);
        // Player 1 ends on 3: two rounds of wrong then right, then two right.
        Assert.Equal("3", Area(1).scoreText.text);
        Assert.Equal("Too bad! Try again!", Area(1).questionText.text);
        Assert.Equal("You win!", Area(2).questionText.text);
        Assert.False(Area(1).gamePlayObj.activeSelf);
        // The winner's final score shows the single win so far.
        Assert.Equal("1", Area(2).finalScoreText.text);
        Assert.Equal(0, DataManager.GetDoublePlayerWinCount(1));
        Assert.Equal(1, DataManager.GetDoublePlayerWinCount(2));
    }

    [Fact]
    public void ThreeWinsOfOnePlayerShowTheBadgeOnceAndOnlyTheFirstOfTwoFinishersWins()
    {
        Play.Fresh();
        Play.Open("TwoPlayer", "TwoPlayer");
        for (int game = 1; game <= 4; game++)
        {
            for (int round = 0; round < 5; round++)
            {
                Answer(1, true);
                // Player 1 answers first in every round, so it reaches five first and wins each
                // game even though player 2 also answers right.
                Answer(2, true);
                Play.Wait(1.1f);
            }
            Assert.Equal(game, DataManager.GetDoublePlayerWinCount(1));
            Assert.Equal(0, DataManager.GetDoublePlayerWinCount(2));
            // The badge popup shows only at the third win; the fourth win keeps the badge without
            // showing it again.
            Assert.Equal(game == 3, Play.IsShown("BadgePopup(Clone)"));
            Assert.Equal(game >= 3, DataManager.IsBadgeAcquired(BadgeType.kTwoPlayerWinRounds));
            Play.Open("Player1/GameComplete/Restart", "TwoPlayer");
        }
    }
}
