/*
 * Builds the challenge, training selection, training and two-player scenes in code, plus three
 * prefabs kept in static fields for them. SceneCanvas makes each scene's camera and canvas and
 * puts the scene's script on the canvas; each builder then fills that script's fields with objects
 * created under the canvas. QuestionArea, AnswerBoxes, Bear and Booster are the shared parts:
 * challenge and training use the whole question area, while each two-player half uses only the
 * answer boxes. Values from the Prefabs class are read when a scene is built, after Host.Start has
 * registered them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The play scenes: challenge, training (selection and round) and two players, with their popups.
/// </summary>
public static class PlayScenes
{
    static ChallengeCompletePopup challengeCompletePopup;
    static TrainingCompletePopup trainingCompletePopup;
    static TableDetailButton tableDetailButton;

    public static void Register()
    {
        // Register must run before these scenes load, since the builders read these three fields.
        challengeCompletePopup = Engine.RegisterPrefab(ChallengeCompletePopup).GetComponent<ChallengeCompletePopup>();
        trainingCompletePopup = Engine.RegisterPrefab(TrainingCompletePopup).GetComponent<TrainingCompletePopup>();
        tableDetailButton = Engine.RegisterPrefab(TableDetailButton).GetComponent<TableDetailButton>();

        Engine.RegisterScene(SceneSwitcher.challengeScene, Challenge);
        Engine.RegisterScene(SceneSwitcher.trainingModeSelectionScene, TrainingModeSelection);
        Engine.RegisterScene(SceneSwitcher.trainingScene, Training);
        Engine.RegisterScene(SceneSwitcher.twoPlayerScene, TwoPlayer);
    }

    /// <summary>
    /// The camera, and the canvas holding the scene's script.
    /// </summary>
    static T SceneCanvas<T>() where T : Component
    {
        // The camera is created before the canvas, so it is the first scene root and Show lists it
        // first.
        Build.MainCamera();
        return Build.Canvas().AddComponent<T>();
    }

    static AnswerBox[] AnswerBoxes(Transform parent)
    {
        Transform answers = Build.UI("Answers", parent).transform;
        // Four buttons named Answer1 to Answer4 under an Answers container, each with an AnswerBox
        // and an outlined Text child; no tap handler is attached here.
        return Enumerable.Range(1, 4).Select(n =>
        {
            AnswerBox box = Build.Button("Answer" + n, answers).gameObject.AddComponent<AnswerBox>();
            box.answerText = Build.OutlinedLabel("Text", box.transform);
            return box;
        }).ToArray();
    }

    /// <summary>
    /// The question, its answers, the correct-answer mark and the bear of the challenge and training
    /// screens.
    /// </summary>
    static void QuestionArea(Transform canvas, out Text questionText, out AnswerBox[] answerBoxes, out Image correctAnswerOverlay, out HeadAnimatedAvatar bear)
    {
        // Creation order sets sibling order, so Show lists the question, the answers, the overlay
        // and then the bear.
        questionText = Build.OutlinedLabel("Question", canvas);
        answerBoxes = AnswerBoxes(canvas);
        correctAnswerOverlay = Build.Picture("CorrectOverlay", canvas);
        bear = Bear(canvas);
    }

    static HeadAnimatedAvatar Bear(Transform parent)
    {
        HeadAnimatedAvatar bear = Build.UI<HeadAnimatedAvatar>("Bear", parent);
        // normalSprite reuses the very sprite the head starts with, while happy and sad are
        // separate placeholders.
        bear.headImage = Build.Picture("Head", bear.transform, "BearNormal");
        bear.normalSprite = bear.headImage.sprite;
        bear.happySprite = Build.Placeholder("BearHappy");
        bear.sadSprite = Build.Placeholder("BearSad");
        return bear;
    }

    static Booster Booster(string name, BoosterType type, Transform parent)
    {
        // The booster button gets no tap handler here.
        Booster booster = Build.Button(name, parent).gameObject.AddComponent<Booster>();
        booster.boosterType = type;
        booster.boosterCountText = Build.Label("Count", booster.transform);
        return booster;
    }

    static void Challenge()
    {
        ChallengeMode mode = SceneCanvas<ChallengeMode>();
        Transform canvas = mode.transform;
        mode.timeBar = Build.UI<KTProgressBar>("TimeBar", canvas);
        mode.timeBar.filledImage = Build.Picture("Fill", mode.timeBar.transform);
        mode.scoreText = Build.Label("Score", canvas);
        // The out arguments are the mode's own fields, so QuestionArea assigns them directly.
        QuestionArea(canvas, out mode.questionText, out mode.answerBoxes, out mode.correctAnswerOverlay, out mode.bear);
        mode.wrongAnswerOverlayPrefab = Prefabs.wrongAnswerOverlay;
        Transform boosters = Build.UI("Boosters", canvas).transform;
        // Created in the order Pause, RemoveTwo, Skip, each tied to its BoosterType.
        mode.boosters = new[]
        {
            Booster("Pause", BoosterType.kPause, boosters),
            Booster("RemoveTwo", BoosterType.kRemove2WrongAns, boosters),
            Booster("Skip", BoosterType.kSkip, boosters),
        };
        // The field name badePopupPrefab is used as it stands.
        mode.badePopupPrefab = Prefabs.badgePopup;
        mode.challengeCompletePopupPrefab = challengeCompletePopup;
        Build.Button("Back", canvas, mode.OnBackPressed);
    }

    static void TrainingModeSelection()
    {
        TrainingModeSelection selection = SceneCanvas<TrainingModeSelection>();
        Transform canvas = selection.transform;
        selection.data = Prefabs.TableData();
        selection.tableButtonPrefab = Prefabs.tableButton;
        selection.detailButtonPrefab = tableDetailButton;
        // The table buttons' selection marks move up to the grid's parent.
        selection.tableButtonsParent = Build.UI("Buttons", Build.UI("Tables", canvas).transform).transform;
        selection.tableDetailsParent = Build.UI("Details", canvas).transform;
        selection.nextButton = Build.Button("Next", canvas, selection.OnNextPressed);
        // ScaleInOut is added to the Next button after it is built.
        selection.nextButton.gameObject.AddComponent<ScaleInOut>();
        selection.trainingSoundToggle = Build.Toggle("TrainingSound", canvas, selection.OnPressedTrainingSoundToggle);
        Build.Button("ToggleTable", canvas, selection.OnToggleCurrentTablePressed);
        Build.Button("ClearAll", canvas, selection.OnClearAllTablesPressed);
        Build.Button("Back", canvas, selection.OnBackPressed);
    }

    static void Training()
    {
        Training training = SceneCanvas<Training>();
        Transform canvas = training.transform;
        // An AudioSource on the canvas, next to the Training script.
        canvas.gameObject.AddComponent<AudioSource>();
        training.progressImage = Build.Picture("Progress", canvas);
        // The progress image starts empty, so Show prints fill=0.00.
        training.progressImage.fillAmount = 0;
        training.progressText = Build.Label("ProgressText", canvas);
        training.correctAnsText = Build.Label("CorrectAnswers", canvas);
        training.wrongAnsText = Build.Label("WrongAnswers", canvas);
        QuestionArea(canvas, out training.questionText, out training.answerBoxes, out training.correctAnswerOverlay, out training.bear);
        training.wrongAnswerOverlayPrefab = Prefabs.wrongAnswerOverlay;
        training.badgePopupPrefab = Prefabs.badgePopup;
        training.trainingCompletePopupPrefab = trainingCompletePopup;
        Build.Button("Back", canvas, training.OnBackPressed);
    }

    static void TwoPlayer()
    {
        TwoPlayer game = SceneCanvas<TwoPlayer>();
        // Both halves are built under the same canvas with their player numbers; each gets the
        // shared badge and wrong-answer prefabs.
        game.player1Area = PlayerArea(1, game);
        game.player2Area = PlayerArea(2, game);
        game.backButton1 = Build.Button("Back1", game.transform, game.OnBackButton1Pressed);
        game.backButton2 = Build.Button("Back2", game.transform, game.OnBackButton2Pressed);
    }

    /// <summary>
    /// One half of the two-player screen; the end screen's buttons call the game's handlers.
    /// </summary>
    static PlayerArea PlayerArea(int playerNumber, TwoPlayer game)
    {
        PlayerArea area = Build.UI<PlayerArea>("Player" + playerNumber, game.transform);
        area.playerNumber = playerNumber;
        area.badgePopupPrefab = Prefabs.badgePopup;
        area.wrongAnswerOverlayPrefab = Prefabs.wrongAnswerOverlay;

        area.gamePlayObj = Build.UI("GamePlay", area.transform);
        Transform gamePlay = area.gamePlayObj.transform;
        area.filledProgressImage = Build.Picture("Progress", gamePlay);
        // Progress starts at a fifth, printed by Show as fill=0.20.
        area.filledProgressImage.fillAmount = 0.2f;
        area.scoreText = Build.Label("Score", Build.UI("ScorePanel", gamePlay).transform);
        area.questionText = Build.Label("Question", gamePlay);
        area.answerBoxes = AnswerBoxes(gamePlay);

        // The end screen starts inactive, so Show skips it until it is activated. Both halves have
        // Restart and MainMenu buttons calling the same game handlers, so Click needs a path such
        // as Player2/GameComplete/Restart to pick a half.
        area.gameCompleteObj = Build.Inactive(Build.UI("GameComplete", area.transform));
        Transform gameComplete = area.gameCompleteObj.transform;
        area.finalScoreText = Build.Label("FinalScore", gameComplete);
        Build.Button("Restart", gameComplete, game.OnRestartPressed);
        Build.Button("MainMenu", gameComplete, game.OnMainMenuPressed);
        return area;
    }

    static GameObject ChallengeCompletePopup()
    {
        // The script is added to a root that Build.Popup has already made inactive.
        ChallengeCompletePopup popup = Build.Popup("ChallengeCompletePopup").AddComponent<ChallengeCompletePopup>();
        Transform root = popup.transform;
        popup.newScoreText = Build.Label("NewScore", root);
        popup.highScoreText = Build.Label("HighScore", root);
        popup.leaderboardButtonObj = Build.Button("Leaderboards", root, popup.OnLeaderboardsPressed).gameObject;
        Build.Button("MainMenu", root, popup.OnGoToMainMenuPressed);
        Build.Button("PlayAgain", root, popup.OnPlayAgainPressed);
        return popup.gameObject;
    }

    static GameObject TrainingCompletePopup()
    {
        TrainingCompletePopup popup = Build.Popup("TrainingCompletePopup").AddComponent<TrainingCompletePopup>();
        Transform root = popup.transform;
        popup.msgText = Build.Label("Message", root);
        popup.wrongAnsText = Build.Label("WrongAnswers", root);
        popup.correctAnsText = Build.Label("CorrectAnswers", root);
        // The Bear image keeps a sprite named after itself, so Show prints no sprite for it; the
        // three bear sprites are separate placeholders.
        popup.bearImage = Build.Picture("Bear", root);
        popup.bearHappySprite = Build.Placeholder("BearHappy");
        popup.bearNormalSprite = Build.Placeholder("BearNormal");
        popup.bearSadSprite = Build.Placeholder("BearSad");
        Build.Button("Back", root, popup.OnBackPressed);
        Build.Button("Restart", root, popup.OnRestartPressed);
        return popup.gameObject;
    }

    static GameObject TableDetailButton()
    {
        // Built with no parent; the Detail label is its only child.
        Button button = Build.Button("TableDetailButton", null);
        button.gameObject.AddComponent<TableDetailButton>().detailText = Build.Label("Detail", button.transform);
        return button.gameObject;
    }
}
