using UnityEngine;
using UnityEngine.Purchasing;

using SmartLocalization;

/// <summary>
/// Wraps SmartLocalization's LanguageManager with a saved language choice and a static change
/// event. Init must run first. It hooks the manager's change callback to raise OnChangeLanguage,
/// applies the language stored in PlayerPrefs (English by default) and attaches DontDestroy to the
/// manager's object. Every ChangeLanguage call switches the manager and saves the key.
/// GetQuestionSoundPath turns the current key into a resource path for the spoken question.
/// </summary>
public static class LocalizationManager
{
    public const string englishKey = "en";
    public const string germanKey = "de";

    public delegate void OnChangeLanguageDelegate();

    public static event OnChangeLanguageDelegate OnChangeLanguage;

    private static bool isInitialized = false;

    private static string currentLanguageKey;
    private const string lastSavedLanguageKey = "LastSavedLanguageKey";

    /// <summary>
    /// Relays the library's change callback to this class's own subscribers, such as LocalizedText.
    /// </summary>
    private static void OnChangeLanguageCall(LanguageManager thisLanguageManager)
    {
        if(OnChangeLanguage!= null)
            OnChangeLanguage();
    }

    private static void SaveLanguage(string languageValue)
    {
        PlayerPrefs.SetString(lastSavedLanguageKey, languageValue);
        PlayerPrefs.Save();
    }

    private static string LoadLanguage()
    {
        return PlayerPrefs.GetString(lastSavedLanguageKey, englishKey);
    }

    public static void Init()
    {
		// The flag keeps repeated Init calls from subscribing twice or re-adding DontDestroy.
		if(!isInitialized)
		{
			isInitialized = true;
			// The relay is subscribed before the first ChangeLanguage call below.
			LanguageManager.Instance.OnChangeLanguage += OnChangeLanguageCall;

			currentLanguageKey = LoadLanguage();

			ChangeLanguage(currentLanguageKey);

			Object.FindObjectOfType<LanguageManager>().gameObject.AddComponent<DontDestroy>();
		}
    }

    public static string GetText(string key)
    {
        return LanguageManager.Instance.GetTextValue(key);
    }

    public static void ChangeLanguage(string languageKey)
    {
        currentLanguageKey = languageKey;

        LanguageManager.Instance.ChangeLanguage(languageKey);

        SaveLanguage(languageKey);
    }

    public static string GetCurrentLanguageKey()
    {
        // Stays null until Init or ChangeLanguage has run.
        return currentLanguageKey;
    }

    public static string GetQuestionSoundPath(int operand1, int operand2)
    {
        // Builds paths such as "TableSounds/German/3x4=" for 3 and 4 when the key is "de".
        string question = operand1+"x"+operand2+"=";

        var languageFolder = "English";

        // Keys other than the four listed keep the English folder.
        switch(GetCurrentLanguageKey())
        {
            case englishKey:
            languageFolder = "English";
            break;

            case germanKey:
            languageFolder = "German";
            break;

            case "pt":
            languageFolder = "Portugese";
            break;

            case "es":
            languageFolder = "Spanish";
            break;
        }
        return "TableSounds/"+languageFolder+"/" + question;
    }
}
