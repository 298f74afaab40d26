/*
 * Runs a two-player round. Both PlayerAreas draw questions from one shared list through
 * GetNextQuestion, so both players get the same questions in the same order. The first area to
 * raise OnGameComplete wins. Start subscribes to both areas before calling Init, because Init asks
 * for the first question at once. Leaving the scene by any route logs the elapsed time first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TwoPlayer : MonoBehaviour
{
    public PlayerArea player1Area;
    public PlayerArea player2Area;

    public Button backButton1;
    public Button backButton2;

    float startTime;
    int backButton1TapCount = 0;
    int backButton2TapCount = 0;

    /// <summary>
    /// Passed to each area's Init as the number of correct answers that fill its bar.
    /// </summary>
    const int maxQuestions = 5;
    const int maxOperand1 = 12;
    const int maxOperand2 = 12;
    List<QuestionData> questions = new List<QuestionData>();

    void Start()
    {
        SoundManager.SharedManager().PlayTwoPlayerMusic();

        player1Area.OnGameComplete += OnGameComplete;
        player2Area.OnGameComplete += OnGameComplete;

        player1Area.OnGetNextQuestion += GetNextQuestion;
        player2Area.OnGetNextQuestion += GetNextQuestion;

        player1Area.Init(maxQuestions);
        player2Area.Init(maxQuestions);

        backButton1.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
        backButton2.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);

        startTime = Time.time;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnMainMenuPressed();
        }
    }

    void OnDestroy()
    {
        player1Area.OnGameComplete -= OnGameComplete;
        player2Area.OnGameComplete -= OnGameComplete;

        player1Area.OnGetNextQuestion -= GetNextQuestion;
        player2Area.OnGetNextQuestion -= GetNextQuestion;

        questions.Clear();
        questions = null;
    }

    void OnGameComplete(int playerNumber)
    {
        // Records the win before calling EndGame, so the winner's result panel already includes
        // it.
        DataManager.IncrementDoublePlayerWin(playerNumber);
        if (playerNumber == player1Area.playerNumber)
        {
            player1Area.EndGame(true);
            player2Area.EndGame(false);
        }
        else
        {
            player1Area.EndGame(false);
            player2Area.EndGame(true);
        }
    }

    QuestionData GetNextQuestion(int questionIndex)
    {
        QuestionData question = null;
        // Reuses a question already made for this index, or else appends a new one. Areas ask for
        // 0, 1, 2 in turn, so the append lands at the requested index, e.g. player 1 asking for 3
        // when Count is 3 creates it, and player 2 later gets the same question.
        if (questions.Count > questionIndex && questions[questionIndex] != null)
        {
            question = questions[questionIndex];
        }
        else
        {
            question = new QuestionData(maxOperand1, maxOperand2, true);
            questions.Add(question);
        }

        return question;
    }

    void LogGameEndEvent()
    {
        // Whole seconds since Start, truncated, e.g. 42.9 s logs 42.
        int duration = (int)(Time.time - startTime);
        AnalyticsManager.LogGameModeEvent("TwoPlayer", duration);
    }

    public void OnRestartPressed()
    {
        LogGameEndEvent();

        SceneSwitcher.LoadScene("TwoPlayer");
    }

    public void OnMainMenuPressed()
    {
        LogGameEndEvent();

        SceneSwitcher.LoadScene("MainMenu");
    }

    public void OnBackButton1Pressed()
    {
        // Two-tap exit: the first tap raises the button from half to full opacity, and any later
        // tap returns to the main menu.
        backButton1TapCount++;

        if (backButton1TapCount == 1)
        {
            backButton1.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else if (backButton1TapCount >= 2)
        {
            OnMainMenuPressed();
        }
    }

    public void OnBackButton2Pressed()
    {
        backButton2TapCount++;

        if (backButton2TapCount == 1)
        {
            backButton2.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
        else if (backButton2TapCount >= 2)
        {
            OnMainMenuPressed();
        }
    }
}
