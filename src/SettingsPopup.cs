/*
 * Runs a settings popup that loads its sound and music toggles, language buttons and premium-gated
 * controls from shared managers when enabled. When disabled, it writes the toggle states back and
 * logs analytics. Language handlers are added in OnEnable and removed in OnDisable, so the
 * subscriptions stay balanced across repeated show and hide cycles. Opening the premium or reset
 * popup hides this object instead of destroying it, and their callbacks either reactivate or
 * destroy it. A restore-purchases request shows a processing panel and subscribes to the
 * purchase-complete event until that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : MonoBehaviour
{
    /// <summary>
    /// The toggles are set from the sound manager on enable, and their values are written back to
    /// it on every disable.
    /// </summary>
    public Toggle soundToggle;
    public Toggle musicToggle;

    public Button restorePurchasesButton;
    public GameObject processingPanelObj;

    /// <summary>
    /// Per-table selection toggles, shown only in the full version.
    /// </summary>
    public TableToggleButton[] tableToggles;
    public LanguageButton[] languageButtons;

    public PremiumInfoPopup premiumInfoPopupPrefab;
    public ResetAchievementsPopup resetAchievementsPopup;
    public Button goPremiumButton;

    /// <summary>
    /// Kept hidden until the show animation finishes, then moved under this popup as its first
    /// child so the popup's other children draw over it.
    /// </summary>
    public Transform bearTransform;

    void OnEnable()
    {
        for (int i = 0; i < languageButtons.Length; i++)
        {
            languageButtons[i].OnLanguageButtonPressed += OnLanguageButtonPressed;
        }

        restorePurchasesButton.gameObject.SetActive(false);
        // Calling the handler directly with the current key highlights the matching language
        // button. It also plays a click sound and calls ChangeLanguage with the unchanged key.
        OnLanguageButtonPressed(LocalizationManager.GetCurrentLanguageKey());

        soundToggle.isOn = SoundManager.SharedManager().IsSoundOn();
        musicToggle.isOn = SoundManager.SharedManager().IsMusicOn();

        // The premium button and the table toggles are mutually exclusive, and isFullVersion
        // decides which set is shown.
        goPremiumButton.gameObject.SetActive(!DataManager.isFullVersion);

        for (int i = 0; i < tableToggles.Length; i++)
        {
            tableToggles[i].gameObject.SetActive(DataManager.isFullVersion);
        }

        bearTransform.gameObject.SetActive(false);

        // The bear is revealed only through a PopupShow child; without one it stays hidden for the
        // popup's life.
        if (GetComponentInChildren<PopupShow>())
        {
            GetComponentInChildren<PopupShow>().OnShowComplete = () =>
            {
                bearTransform.SetParent(transform);
                bearTransform.SetAsFirstSibling();
                bearTransform.gameObject.SetActive(true);
            };
        }
    }

    void OnDisable()
    {
        for (int i = 0; i < languageButtons.Length; i++)
        {
            languageButtons[i].OnLanguageButtonPressed -= OnLanguageButtonPressed;
        }

        // Dropping the purchase handler here means a restore still in progress when the popup
        // closes no longer calls back into it.
        IAPController.SharedController().OnPurchaseComplete -= OnPurchaseComplete;

        // This runs on every disable, including when the premium or reset popup hides this one.
        SoundManager.SharedManager().SetSoundOn(soundToggle.isOn);
        SoundManager.SharedManager().SetMusicOn(musicToggle.isOn);

        // Analytics record the language and music state once, as they are when the popup goes
        // away, not on each change.
        AnalyticsManager.LogLanguageChangeEvent(LocalizationManager.GetCurrentLanguageKey());
        AnalyticsManager.LogMusicToggleEvent(SoundManager.SharedManager().IsMusicOn());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClosePressed();
        }
    }

    /// <summary>
    /// Switches the language and activates exactly the button whose languageKey equals key. If no
    /// button matches, all of them are deactivated.
    /// </summary>
    void OnLanguageButtonPressed(string key)
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        LocalizationManager.ChangeLanguage(key);

        for (int i = 0; i < languageButtons.Length; i++)
        {
            if (languageButtons[i].languageKey.Equals(key))
            {
                languageButtons[i].MakeActive();
            }
            else
            {
                languageButtons[i].MakeDeactive();
            }
        }
    }

    /// <summary>
    /// Unsubscribes first, so each reset popup reaches this handler at most once, then shows
    /// settings again. Stats are cleared only on a successful dismissal.
    /// </summary>
    void OnResetAchievementsPopupDismissed(ResetAchievementsPopup popup, bool isSuccessful)
    {
        popup.OnDismissed -= OnResetAchievementsPopupDismissed;
        gameObject.SetActive(true);

        if (isSuccessful)
        {
            DataManager.ResetGameStats();
        }
    }

    void OnPurchaseComplete(bool success, string productId, string error)
    {
        // One-shot handler: it removes itself before acting, so later purchase events do not reach
        // this popup.
        IAPController.SharedController().OnPurchaseComplete -= OnPurchaseComplete;

        processingPanelObj.SetActive(false);
        // On failure only the processing panel is hidden and the popup stays open. On success the
        // popup is destroyed rather than refreshed.
        if (success)
        {
            DataManager.isFullVersion = true;
            DataManager.PurchaseFullVersion();

            Destroy(gameObject);
        }
    }

    #region UI related methods

    public void OnGoPremiumPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        // Settings are hidden, not destroyed, so the premium popup's callback can either show them
        // again or destroy them.
        gameObject.SetActive(false);

        PremiumInfoPopup premiumInfoPopup = Instantiate(premiumInfoPopupPrefab);
        premiumInfoPopup.gameObject.SetActive(false);
        // The new popup starts inactive under this popup's parent, so it shares the same
        // container.
        premiumInfoPopup.transform.SetParent(transform.parent);
        RectTransformExtension.AdjustBounds(premiumInfoPopup.GetComponent<RectTransform>(), true);
        premiumInfoPopup.Init("MainMenu.PremiumDescription", (success) =>
        {
            if (success)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(true);
            }
        });
    }

    public void OnClosePressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        bearTransform.gameObject.SetActive(false);

        // Destruction waits for the hide animation's callback; with no PopupHide child, the bear
        // is hidden but the popup stays open.
        if (GetComponentInChildren<PopupHide>())
        {
            GetComponentInChildren<PopupHide>().Hide(() =>
            {
                Destroy(gameObject);
            });
        }
    }

    public void OnSoundTogglePressed()
    {
        // Unlike music, sound is set from the toggle's own isOn value rather than flipped.
        SoundManager.SharedManager().SetSoundOn(soundToggle.isOn);
        SoundManager.SharedManager().PlayButtonClickSound();        
    }

    /// <summary>
    /// Music is flipped through ToggleMusic rather than read from musicToggle, and OnDisable later
    /// writes musicToggle.isOn back, so both must stay in step.
    /// </summary>
    public void OnMusicTogglePressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();
        SoundManager.SharedManager().ToggleMusic();
    }

    public void OnResetPressed()
    {
        SoundManager.SharedManager().PlayButtonClickSound();

        // The reset popup is created inactive under the same parent, and this popup hides itself
        // until OnResetAchievementsPopupDismissed brings it back.
        ResetAchievementsPopup popup = Instantiate(resetAchievementsPopup);
        popup.gameObject.SetActive(false);
        popup.transform.SetParent(transform.parent);
        RectTransformExtension.AdjustBounds(popup.GetComponent<RectTransform>(), true);
        popup.OnDismissed += OnResetAchievementsPopupDismissed;
        gameObject.SetActive(false);
    }

    public void OnRestorePurchasesPressed()
    {
        // The panel stays up until OnPurchaseComplete fires.
        processingPanelObj.SetActive(true);
        IAPController.SharedController().OnPurchaseComplete += OnPurchaseComplete;
        IAPController.SharedController().RestorePurchases();
    }

    #endregion
}
