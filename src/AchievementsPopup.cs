/*
 * Fills an achievements panel from DataManager each time it is enabled and switches between a main
 * view and an info view. The info labels get their numbers only on the first switch to the info
 * view. Closing plays the PopupHide animation, raises OnCloseAchievements with this popup, then
 * destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class AchievementsPopup : MonoBehaviour
{
    public delegate void AchievementsPopupCloseDelegate(AchievementsPopup popup);
    public event AchievementsPopupCloseDelegate OnCloseAchievements;

    public Text challengeHighScoreText;
    public Text gameModeStarsText;
    public Text learningStarsText;

    public Text threeStarTableText;
    public Text completeTablesText;
    public Text scoreAboveText;
    public Text answerQuestionsText;
    public Text winRoundsText;

    // objects
    public GameObject mainPopupObj;
    public GameObject infoPopupObj;
    public GameObject leaderboardsButtonObj;

    /// <summary>
    /// Set once SetNumericalValuesInText has filled the info labels and never reset here, so a
    /// later opening of the info view reuses the filled text.
    /// </summary>
    private bool numericalValuesSet;

    private void OnDestroy()
    {
        // Releases every handler that the opener attached to the close event.
        OnCloseAchievements = null;
    }

    private void OnEnable()
    {
        // Values are read again on every enable, so reopening the panel shows current totals; the
        // denominators are fixed text.
        challengeHighScoreText.text = DataManager.GetChallengeHighScore().ToString();

        // game mode stars
        gameModeStarsText.text = DataManager.GetTotalGameModeStars().ToString() + "/36";

        // learning stars
        learningStarsText.text = DataManager.GetLearningStars() + "/144";

        // popup switching
        ShowMainPopup();
    }

    private void Update()
    {
        // capture android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    private void ShowMainPopup()
    {
        mainPopupObj.SetActive(true);
        infoPopupObj.SetActive(false);
    }

    /// <summary>
    /// These append to the existing label text, so they run only the first time the info view
    /// opens; Aggregate without a seed throws if either table list is empty.
    /// </summary>
    private void SetNumericalValuesInText()
    {
        if (numericalValuesSet)
        {
            return;
        }
        numericalValuesSet = true;

        // Example: a list holding 2, 5 and 7 becomes "2, 5, 7" and is appended after the label's
        // own text.
        string threeStarTablesString = DataManager.threeStarTables.Select(a => a.ToString()).Aggregate((i, j) => i + ", " + j);
        threeStarTableText.text += threeStarTablesString;

        string completeTablesString = DataManager.completeTables.Select(a => a.ToString()).Aggregate((i, j) => i + ", " + j);
        completeTablesText.text += completeTablesString;

        scoreAboveText.text += DataManager.challengeTargetScore;
        // Each token is replaced in place, so it is gone after the first run.
        answerQuestionsText.text = answerQuestionsText.text.Replace("{questions}", DataManager.trainingNumberOfQuestions.ToString());
        winRoundsText.text = winRoundsText.text.Replace("{rounds}", DataManager.twoPlayerWinningRounds.ToString());        
    }

    public void OnLeaderboardPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        GameServices.ShowLeaderboard();
    }

    public void OnBadgesInfoPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        // Toggling both swaps the two views because ShowMainPopup left them in opposite states;
        // the numbers are filled only when the swap ends on the info view.
        infoPopupObj.SetActive(!infoPopupObj.activeSelf);
        mainPopupObj.SetActive(!mainPopupObj.activeSelf);
        if (infoPopupObj.activeSelf)
        {
            SetNumericalValuesInText();
        }
    }

    public void OnBackPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        // Without a PopupHide child nothing happens: the popup stays and no close event is raised.
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(() =>
            {
                if (this.OnCloseAchievements != null)
                {
                    this.OnCloseAchievements(this);
                }

                Destroy(this.gameObject);
            });
        }
    }

    public void OnInfoTickPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        ShowMainPopup();
    }
}
