/*
 * Every scene change goes through LoadScene, which spawns the fade canvas from Resources and fades
 * to black over a quarter second. It then loads the named scene and frees unused assets. The
 * constant names must match the scenes' names in the build.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneSwitcher : MonoBehaviour 
{
	public const string mainMenuScene = "MainMenu";
	public const string gameModeSelectionScene = "GameModeSelection";
	public const string learningScene = "Learning";
	public const string challengeScene = "Challenge";
	public const string trainingScene = "Training";
	public const string settingScene = "Settings";
	public const string gamePlayScene = "GamePlay";
    public const string twoPlayerScene = "TwoPlayer";

    public const string trainingModeSelectionScene = "TrainingModeSelection";
    public const string learningModeSelectionScene = "LearningModeSelection";

    const float sceneFadeDuration = 0.25f;

    public static void LoadScene(string sceneName)
    {
        SceneSwitchingCanvas sceneSwitching = Instantiate(Resources.Load("SceneSwitchingCanvas", typeof(SceneSwitchingCanvas))) as SceneSwitchingCanvas;

        sceneSwitching.Fade(sceneFadeDuration, () =>
        {
            SceneManager.LoadScene(sceneName);
            // Runs right after the synchronous load, releasing assets the old scene left behind.
            Resources.UnloadUnusedAssets();
        });
    }
}
