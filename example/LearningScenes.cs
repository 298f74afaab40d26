/*
 * Builds the learning-mode prefabs and scenes in code. Register creates the detail button prefab
 * and one tracing-letter prefab per character of "0123456789x=", registered under TracingLetters/
 * paths, then registers the two scene builders. The selection builder wires LearningModeSelection
 * to the table data, the table button prefab and the detail button; the learning builder makes the
 * activities root with its stars, task images and the three activities under one panel, and links
 * each one into LearningActivities.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The learning screens: table and fact selection, and the three activities for one fact, with the
/// tracing letters under Resources.
/// </summary>
public static class LearningScenes
{
    /// <summary>
    /// Set by Register and read each time the selection scene is built, so Register has to run
    /// before that scene loads, as Host.Start does.
    /// </summary>
    static LearningDetailButton detailButton;

    public static void Register()
    {
        detailButton = Engine.RegisterPrefab(DetailButtonPrefab).GetComponent<LearningDetailButton>();
        foreach (char c in "0123456789x=")
        {
            // A foreach variable is fresh on each iteration in C#, so every builder captures its
            // own character: "x" gives the prefab named TracingLetters/TracingLetterx.
            Engine.RegisterPrefab(() => LetterPrefab(c), "TracingLetters/TracingLetter" + c);
        }
        Engine.RegisterScene(SceneSwitcher.learningModeSelectionScene, LearningModeSelectionScene);
        Engine.RegisterScene(SceneSwitcher.learningScene, LearningScene);
    }

    static void LearningModeSelectionScene()
    {
        Build.MainCamera();
        GameObject canvas = Build.Canvas();
        LearningModeSelection selection = canvas.AddComponent<LearningModeSelection>();
        // These Prefabs values are read when the scene is built, after Host.Start has run
        // Prefabs.Register.
        selection.data = Prefabs.TableData();
        selection.tableButtonPrefab = Prefabs.tableButton;
        selection.detailButtonPrefab = detailButton;
        selection.tableButtonsParent = Build.UI("TableButtons", canvas.transform).transform;
        selection.tableDetailsParent = Build.UI("TableDetails", canvas.transform).transform;
        Build.Button("Back", canvas.transform, selection.OnBackPressed);
    }

    static GameObject DetailButtonPrefab()
    {
        Button button = Build.Button("LearningDetailButton", null);
        LearningDetailButton detail = button.gameObject.AddComponent<LearningDetailButton>();
        detail.detailText = Build.Label("Detail", button.transform);
        detail.starImage = Build.Picture("Star", button.transform);
        detail.glowStarSprite = Build.Placeholder("GlowStar");
        return button.gameObject;
    }

    /// <summary>
    /// The activities panel holds listening, recording and tracing; Done and the Complete panel
    /// stay outside it, as the last Done comes after the panel is hidden.
    /// </summary>
    static void LearningScene()
    {
        Camera camera = Build.MainCamera();
        GameObject canvas = Build.Canvas();
        // The root's AudioListener is disabled at once, so the Main Camera's listener, added by
        // Build.MainCamera, stays the only active one.
        GameObject root = Build.UI("LearningActivities", canvas.transform, typeof(LearningActivities), typeof(AudioListener));
        root.GetComponent<AudioListener>().enabled = false;
        LearningActivities activities = root.GetComponent<LearningActivities>();
        canvas.AddComponent<Learning>().learningActivities = activities;
        // Three stars named Star1 to Star3, all showing a sprite named "Star".
        activities.learningStars = Enumerable.Range(1, 3).Select(i => Build.Picture("Star" + i, root.transform, "Star").gameObject.AddComponent<LearningStar>()).ToArray();
        // Each star gets its own GlowStar placeholder rather than one shared sprite.
        activities.learningStars.ToList().ForEach(star => star.glowSprite = Build.Placeholder("GlowStar"));
        activities.taskImages = new[] { "ListenTask", "SayTask", "TraceTask" }.Select(name => Build.Picture(name, root.transform)).ToArray();
        GameObject panel = Build.UI("Activities", root.transform);
        // The whole panel is the single activity item, while the Complete picture is a sibling of
        // the panel, not inside it.
        activities.activityItemObjs = new[] { panel };
        activities.activityCompleteItemObjs = new[] { Build.Picture("Complete", root.transform).gameObject };

        ListeningActivity listening = Build.UI<ListeningActivity>("Listening", panel.transform);
        listening.questionText = Build.Label("Question", listening.transform);
        listening.listeningButton = Build.Button("Listen", listening.transform, listening.OnListenPressed);
        activities.listeningActivity = listening;

        RecordingActivity recording = Build.UI<RecordingActivity>("Recording", panel.transform);
        recording.questionText = Build.Label("Question", recording.transform);
        recording.recordingButton = Build.Button("Record", recording.transform, recording.OnRecordingPressed);
        recording.micListener = recording.gameObject.AddComponent<MicrophoneListener>();
        // MicControlC is present but starts disabled.
        recording.gameObject.AddComponent<MicControlC>().enabled = false;
        activities.recordingActivity = recording;

        TracingActivity tracing = Build.UI<TracingActivity>("Tracing", panel.transform);
        tracing.questionText = Build.Label("Question", tracing.transform);
        // Made as a plain GameObject without a RectTransform, unlike the Build.UI objects, and
        // parented keeping its local position.
        tracing.tracingController = new GameObject("Letters", typeof(TracingController)).GetComponent<TracingController>();
        tracing.tracingController.transform.SetParent(tracing.transform, false);
        // The same camera the scene builds first.
        tracing.tracingController.lettersCamera = camera;
        activities.tracingAcitvity = tracing;

        activities.badgePopupPrefab = Prefabs.badgePopup;
        // Done hangs from the root, not the panel, so it remains when the panel is hidden.
        activities.doneButton = Build.Button("Done", root.transform, activities.OnDonePressed);
    }

    /// <summary>
    /// A blank opaque letter of 150 x 200 pixels, so that one stroke of the 100-pixel brush down
    /// its middle covers it.
    /// </summary>
    static GameObject LetterPrefab(char c)
    {
        // The Filled child carries the 150 x 200 sprite named after the letter and a
        // BoxCollider2D, which lets Show print the letter's screen rect.
        GameObject root = new GameObject("TracingLetter" + c, typeof(TracingLetter));
        GameObject filled = new GameObject("Filled", typeof(SpriteRenderer));
        filled.transform.SetParent(root.transform, false);
        filled.GetComponent<SpriteRenderer>().sprite = Build.Placeholder("TracingLetter" + c, 150, 200);
        filled.AddComponent<BoxCollider2D>();
        root.GetComponent<TracingLetter>().filledImage = filled.GetComponent<SpriteRenderer>();
        return root;
    }
}
