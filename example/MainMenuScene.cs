/*
 * Builds the main menu scene and its popup prefabs in code. Register creates the prefabs in
 * dependency order, the purchase popup before the info popup that refers to it, and the info and
 * reset popups before the settings popup that holds both, and keeps the settings, achievements and
 * permissions popups in static fields. Scene then hands those three to MainMenu and fills a new
 * canvas with the logo, the mode buttons, a balloon and a PlayerPrefsModifier. Each popup builder
 * starts from Build.Popup, adds its script and connects buttons to that script's handlers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene and the popups it opens: settings (with the premium and reset popups),
/// achievements and the microphone permission.
/// </summary>
public static class MainMenuScene
{
    /// <summary>
    /// Paired by index with languageNames: key "de" goes with the button named "Deutsch", so adding
    /// a language means adding to both arrays in the same place.
    /// </summary>
    static readonly string[] languageKeys = { "en", "de", "pt", "es" };
    static readonly string[] languageNames = { "English", "Deutsch", "Portugues", "Espanol" };

    /// <summary>
    /// Set by Register and read by Scene each time the menu is built.
    /// </summary>
    static SettingsPopup settingsPopup;
    static AchievementsPopup achievementsPopup;
    static PermissionsPopup permissionsPopup;

    public static void Register()
    {
        PremiumPurchasePopup purchasePopup = Engine.RegisterPrefab(PremiumPurchasePopup).GetComponent<PremiumPurchasePopup>();
        // The lambda captures the purchase popup registered one line earlier, so that line must
        // come first.
        PremiumInfoPopup infoPopup = Engine.RegisterPrefab(() => PremiumInfoPopup(purchasePopup)).GetComponent<PremiumInfoPopup>();
        ResetAchievementsPopup resetPopup = Engine.RegisterPrefab(ResetAchievementsPopup).GetComponent<ResetAchievementsPopup>();
        settingsPopup = Engine.RegisterPrefab(() => SettingsPopup(infoPopup, resetPopup)).GetComponent<SettingsPopup>();
        achievementsPopup = Engine.RegisterPrefab(AchievementsPopup).GetComponent<AchievementsPopup>();
        permissionsPopup = Engine.RegisterPrefab(PermissionsPopup).GetComponent<PermissionsPopup>();
        Engine.RegisterScene(SceneSwitcher.mainMenuScene, Scene);
    }

    static void Scene()
    {
        Build.MainCamera();
        GameObject canvas = Build.Canvas();
        MainMenu menu = canvas.AddComponent<MainMenu>();
        menu.settingsPopupPrefab = settingsPopup;
        menu.achievementsPopupPrefab = achievementsPopup;
        menu.permissionsPopupPrefab = permissionsPopup;

        Logo logo = Build.UI<Logo>("Logo", canvas.transform);
        // One logo per language key, with sprites Logo_en, Logo_de and so on, all sharing the same
        // size and height.
        logo.logoInfo = languageKeys.Select(k => new LogoInfo { languageKey = k, logo = Build.Placeholder("Logo_" + k), size = new Vector2(600, 200), localYPos = 300 }).ToArray();

        Build.Button("Learning", canvas.transform, menu.OnLearningPressed);
        Build.Button("Challenge", canvas.transform, menu.OnChallengePressed);
        Build.Button("Training", canvas.transform, menu.OnTrainingPressed);
        Build.Button("TwoPlayer", canvas.transform, menu.OnTwoPlayerPressed);
        Build.Button("GameMode", canvas.transform, menu.OnGameModePressed);
        Build.Button("Achievements", canvas.transform, menu.OnAchievementsPressed);
        menu.settingsButton = Build.Button("Settings", canvas.transform, menu.OnSettingsPressed);
        Build.Button("Rate", canvas.transform, menu.OnRatePressed);

        // Built without a handler because the FloatingBaloon does not exist yet; Pop is attached
        // once it does.
        Button balloonButton = Build.Button("Balloon", canvas.transform);
        FloatingBaloon balloon = balloonButton.gameObject.AddComponent<FloatingBaloon>();
        balloon.popSprite = Build.Placeholder("BalloonPop");
        balloon.flyingSprite = Build.Placeholder("BalloonFlying");
        balloonButton.onClick.AddListener(balloon.Pop);

        // Put on its own GameObject outside the canvas, so it is a separate scene root, with its
        // table lists taken from DataManager.
        PlayerPrefsModifier modifier = new GameObject("PlayerPrefsModifier").AddComponent<PlayerPrefsModifier>();
        modifier.tableNumbersToUnlock = DataManager.threeStarTables;
        modifier.learnTableNumbersToUnlock = DataManager.freeTables;
    }

    static GameObject SettingsPopup(PremiumInfoPopup infoPopup, ResetAchievementsPopup resetPopup)
    {
        GameObject root = Build.Popup("SettingsPopup");
        SettingsPopup popup = root.AddComponent<SettingsPopup>();
        popup.premiumInfoPopupPrefab = infoPopup;
        popup.resetAchievementsPopup = resetPopup;
        popup.bearTransform = Build.Picture("Bear", root.transform).transform;
        popup.soundToggle = Build.Toggle("Sound", root.transform, popup.OnSoundTogglePressed);
        popup.musicToggle = Build.Toggle("Music", root.transform, popup.OnMusicTogglePressed);
        popup.restorePurchasesButton = Build.Button("RestorePurchases", root.transform, popup.OnRestorePurchasesPressed);
        // The Processing label starts inactive, so Show does not list it.
        popup.processingPanelObj = Build.Inactive(Build.LocalizedLabel("Processing", root.transform, "MainMenu.Processing").gameObject);
        popup.goPremiumButton = Build.Button("GoPremium", root.transform, popup.OnGoPremiumPressed);
        // The description is a child of the GoPremium button, so Show lists it one level under the
        // button.
        Build.LocalizedLabel("Description", popup.goPremiumButton.transform, "MainMenu.PremiumDescription");

        GameObject languages = Build.UI("Languages", root.transform);
        // Select with an index pairs each key with its display name; the buttons get no tap
        // handler here.
        popup.languageButtons = languageKeys.Select((k, i) =>
        {
            LanguageButton language = Build.Button(languageNames[i], languages.transform).gameObject.AddComponent<LanguageButton>();
            language.languageKey = k;
            return language;
        }).ToArray();

        GameObject tables = Build.UI("Tables", root.transform);
        // Twelve buttons Table1 to Table12, each calling its own TableToggleButton's OnPressed;
        // they are Buttons, not Toggles, so Show marks them [button] and prints no on or off
        // state.
        popup.tableToggles = Enumerable.Range(1, 12).Select(n =>
        {
            Button button = Build.Button("Table" + n, tables.transform);
            TableToggleButton toggle = button.gameObject.AddComponent<TableToggleButton>();
            toggle.tableNumber = n;
            // The number label's text is the table number, for example "7" on Table7.
            toggle.myText = Build.OutlinedLabel("Number", button.transform, n.ToString());
            button.onClick.AddListener(toggle.OnPressed);
            return toggle;
        }).ToArray();

        Build.Button("Reset", root.transform, popup.OnResetPressed);
        Build.Button("Close", root.transform, popup.OnClosePressed);
        return root;
    }

    static GameObject PremiumInfoPopup(PremiumPurchasePopup purchasePopup)
    {
        GameObject root = Build.Popup("PremiumInfoPopup");
        PremiumInfoPopup popup = root.AddComponent<PremiumInfoPopup>();
        popup.purchasePopupPrefab = purchasePopup;
        popup.msgText = Build.Label("Message", root.transform);
        Build.Button("Buy", root.transform, popup.OnInAppPressed);
        Build.Button("Back", root.transform, popup.OnBackPressed);
        return root;
    }

    static GameObject PremiumPurchasePopup()
    {
        GameObject root = Build.Popup("PremiumPurchasePopup");
        PremiumPurchasePopup popup = root.AddComponent<PremiumPurchasePopup>();
        popup.messageText = Build.LocalizedLabel("Message", root.transform, "MainMenu.PremiumPurchaseConfirmation").GetComponent<Text>();
        // YesNo returns the Yes button first, then No, in the order they are created.
        popup.buttons = Build.YesNo(root.transform, popup.OnYesPressed, popup.OnNoPressed);
        return root;
    }

    static GameObject ResetAchievementsPopup()
    {
        GameObject root = Build.Popup("ResetAchievementsPopup");
        ResetAchievementsPopup popup = root.AddComponent<ResetAchievementsPopup>();
        // The message and buttons are created but not stored in any field; only the handlers link
        // them to the popup.
        Build.Label("Message", root.transform, "Reset all progress?");
        Build.YesNo(root.transform, popup.OnYesPressed, popup.OnNoPressed);
        return root;
    }

    static GameObject AchievementsPopup()
    {
        GameObject root = Build.Popup("AchievementsPopup");
        AchievementsPopup popup = root.AddComponent<AchievementsPopup>();

        popup.mainPopupObj = Build.UI("Main", root.transform);
        Transform main = popup.mainPopupObj.transform;
        popup.challengeHighScoreText = Build.Label("HighScore", main);
        popup.gameModeStarsText = Build.Label("GameModeStars", main);
        popup.learningStarsText = Build.Label("LearningStars", main);
        GameObject badges = Build.UI("Badges", main);
        // One badge per awarded type, named Badge_ plus the type, with an Icon child whose sprite
        // carries the badge name, so Show prints that sprite next to each Icon.
        foreach (BadgeType badgeType in Prefabs.awardedBadges)
        {
            Badge badge = Build.UI<Badge>("Badge_" + badgeType, badges.transform);
            badge.badgeType = badgeType;
            badge.iconObj = Build.Picture("Icon", badge.transform, "Badge_" + badgeType).gameObject;
        }
        popup.leaderboardsButtonObj = Build.Button("Leaderboards", main, popup.OnLeaderboardPressed).gameObject;
        Build.Button("BadgesInfo", main, popup.OnBadgesInfoPressed);

        popup.infoPopupObj = Build.UI("Info", root.transform);
        Transform info = popup.infoPopupObj.transform;
        // These labels start with the texts given here, including the {questions} and {rounds}
        // tokens as written.
        popup.threeStarTableText = Build.Label("ThreeStarTables", info, "Get 3 stars in tables ");
        popup.completeTablesText = Build.Label("CompleteTables", info, "Complete tables ");
        popup.scoreAboveText = Build.Label("ScoreAbove", info, "Score in the challenge above ");
        popup.answerQuestionsText = Build.Label("AnswerQuestions", info, "Answer {questions} questions in a row in training");
        popup.winRoundsText = Build.Label("WinRounds", info, "Win {rounds} rounds against a friend");
        Build.Button("InfoTick", info, popup.OnInfoTickPressed);

        Build.Button("Back", root.transform, popup.OnBackPressed);
        return root;
    }

    static GameObject PermissionsPopup()
    {
        // The smallest popup: a fixed message and one Dismiss button.
        GameObject root = Build.Popup("PermissionsPopup");
        PermissionsPopup popup = root.AddComponent<PermissionsPopup>();
        Build.Label("Message", root.transform, "Please allow the microphone, so that you can say the facts out loud.");
        Build.Button("Dismiss", root.transform, popup.OnDismissPressed);
        return root;
    }
}
