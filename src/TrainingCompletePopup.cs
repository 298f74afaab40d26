/*
 * Fills the end-of-training popup from the two counts Training passes in. The first-attempt
 * percentage picks a message key, a bear sprite and a sound. The popup then activates, and the
 * bear is shown only after the PopupShow animation completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingCompletePopup : MonoBehaviour
{
    public Text msgText, wrongAnsText, correctAnsText;
    public Image bearImage;
    public Sprite bearHappySprite, bearNormalSprite, bearSadSprite;

    public void Init(int wrongAnswers, int correctAnswersInFirstAttempt)
    {
        wrongAnsText.text = wrongAnswers.ToString();
        correctAnsText.text = correctAnswersInFirstAttempt.ToString();

        var totalSolved = wrongAnswers + correctAnswersInFirstAttempt;
        // Example: 1 wrong and 9 first-attempt correct gives 9/10, which is 90% and falls in the
        // 85-99 band. The int cast truncates, so 99.9 counts as 99.
        var percentageCorrect = (int)(((float)correctAnswersInFirstAttempt / totalSolved) * 100);

        var msgKey = string.Empty;
        // Bands: 100 is perfect, 85-99 great job, 75-84 almost, and anything below 75 keep trying.
        if(percentageCorrect == 100)
        {
            msgKey = "Training.Perfect";
            bearImage.sprite = bearHappySprite;
            SoundManager.SharedManager().PlayJackpotWinSound();
        }
        else if(percentageCorrect >= 85 && percentageCorrect < 100)
        {
            msgKey = "Training.GreatJob";
            bearImage.sprite = bearHappySprite;
            SoundManager.SharedManager().PlayWinningSound();
        }
        else if(percentageCorrect >= 75 && percentageCorrect < 85)
        {
            msgKey = "Training.Almost";
            bearImage.sprite = bearNormalSprite;
            SoundManager.SharedManager().PlayDisappointingSound();
        }
        else
        {
            msgKey = "Training.KeepTrying";
            bearImage.sprite = bearSadSprite;
            SoundManager.SharedManager().PlayYouLoseSound();
        }

        this.msgText.text = LocalizationManager.GetText(msgKey);

        gameObject.SetActive(true);
        // The bear starts hidden and becomes the popup's first child after the show animation, so
        // the rest of the popup draws over it.
        bearImage.gameObject.SetActive(false);

        if (GetComponentInChildren<PopupShow>())
        {
            // PopupShow is enabled only after the popup itself has been activated.
            GetComponentInChildren<PopupShow>().enabled = true;
            GetComponentInChildren<PopupShow>().OnShowComplete = () =>
            {
                bearImage.transform.SetParent(transform);
                bearImage.transform.SetAsFirstSibling();
                bearImage.gameObject.SetActive(true);
            };
        }
    }

    #region UI related methods

    public void OnBackPressed()
    {
        SceneSwitcher.LoadScene("TrainingModeSelection");
    }

    public void OnRestartPressed()
    {
        // Restarting reloads the Training scene, whose Start rebuilds the questions from
        // TrainingModeSelection.savedData.
        SceneSwitcher.LoadScene("Training");
    }

    #endregion
}
