// Replaces the SmartLocalization package: the LanguageManager that LocalizationManager calls, with
// the texts read from Resources/Localization/Language.<code>.txt (one key=value a line).
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        private const string languageFilePrefix = "Localization/Language.";

        private static LanguageManager instance;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        private Dictionary<string, string> textValues = new Dictionary<string, string>();

        /// <summary>
        /// The scene's LanguageManager; one is made on its own object when the scene has none (or
        /// the last one was destroyed).
        /// </summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<LanguageManager>();
                }
                if (instance == null)
                {
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// An unknown language code is logged and leaves the current texts in place, with no
        /// change event.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            TextAsset languageFile = Resources.Load(languageFilePrefix + languageCode, typeof(TextAsset)) as TextAsset;
            if (languageFile == null)
            {
                Debug.Log("LanguageManager: no language file for " + languageCode);
                return;
            }

            textValues = ParseTextValues(languageFile.text);

            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        /// <summary>
        /// Null for a key the current language does not hold.
        /// </summary>
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && textValues.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The key ends at the first '='; lines without one are skipped.
        /// </summary>
        private static Dictionary<string, string> ParseTextValues(string text)
        {
            var values = new Dictionary<string, string>();
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                int separator = line.IndexOf('=');
                if (separator <= 0)
                    continue;

                values[line.Substring(0, separator).Trim()] = line.Substring(separator + 1);
            }
            return values;
        }
    }
}
