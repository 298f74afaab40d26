/*
 * End-of-challenge result screen: Init shows the final and stored high scores, activates itself
 * and starts its PopupShow animation, and its buttons load the menu or challenge scene or open the
 * leaderboard.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeCompletePopup : MonoBehaviour
{
    public Text newScoreText;
    public Text highScoreText;
    public GameObject leaderboardButtonObj;

    private void Update()
    {
        // capture android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnGoToMainMenuPressed();
        }
    }

    public void Init(int currentScore)
    {
        // ChallengeMode saves a higher score before calling Init, so this already includes the
        // current run.
        var highScore = DataManager.GetChallengeHighScore();

        SoundManager.SharedManager().StopMusic();
        newScoreText.text = currentScore.ToString();
        highScoreText.text = highScore.ToString();
        this.gameObject.SetActive(true);

        // A missing PopupShow child just skips the show animation.
        if (GetComponentInChildren<PopupShow>())
        {
            GetComponentInChildren<PopupShow>().enabled = true;
        }

        SoundManager.SharedManager().PlayChallengeCompleteSound();
    }

    public void OnGoToMainMenuPressed()
    {
        SceneSwitcher.LoadScene("MainMenu");        
    }

    public void OnPlayAgainPressed()
    {
        SceneSwitcher.LoadScene("Challenge");
    }

    public void OnLeaderboardsPressed()
    {
        GameServices.ShowLeaderboard();
    }
}
