/*
 * Runs a timed multiplication challenge. A KTProgressBar drains over 50 seconds; a correct answer
 * adds 100 points and refills the bar by 5 seconds, while a wrong one takes 50 points, never going
 * below zero, and drains 10 seconds. Boosters pause the bar, disable wrong answer boxes or skip a
 * question, and all input is ignored once isGameInProgress is false. When the bar empties the
 * score is saved and posted and the completion popup opens; the back button offers the same save
 * before leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ChallengeMode : MonoBehaviour
{
    public KTProgressBar timeBar;
    public Text scoreText;
    public Text questionText;
    public AnswerBox[] answerBoxes;
    public HeadAnimatedAvatar bear;
    public Image correctAnswerOverlay;
    public Image wrongAnswerOverlayPrefab;
    public Booster[] boosters;
    public BadgePopup badePopupPrefab;
    public ChallengeCompletePopup challengeCompletePopupPrefab;

    private const float challengeDuration = 50f;
    private const float pauseDuration = 4f;
    private const int correctAnsScore = 100;
    private const int wrongAnsScore = -50;
    /// <summary>
    /// Seconds of bar time that the bar divides by its 50 second maximum: 5 adds 0.1 of the fill,
    /// 10 removes 0.2.
    /// </summary>
    private const float increaseBarDuration = 5f;
    private const float decreaseBarDuration = 10f;
    private const int maxOperand1 = 12;
    private const int maxOperand2 = 12;

    private int score;
    private QuestionData currentQuestion;
    /// <summary>
    /// Used only for the played time in the analytics event.
    /// </summary>
    private float startTime;

    // dynamically instantiated objects
    private List<Image> wrongAnsImagesList = new List<Image>();

    /// <summary>
    /// Cleared when time runs out; from then on answers are ignored and boosters report unusable,
    /// so no use is counted.
    /// </summary>
    private bool isGameInProgress = true;

    private void Start()
    {
        SoundManager.SharedManager().PlayChallengeMusic();

        // Starting the bar also starts the 50 second countdown to OnTimeEnd.
        timeBar.Init(challengeDuration);
        timeBar.OnProgressBarEmpty += OnTimeEnd;

        for (int i = 0; i < boosters.Length; i++)
        {
            boosters[i].OnUsedBooster += OnBoosterUsed;
        }

        for (int i = 0; i < answerBoxes.Length; i++)
        {
            answerBoxes[i].OnSelectedAnswer += OnSelectedAnswer;
        }

        UpdateScoreText();
        GenerateQuestion();

        startTime = Time.time;
    }

    private void Update()
    {
        // capture android back button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    private void OnDestroy()
    {
        timeBar.OnProgressBarEmpty -= OnTimeEnd;

        for (int i = 0; i < boosters.Length; i++)
        {
            boosters[i].OnUsedBooster -= OnBoosterUsed;
        }

        for (int i = 0; i < answerBoxes.Length; i++)
        {
            answerBoxes[i].OnSelectedAnswer -= OnSelectedAnswer;
        }

        wrongAnsImagesList.Clear();
        wrongAnsImagesList = null;
    }

    private void OnTimeEnd()
    {
        // Unsubscribing first keeps any later completion of the bar's tween from opening a second
        // result popup.
        timeBar.OnProgressBarEmpty -= OnTimeEnd;

        // show results
        isGameInProgress = false;
        bear.gameObject.SetActive(false);
        SoundManager.SharedManager().StopEffectSound();

        // update high scores
        UpdateScoreInAchievements();

        // Created inactive and parented here; Init fills it and then activates it.
        var cPop = Instantiate(challengeCompletePopupPrefab);
        cPop.gameObject.SetActive(false);
        cPop.transform.SetParent(this.transform);
        cPop.GetComponent<RectTransform>().AdjustBounds(false);

        cPop.Init(score);

        LogGameEndEvent();
    }

    private bool OnBoosterUsed(BoosterType boosterType, Booster booster)
    {
        if (isGameInProgress)
        {
            switch (boosterType)
            {
                case BoosterType.kPause:
                    // pause time
                    booster.Disable();
                    SoundManager.SharedManager().PlayTimeTickingSound();

                    // Timed pause: the bar turns white and stops for 4 seconds, and this booster
                    // stays disabled until the bar calls back on resume.
                    timeBar.Pause(pauseDuration, () =>
                    {
                        booster.Enable();
                    });
                    break;
                case BoosterType.kRemove2WrongAns:
                    // Every box whose number is among the wrong answers is dimmed and locked, so
                    // how many go depends on that list; the booster stays disabled until the next
                    // question.
                    var wrongAnswers = currentQuestion.GetWrongAnswers();

                    // remove two wrong answers
                    for (int i = 0; i < answerBoxes.Length; i++)
                    {
                        for (int j = 0; j < wrongAnswers.Length; j++)
                        {
                            if (answerBoxes[i].Answer == wrongAnswers[j])
                            {
                                answerBoxes[i].Disable(true);
                            }
                        }
                    }

                    booster.Disable();
                    SoundManager.SharedManager().PlayWinSound();
                    break;
                case BoosterType.kSkip:
                    // Skipping changes neither score nor time and still costs a use.
                    SoundManager.SharedManager().PlayStarSound();
                    GenerateQuestion();
                    break;
            }

            return true;
        }

        return false;
    }

    private void OnSelectedAnswer(int ans, AnswerBox answerBox)
    {
        if (isGameInProgress)
        {
            var correctAnswer = currentQuestion.GetAnswer();

            // check if correct
            if (ans == correctAnswer)
            {
                // correct
                // display correct image
                correctAnswerOverlay.gameObject.SetActive(true);
                // The overlay marks the chosen box; every box is then locked without dimming so
                // nothing else can be picked during the one-second wait.
                correctAnswerOverlay.transform.position = answerBox.transform.position;

                for (int i = 0; i < answerBoxes.Length; i++)
                {
                    answerBoxes[i].Disable(false);
                }

                // update score
                score += correctAnsScore;
                UpdateScoreText();
                questionText.text = currentQuestion.operand1 + " x " + currentQuestion.operand2 + " = " + ans;

                // update progress bar
                timeBar.IncreaseBar(increaseBarDuration);

                // update face sprite
                bear.SetHappySprite();
                SoundManager.SharedManager().PlayCorrectAnswerSound();

                // disable boseters
                for (int i = 0; i < boosters.Length; i++)
                {
                    // Pause stays usable between questions; the other boosters come back in
                    // GenerateQuestion.
                    if (boosters[i].boosterType != BoosterType.kPause)
                    {
                        boosters[i].Disable();
                    }
                }

                // Invoked by name after 1 second, so renaming CheckForNextQuestion silently stops
                // play from advancing.
                Invoke("CheckForNextQuestion", 1f);
            }
            else
            {
                // wrong
                // display wrong image
                var wrongAnsImage = Instantiate(wrongAnswerOverlayPrefab);

                // to neutralize scale post instantiation since it doesn't take another transform's scale for the above prefab
                wrongAnsImage.transform.SetParent(this.transform);                
                wrongAnsImage.transform.localScale = Vector3.one;

                wrongAnsImage.transform.SetParent(answerBox.transform);
                // Placed at a fixed offset inside the chosen box; the list lets GenerateQuestion
                // destroy all of these marks.
                wrongAnsImage.transform.localPosition = new Vector3(0, -1.7f, 0);
                // Only the chosen box is locked, so the player may try again on the same question.
                answerBox.Disable(false);

                // update score
                score += wrongAnsScore;

                // Example: from 100, two wrong answers give 50 then 0, and a third gives -50,
                // clamped back to 0.
                if (score < 0)
                {
                    score = 0;
                }

                UpdateScoreText();

                // update face sprite
                bear.SetSadSprite();
                timeBar.DecreaseBar(decreaseBarDuration);

                wrongAnsImagesList.Add(wrongAnsImage);
                SoundManager.SharedManager().PlayWrongAnswerSound();
            }
        }

    }

    /// <summary>
    /// The callback runs after the badge popup closes, or at once if no popup is shown.
    /// </summary>
    private void CheckToShowBadgePopup(int currentScore, System.Action Callback)
    {
        // The badge shows at or above the target score; BadgePopup.Init marks it acquired, which
        // is what this check reads on later questions.
        if (currentScore >= DataManager.challengeTargetScore && !DataManager.IsBadgeAcquired(BadgeType.kChallengeScore))
        {
            var bPop = Instantiate(badePopupPrefab);
            bPop.gameObject.SetActive(false);

            bPop.transform.SetParent(this.transform);
            bPop.GetComponent<RectTransform>().AdjustBounds(true);

            bPop.Init(BadgeType.kChallengeScore, Callback);
        }
        else
        {
            Callback();
        }
    }

    private void CheckForNextQuestion()
    {
        // The bar stays stopped while a badge popup is open; ResumeExternal has no effect during a
        // timed pause, whose own resume restarts the bar.
        timeBar.Pause();

        CheckToShowBadgePopup(this.score, () =>
        {
            timeBar.ResumeExternal();
            GenerateQuestion();
        });
    }

    private void GenerateQuestion()
    {
        // Choices are read by box index, so the question must hold at least as many choices as
        // there are answer boxes.
        currentQuestion = new QuestionData(maxOperand1, maxOperand2, true);

        var op1 = currentQuestion.operand1;
        var op2 = currentQuestion.operand2;
        questionText.text = op1 + " x " + op2 + " = _";

        questionText.color = ColorManager.GetTextColor(op1);
        questionText.GetComponent<Outline>().effectColor = ColorManager.GetOutlineColor(op1);

        for (int i = 0; i < answerBoxes.Length; i++)
        {
            // SetAnswer also unlocks and undims boxes locked on the previous question.
            answerBoxes[i].SetAnswer(currentQuestion.choices[i]);
        }

        correctAnswerOverlay.gameObject.SetActive(false);

        // Wrong-answer marks from the previous question are destroyed and the list emptied.
        for (int i = 0; i < wrongAnsImagesList.Count; i++)
        {
            var wrongAnsImage = wrongAnsImagesList[i];
            Destroy(wrongAnsImage.gameObject);
        }

        wrongAnsImagesList.Clear();

        // enable boseters
        for (int i = 0; i < boosters.Length; i++)
        {
            if (boosters[i].boosterType != BoosterType.kPause)
            {
                boosters[i].Enable();
            }
        }
    }

    private void UpdateScoreText()
    {
        scoreText.text = score.ToString();
    }

    private void LogGameEndEvent()
    {
         // Whole seconds, truncated; time spent paused or in popups counts too.
         var tPlayed = (int) (Time.time - startTime);
         AnalyticsManager.LogGameModeEvent("Challenge", tPlayed);
    }

    private void UpdateScoreInAchievements()
    {
        var currentHS = DataManager.GetChallengeHighScore();

        // Only a strictly higher score replaces the stored one, and any positive score is posted,
        // even one below the high score.
        if (score > currentHS)
        {
            DataManager.UpdateChallengeScore(score);
        }

        if (score > 0)
        {
            GameServices.PostChallengeScore(score);
        }
    }

    public void OnBackPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        timeBar.Pause();
        // The bar stops at once and Init removes any BackPopup already open; Yes saves the score,
        // logs and returns to the main menu, while No resumes the bar.
        var backPopup = Instantiate(Resources.Load("BackPopup", typeof(BackPopup))) as BackPopup;

        backPopup.gameObject.SetActive(false);
        backPopup.transform.SetParent(this.transform);

        backPopup.Init(() =>
            {
                UpdateScoreInAchievements();
                LogGameEndEvent();
                SceneSwitcher.LoadScene("MainMenu");
            }, () =>
            {
                timeBar.ResumeExternal();
            });
    }
}
