/*
 * Runs one player's half of a two-player multiplication race. Init subscribes to the answer boxes,
 * sets up the progress bar and asks for the first question through OnGetNextQuestion. Each pick
 * then goes through OnSelectedAnswer, which changes the score, the bar and the box states. A
 * correct pick schedules ShowQuestion one second later, and ShowQuestion either loads the next
 * question or raises OnGameComplete once the score reaches 5. The owner then calls EndGame(bool),
 * which stops input and any pending question and switches to the result panel. OnGetNextQuestion
 * needs a subscriber before Init, because ShowQuestion calls it directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerArea : MonoBehaviour
{
    public delegate void PlayerGameCompleteDelegate(int playerNum);
    public delegate QuestionData PlayerQuestionGetDelegate(int questionIndex);

    public event PlayerGameCompleteDelegate OnGameComplete;
    public event PlayerQuestionGetDelegate OnGetNextQuestion;

    public BadgePopup        badgePopupPrefab;
    public GameObject        gameCompleteObj;
    public GameObject        gamePlayObj;
    public int               playerNumber;
    public Image             filledProgressImage;
    public Text              scoreText;
    public Text              finalScoreText;
    public Text              questionText;
    public AnswerBox[]       answerBoxes;
    public Image             wrongAnswerOverlayPrefab;
    public int               scoreIncDec    = 1;


    /// <summary>
    /// Cleared only by EndGame(bool); once it is false, every answer pick is ignored.
    /// </summary>
    bool                     isGameInProgress = true;
    /// <summary>
    /// Overlays that mark wrong picks on the current question; ShowQuestion destroys them and
    /// empties the list.
    /// </summary>
    List<Image>              wrongAnsImagesList = new List<Image>();
    int                      score;
    /// <summary>
    /// Starts at 0 and rises by one for each question shown, so requests run 0, 1, 2 in order.
    /// </summary>
    int                      currentQuestionIndex;
    QuestionData             currentQuestion;
    /// <summary>
    /// Set in Init. barIncValue is the fill gained per correct answer and lost per wrong one;
    /// barMinValue is the starting fill, which the bar never drops below.
    /// </summary>
    float                    barIncValue;
    float                    barMinValue;
    const float              dimmedColorAlpha =     100.0f / 255.0f;
    const float              prominentColorAlpha = 200.0f / 255.0f;

    void OnDestroy()
    {
        for (int i = 0; i < answerBoxes.Length; i++)
        {
            answerBoxes[i].OnSelectedAnswer -= OnSelectedAnswer;
        }
    }

    void OnSelectedAnswer(int ans, AnswerBox answerBox)
    {
        if (isGameInProgress)
        {
            int correctAns = currentQuestion.GetAnswer();
            if (ans == correctAns)
            {
                // Highlights each box holding the picked answer, then disables all boxes so no
                // further pick counts before the next question.
                SetAnswerBoxesOpacity(ans, prominentColorAlpha);

                for (int i = 0; i < answerBoxes.Length; i++)
                {
                    answerBoxes[i].Disable(false);
                }

                score += scoreIncDec;
                UpdateScoreText();

                // Fills in the blank with the answer, e.g. "7 x 8 = 56".
                questionText.text = currentQuestion.operand1 + " x " + currentQuestion.operand2 + " = " + ans;

                UpdateBar(barIncValue);

                SoundManager.SharedManager().PlayTwoPlayerCorrectAnswerSound();

                // Called by method name after one second; EndGame(bool) cancels it if the round
                // ends in between.
                Invoke("ShowQuestion", 1.0f);
            }
            else
            {
                Image wrongAns = Instantiate(wrongAnswerOverlayPrefab);
                // The unit scale is set under this area first. SetParent then keeps the world
                // transform by default, so the overlay keeps the area's scale inside the box.
                wrongAns.transform.SetParent(transform);
                wrongAns.transform.localScale = Vector3.one;
                wrongAns.transform.SetParent(answerBox.transform);
                wrongAns.transform.localPosition = new Vector3(0, -1.7f, 0);

                // Only the wrong box is disabled, so the player can still try the others.
                answerBox.Disable(false);

                SoundManager.SharedManager().PlayTwoPlayerWrongAnswerSound();

                // The score never goes below zero, e.g. 0 - 1 becomes 0.
                score -= scoreIncDec;
                if (score < 0)
                {
                    score = 0;
                }

                UpdateScoreText();
                UpdateBar(-barIncValue);

                wrongAnsImagesList.Add(wrongAns);
            }
        }
    }

    void ShowQuestion()
    {
        // Five points end the game. Wrong answers cost a point, so this counts net correct
        // answers, not questions answered.
        if (score < 5)
        {
            QuestionData question = OnGetNextQuestion(currentQuestionIndex);
            currentQuestion = question;

            int operand1 = question.operand1;
            int operand2 = question.operand2;

            questionText.text = operand1 + " x " + operand2 + " = _";

            for (int i = 0; i < answerBoxes.Length; i++)
            {
                answerBoxes[i].SetAnswer(question.choices[i]);
            }

            // Dims every box again, which undoes the highlight from the previous correct answer.
            SetAllAnswerBoxesOpacity(dimmedColorAlpha);

            for (int i = 0; i < wrongAnsImagesList.Count; i++)
            {
                Image overlay = wrongAnsImagesList[i];
                Destroy(overlay.gameObject);
            }

            wrongAnsImagesList.Clear();
            currentQuestionIndex++;
        }
        else
        {
            EndGame();
        }
    }

    /// <summary>
    /// Only reports the finish to the owner; this area keeps running until EndGame(bool) is called
    /// on it.
    /// </summary>
    void EndGame()
    {
        if (OnGameComplete != null)
        {
            OnGameComplete(playerNumber);
        }
    }

    void SetAllAnswerBoxesOpacity(float alpha)
    {
        for (int i = 0; i < answerBoxes.Length; i++)
        {
            Image ansBox = answerBoxes[i].GetComponent<Image>();
            Color c = ansBox.color;
            c.a = alpha;
            ansBox.color = c;
        }
    }

    void SetAnswerBoxesOpacity(int answer, float alpha)
    {
        for (int i = 0; i < answerBoxes.Length; i++)
        {
            if (answerBoxes[i].Answer == answer)
            {
                Image ansBox = answerBoxes[i].GetComponent<Image>();
                Color c = ansBox.color;
                c.a = alpha;
                ansBox.color = c;
            }
        }
    }

    /// <summary>
    /// Clamps the fill to [barMinValue, 1]. With barMinValue 0.2 and a step of 0.16, five net
    /// correct answers reach 1.0.
    /// </summary>
    void UpdateBar(float val)
    {
        filledProgressImage.fillAmount += val;
        if (filledProgressImage.fillAmount > 1.0f)
        {
            filledProgressImage.fillAmount = 1.0f;
        }
        else if (filledProgressImage.fillAmount < barMinValue)
        {
            filledProgressImage.fillAmount = barMinValue;
        }
    }

    void UpdateScoreText()
    {
        scoreText.text = score.ToString();
    }

    /// <summary>
    /// Shows the badge popup when this player's stored win count reaches
    /// DataManager.twoPlayerWinningRounds and the badge is not yet acquired. The popup is created
    /// inactive, placed under this area's parent and given this area's scale.
    /// </summary>
    void CheckForBadge()
    {
        int count = DataManager.GetDoublePlayerWinCount(playerNumber);
        if (count >= DataManager.twoPlayerWinningRounds && !DataManager.IsBadgeAcquired(BadgeType.kTwoPlayerWinRounds))
        {
            BadgePopup badgePopup = Instantiate<BadgePopup>(badgePopupPrefab);
            badgePopup.gameObject.SetActive(false);
            badgePopup.transform.SetParent(transform.parent);
            badgePopup.GetComponent<RectTransform>().AdjustBounds(true);
            badgePopup.Init(BadgeType.kTwoPlayerWinRounds, null);
            badgePopup.transform.localScale = transform.localScale;
        }
    }

    public void Init(int maxCorrectAnswers)
    {
        for (int i = 0; i < answerBoxes.Length; i++)
        {
            answerBoxes[i].OnSelectedAnswer += OnSelectedAnswer;
        }

        barMinValue = filledProgressImage.fillAmount;
        // Spreads the rest of the bar over the correct answers needed, e.g. a starting fill of 0.2
        // and maxCorrectAnswers 5 give (1 - 0.2) / 5 = 0.16 per answer.
        barIncValue = (1 - filledProgressImage.fillAmount) / maxCorrectAnswers;

        UpdateScoreText();

        ShowQuestion();
    }

    public void EndGame(bool isWon)
    {
        // Blocks further answers and drops any pending ShowQuestion before the panels switch, so a
        // delayed question cannot appear on the result screen.
        isGameInProgress = false;

        CancelInvoke("ShowQuestion");

        gameCompleteObj.SetActive(true);
        gamePlayObj.SetActive(false);

        questionText.text = (isWon) ? LocalizationManager.GetText("TwoPlayer.YouWin") : LocalizationManager.GetText("TwoPlayer.TooBad");

        // Moves the message and the score's container out of gamePlayObj, which was just
        // deactivated, so both stay visible on the result panel.
        questionText.transform.SetParent(gameCompleteObj.transform);
        scoreText.transform.parent.SetParent(gameCompleteObj.transform);

        // Shows total stored wins, not this round's score. The owner increments the winner's count
        // before calling this, so the count includes this round.
        int totalWins = DataManager.GetDoublePlayerWinCount(playerNumber);
        finalScoreText.text = totalWins.ToString();

        if (isWon)
        {
            SoundManager.SharedManager().StopMusic();
            SoundManager.SharedManager().PlayPositiveGameWinSound();

            CheckForBadge();
        }
    }
}
