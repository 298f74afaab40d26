/*
 * Builds the shared popups, the wrong-answer overlay, the table button and the scene-switching
 * canvas in code, and hands each builder to Engine.RegisterPrefab. Each builder makes a root
 * object, adds its behaviour first and then wires child widgets and button handlers to that
 * behaviour. Register keeps the components of three returned objects in static fields, and
 * TableData orders the twelve tables for the selection screens.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs that several scenes share, and those under Resources.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// The badges that the game awards.
    /// </summary>
    public static readonly BadgeType[] awardedBadges =
    {
        BadgeType.kChallengeScore, BadgeType.kTrainingAnswerNInARow, BadgeType.kTwoPlayerWinRounds, BadgeType.LearnSelected, BadgeType.LearnAll,
    };

    /// <summary>
    /// These three stay null until Register has run.
    /// </summary>
    public static BadgePopup badgePopup;
    public static Image wrongAnswerOverlay;
    public static TableButton tableButton;

    public static void Register()
    {
        Engine.RegisterPrefab(BackPopup, "BackPopup");
        Engine.RegisterPrefab(SceneSwitchingCanvas, "SceneSwitchingCanvas");
        badgePopup = Engine.RegisterPrefab(BadgePopup).GetComponent<BadgePopup>();
        wrongAnswerOverlay = Engine.RegisterPrefab(() => Build.Picture("WrongOverlay", null).gameObject).GetComponent<Image>();
        tableButton = Engine.RegisterPrefab(TableButton).GetComponent<TableButton>();
    }

    /// <summary>
    /// The twelve tables as the selection screens' inspectors list them: the free tables first.
    /// </summary>
    public static TableUIData[] TableData()
    {
        // With freeTables {3, 5}, the numbers come out 3, 5, 1, 2, 4, 6, and so on up to 12. The
        // result has twelve entries only while freeTables holds distinct numbers from 1 to 12.
        return DataManager.freeTables.Concat(Enumerable.Range(1, 12).Except(DataManager.freeTables)).Select(n => new TableUIData
        {
            tableNumber = n,
            tableButtonSprite = Build.Placeholder("Table" + n),
            tableChildSprite = Build.Placeholder("TableChild" + n),
        }).ToArray();
    }

    static GameObject BackPopup()
    {
        GameObject root = Build.Popup("BackPopup");
        // The component is added before the buttons, since YesNo takes its handlers.
        BackPopup popup = root.AddComponent<BackPopup>();
        Build.Label("Message", root.transform, "Do you really want to leave?");
        Build.YesNo(root.transform, popup.OnYesPressed, popup.OnNoPressed);
        return root;
    }

    static GameObject SceneSwitchingCanvas()
    {
        GameObject root = Build.UI("SceneSwitchingCanvas", null);
        root.AddComponent<SceneSwitchingCanvas>().backgroundImage = Build.UI<Image>("Background", root.transform);
        return root;
    }

    static GameObject BadgePopup()
    {
        GameObject root = Build.Popup("BadgePopup");
        BadgePopup popup = root.AddComponent<BadgePopup>();
        popup.badgeImage = Build.Picture("Badge", root.transform);
        // Each awarded badge gets one entry, its sprite named after the enum value; for example,
        // LearnAll gives "Badge_LearnAll".
        popup.badgeData = awardedBadges.Select(b => new BadgeData { badgeType = b, badgeSprite = Build.Placeholder("Badge_" + b) }).ToArray();
        Build.Button("Remove", root.transform, popup.OnRemovePressed);
        return root;
    }

    static GameObject TableButton()
    {
        Button button = Build.Button("TableButton", null);
        TableButton tableButton = button.gameObject.AddComponent<TableButton>();
        // The images and label are children of the button, so they move and scale with it.
        tableButton.selectedImage = Build.Picture("SelectedImage", button.transform);
        tableButton.highlightImage = Build.Picture("Highlight", button.transform);
        tableButton.levelNumberText = Build.OutlinedLabel("Number", button.transform);
        return button.gameObject;
    }
}
