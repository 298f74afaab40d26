/*
 * Runs a multiplication quiz built from the operands saved by TrainingModeSelection. Start turns
 * them into QuestionData and reverses the list, and ShowQuestion takes from the end, so questions
 * appear in saved order. A correct pick is counted and the next question is scheduled after the
 * spoken answer or one second. A wrong pick marks and disables its box. When no questions remain,
 * EndGame shows the completion popup and logs the elapsed time, and a streak badge may appear
 * between questions before the next question's audio plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Training : MonoBehaviour
{
    /// <summary>
    /// Pending questions, stored in reverse order; the next one is always removed from the end.
    /// </summary>
    private List<QuestionData> questions = new List<QuestionData>();
    private QuestionData currentQuestion;

    private List<Image> wrongAnsImagesList = new List<Image>();

    public Image progressImage;
    public Text questionText, progressText, wrongAnsText, correctAnsText;
    public AnswerBox[] answerBoxes;
    public Image correctAnswerOverlay;
    public Image wrongAnswerOverlayPrefab;
    public HeadAnimatedAvatar bear;
    public TrainingCompletePopup trainingCompletePopupPrefab;
    public BadgePopup badgePopupPrefab;

    bool isGameInProgress = true;
    /// <summary>
    /// Cleared by the first wrong pick on a question, so only that miss counts toward wrongAnswers,
    /// and a later correct pick is not counted as first-attempt.
    /// </summary>
    bool isFirstAttemptOnQuestion = true;
    /// <summary>
    /// Set once the streak reaches trainingNumberOfQuestions and never cleared here.
    /// </summary>
    bool hasMetBadgeEarnCondition;
    bool shouldPlaySound;

    int correctAnswers, wrongAnswers, correctAnswersInFirstAttempt, correctAnswersInARow;
    int maxQuestions;

    float progressFillVal;

    float startTime;

    void Start()
    {
        SoundManager.SharedManager().StopMusic();
        shouldPlaySound = TrainingModeSelection.savedData.ShouldPlaySound;
        // When voice audio is off, challenge music plays instead; when it is on, questions and
        // answers are spoken through this object's AudioSource.
        if (!shouldPlaySound)
        {
            SoundManager.SharedManager().PlayChallengeMusic();
        }

        var data = TrainingModeSelection.savedData;
        for(int i=0; i<data.operands.Count; i++)
        {
            Operands ops = data.operands[i];
            var operand1 = ops.operand1;
            var operand2 = ops.operand2;
            var color = ops.color;

            var questionData = new QuestionData(operand1, operand2, false);
            questionData.SetColor(color);

            questions.Add(questionData);
        }

        // Example: saved operands A, B, C become C, B, A here, and ShowQuestion takes A first.
        questions.Reverse();
        maxQuestions = questions.Count;
        // Each correct answer adds 1/maxQuestions to the progress fill; with 8 questions that is
        // 0.125, which reaches 1 after all 8. With no saved operands, ShowQuestion goes straight
        // to EndGame.
        progressFillVal = 1.0f / maxQuestions;

        ShowQuestion();

        for (int i = 0; i < answerBoxes.Length; i++)
        {
            answerBoxes[i].OnSelectedAnswer += OnSelectedAnswer;
        }

        UpdateProgressText();
        UpdateCorrectAnsText();
        UpdateWrongAnsText();

        // Read by LogGameEndEvent both when the quiz finishes and when the player leaves early.
        startTime = Time.time;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }

    void OnDestroy()
    {
        questions.Clear();
        questions = null;
    }

    void CheckToShowBadgePopup(Action Callback)
    {
        // The popup appears only if the badge is not already owned. Otherwise the callback runs at
        // once; in the popup case it is passed to the popup's Init.
        if (hasMetBadgeEarnCondition && !DataManager.IsBadgeAcquired(BadgeType.kTrainingAnswerNInARow))
        {
            var badge = Instantiate(badgePopupPrefab);
            badge.gameObject.SetActive(false);
            badge.transform.SetParent(transform);
            RectTransformExtension.AdjustBounds(badge.GetComponent<RectTransform>(), true);
            badge.Init(BadgeType.kTrainingAnswerNInARow, Callback);
        }
        else
        {
            Callback();
        }
    }

    void UpdateProgressText()
    {
        progressText.text = correctAnswers + "/" + maxQuestions;
    }

    void UpdateCorrectAnsText()
    {
        correctAnsText.text = correctAnswersInFirstAttempt.ToString();
    }

    void UpdateWrongAnsText()
    {
        wrongAnsText.text = wrongAnswers.ToString();
    }

    void OnSelectedAnswer(int ans, AnswerBox answerBox)
    {
        if (isGameInProgress)
        {
            var answer = currentQuestion.GetAnswer();
            if (ans == answer)
            {
                correctAnswerOverlay.gameObject.SetActive(true);
                correctAnswerOverlay.transform.position = answerBox.transform.position;

                // All boxes are disabled on a correct pick, so none can be picked while the answer
                // is shown.
                for (int i = 0; i < answerBoxes.Length; i++)
                {
                    answerBoxes[i].Disable(false);
                }

                if (isFirstAttemptOnQuestion)
                {
                    correctAnswersInFirstAttempt++;
                    correctAnswersInARow++;

                    // Example: with trainingNumberOfQuestions at 5, five first-attempt correct
                    // answers in a row set the flag. A later wrong pick resets the streak to 0 but
                    // leaves the flag set.
                    if(correctAnswersInARow >= DataManager.trainingNumberOfQuestions)
                    {
                        hasMetBadgeEarnCondition = true;
                    }
                }

                correctAnswers++;
                UpdateProgressText();                
                UpdateCorrectAnsText();

                questionText.text = currentQuestion.operand1 + " x " + currentQuestion.operand2 + " = " + ans;
                progressImage.fillAmount += progressFillVal;                
                bear.SetHappySprite();

                // PlayAnswer returns -1 when voice audio is off, which becomes a fixed one-second
                // pause before the next question.
                var time = PlayAnswer();

                if(time == -1)
                {
                    time = 1.0f;
                }

                // Invoke finds the method by its name string, so renaming ShowQuestion would stop
                // the quiz from advancing without any compile error.
                Invoke("ShowQuestion", time);
            }
            else
            {
                var img = Instantiate(wrongAnswerOverlayPrefab);
                // The overlay is parented here first and its scale reset, then it is moved under
                // the answer box at a fixed local offset.
                img.transform.SetParent(transform);
                img.transform.localScale = Vector3.one;
                img.transform.SetParent(answerBox.transform);

                img.transform.localPosition = new Vector3(0, -3.8f, 0);
                answerBox.Disable(false);
                bear.SetSadSprite();

                SoundManager.SharedManager().PlayWrongAnswerSound();

                // Kept so ShowQuestion can destroy every wrong-pick marker when it moves on.
                wrongAnsImagesList.Add(img);

                if (isFirstAttemptOnQuestion)
                {
                    wrongAnswers++;
                    isFirstAttemptOnQuestion = false;
                }

                StopSound();
                correctAnswersInARow = 0;
                UpdateWrongAnsText();
            }
        }
    }

    void ShowQuestion()
    {
        if (questions.Count > 0)
        {
            isFirstAttemptOnQuestion = true;

            // The last element is the earliest saved question still pending, because of the
            // reversal in Start.
            var index = questions.Count - 1;
            var question = questions[index];
            questions.Remove(question);

            currentQuestion = question;

            var op1 = question.operand1;
            var op2 = question.operand2;

            questionText.text = op1 + " x " + op2 + " = _";
            questionText.color = question.color;
            questionText.GetComponent<Outline>().effectColor = ColorManager.GetOutlineColor(op1);

            for (int i = 0; i < answerBoxes.Length; i++)
            {
                // choices is indexed per answer box, so it needs at least as many entries as
                // answerBoxes.
                answerBoxes[i].SetAnswer(question.choices[i]);
            }

            correctAnswerOverlay.gameObject.SetActive(false);

            for (int i = 0; i < wrongAnsImagesList.Count; i++)
            {
                var img = wrongAnsImagesList[i];
                Destroy(img.gameObject);
            }
            wrongAnsImagesList.Clear();

            // Once the streak has reached trainingNumberOfQuestions, the badge check runs and
            // PlayQuestion waits for its callback; otherwise the question audio plays at once.
            if (isFirstAttemptOnQuestion)
            {
                if(correctAnswersInARow >= DataManager.trainingNumberOfQuestions)
                {
                    CheckToShowBadgePopup(() => 
                    {
                        PlayQuestion();
                    });
                }
                else
                {
                    PlayQuestion();
                }
            }
            else
            {
                PlayQuestion();
            }
        }
        else
        {
            EndGame();
        }
    }

    void EndGame()
    {
        bear.gameObject.SetActive(false);

        var popup = Instantiate(trainingCompletePopupPrefab);
        popup.gameObject.SetActive(false);
        popup.transform.SetParent(transform);
        RectTransformExtension.AdjustBounds(popup.GetComponent<RectTransform>(), false);

        // The popup receives first-attempt results, not the total number of correct picks.
        popup.Init(wrongAnswers, correctAnswersInFirstAttempt);

        LogGameEndEvent();
    }

    void PlayQuestion()
    {
        if (!shouldPlaySound) return;

        GetComponent<AudioSource>().Stop();
        var clip = Resources.Load(GetAudioClipPath(), typeof(AudioClip)) as AudioClip;
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();
    }

    float PlayAnswer()
    {
        if (!shouldPlaySound)
        {            
            SoundManager.SharedManager().PlayCorrectAnswerSound();
            return -1;
        }

        GetComponent<AudioSource>().Stop();
        // The answer clip path is the question path with the product appended; for 3 x 4, that is
        // the question path followed by 12.
        var clip = Resources.Load(GetAudioClipPath() + (currentQuestion.operand1 * currentQuestion.operand2), typeof(AudioClip)) as AudioClip;
        GetComponent<AudioSource>().clip = clip;
        GetComponent<AudioSource>().Play();

        // The clip length sets how long OnSelectedAnswer waits before showing the next question.
        return clip.length;
    }

    void StopSound()
    {
        if(!shouldPlaySound)
        {
            return;
        }
        GetComponent<AudioSource>().Stop();
    }

    string GetAudioClipPath()
    {        
        return LocalizationManager.GetQuestionSoundPath(currentQuestion.operand1, currentQuestion.operand2);
    }

    void LogGameEndEvent()
    {
        // Elapsed time is truncated to whole seconds.
        var time = (int)(Time.time - startTime);
        AnalyticsManager.LogGameModeEvent("Training", time);
    }

    public void OnBackPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        var backPopup = Instantiate(Resources.Load("BackPopup", typeof(BackPopup))) as BackPopup;
        backPopup.gameObject.SetActive(false);
        backPopup.transform.SetParent(transform);

        // Confirming logs the session and returns to the selection scene; the second callback does
        // nothing, so the quiz simply continues.
        backPopup.Init(() =>
        {
            LogGameEndEvent();
            SceneSwitcher.LoadScene("TrainingModeSelection");
        },() => { });
    }
}
