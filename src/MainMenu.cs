/*
 * Runs the main menu. Awake sets the frame rate and touch input, caches the full-version flag and
 * initializes localization, sound, game services and in-app purchases. Button handlers play a
 * click, then either switch scenes through SceneSwitcher or open popups parented under this menu,
 * and Escape opens a quit confirmation. The learning mode is gated behind microphone permission,
 * and the settings button is hidden while the achievements popup is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour 
{
	public Button settingsButton;
	
	public SettingsPopup settingsPopupPrefab;
	public AchievementsPopup achievementsPopupPrefab;
    public PermissionsPopup permissionsPopupPrefab;

    /// <summary>
    /// Static, so the start event is logged once per app run, not each time the menu scene reloads.
    /// </summary>
    static bool isGameStartEventLogged = false;

    void Awake()
	{
        // graphicsMemorySize is in megabytes; devices with less memory keep the default frame
        // rate.
        if(SystemInfo.graphicsMemorySize >= 512)
            Application.targetFrameRate = 60;


        if (Input.multiTouchEnabled)
            Input.multiTouchEnabled = false;

        // Read before the managers start, so everything after this sees the stored purchase state.
        DataManager.isFullVersion = DataManager.IsFullVersionPurchased();

        LocalizationManager.Init ();
        SoundManager.SharedManager ().Initialize ();
        GameServices.Initialize ();
        IAPController.SharedController().Init();
    }

	void Start()
	{
		SoundManager.SharedManager ().PlayMenuMusic ();

        if (!isGameStartEventLogged)
        {
            isGameStartEventLogged = true;
            AnalyticsManager.LogGameStartEvent(LocalizationManager.GetCurrentLanguageKey(), SoundManager.SharedManager().IsMusicOn());
        }
    }

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
            SoundManager.SharedManager().PlayButtonClickSound();

            // Confirming quits the app; the cancel callback is empty, so cancelling leaves the
            // menu as it is.
            BackPopup popup = Instantiate(Resources.Load("BackPopup", typeof(BackPopup))) as BackPopup;
            popup.gameObject.SetActive(false);
            popup.transform.SetParent(this.transform);
			popup.Init(()=>{
                Application.Quit();
			},()=>{

			});
		}
	}

    /// <summary>
    /// Unsubscribes before showing the settings button again, which OnAchievementsPressed hid.
    /// </summary>
    void OnAchievementsClosed(AchievementsPopup popup)
	{
		popup.OnCloseAchievements -= OnAchievementsClosed;
		settingsButton.gameObject.SetActive (true);
	}

    float GetiOSVersion()
    {
        return -1;
    }


    #region Button Listeners
    public void OnGameModePressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        SceneSwitcher.LoadScene(SceneSwitcher.gameModeSelectionScene);
    }

	public void OnLearningPressed()
	{
		SoundManager.SharedManager ().PlayButtonClickSound ();

        // Without microphone permission, this asks for it and shows a popup. When that popup is
        // dismissed, permission is checked again, and if it is still missing the menu stays.
        if (Application.HasUserAuthorization(UserAuthorization.Microphone))
        {
            SceneSwitcher.LoadScene(SceneSwitcher.learningModeSelectionScene);
        }
        else
        {
            Application.RequestUserAuthorization(UserAuthorization.Microphone);
            PermissionsPopup permissionPopup = Instantiate(permissionsPopupPrefab);
            permissionPopup.gameObject.SetActive(false);
            permissionPopup.transform.SetParent(this.transform);
            permissionPopup.GetComponent<RectTransform>().AdjustBounds(true);
            permissionPopup.Init(()=> {
                if (Application.HasUserAuthorization(UserAuthorization.Microphone))
                {
                    SceneSwitcher.LoadScene(SceneSwitcher.learningModeSelectionScene);
                }
            });
        }
	}

	public void OnChallengePressed()
	{
		SoundManager.SharedManager ().PlayButtonClickSound ();
		SceneSwitcher.LoadScene (SceneSwitcher.challengeScene);
	}
    public void OnTrainingPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        // Clears the static selection held by TrainingModeSelection, so it no longer carries a
        // previous value into that scene.
        TrainingModeSelection.savedData = null;
        SceneSwitcher.LoadScene(SceneSwitcher.trainingModeSelectionScene);
    }

    public void OnTwoPlayerPressed()
    {
        // Win counts are reset before each two-player session starts.
        DataManager.ResetDoublePlayerWins();
        SoundManager.SharedManager().PlayButtonClickSound();
        SceneSwitcher.LoadScene(SceneSwitcher.twoPlayerScene);
    }
    public void OnAchievementsPressed()
	{
		SoundManager.SharedManager ().PlayButtonClickSound ();
		// The settings button stays hidden until the popup raises OnCloseAchievements.
		settingsButton.gameObject.SetActive (false);
		AchievementsPopup popup = Instantiate (achievementsPopupPrefab);
		popup.gameObject.SetActive (false);
		popup.transform.SetParent (transform);
        popup.GetComponent<RectTransform>().AdjustBounds(true);
        popup.OnCloseAchievements += OnAchievementsClosed;

        // If a PopupShow child exists, it is disabled once its show animation completes.
        if(popup.GetComponentInChildren<PopupShow>())
        {
            popup.GetComponentInChildren<PopupShow>().OnShowComplete = () => {

                popup.GetComponentInChildren<PopupShow>().enabled = false;
            };
        }
	}

	public void OnSettingsPressed()
	{
		SoundManager.SharedManager ().PlayButtonClickSound ();
		SettingsPopup popup = Instantiate (settingsPopupPrefab);
		popup.gameObject.SetActive (false);
		popup.transform.SetParent (transform);
        popup.GetComponent<RectTransform>().AdjustBounds(true);
	}
	
    /// <summary>
    /// Support external links
    /// </summary>
	public void OnRatePressed()
	{
        SoundManager.SharedManager().PlayButtonClickSound();

        // Android opens the store page for this app's package identifier; other platforms do
        // nothing.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            float iVersion = GetiOSVersion();
            if (iVersion >= 10.3f)
            {
                NewAppRater.ShowAppRate();
            }
            else
            {
                string url = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";

                if(iVersion >= 7)
                {
                    url = "itms-apps://itunes.apple.com/app/id";
                }

                url += "1,2,3,4,5,6,7";

                Application.OpenURL(url);
            }
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
    #endregion
}
