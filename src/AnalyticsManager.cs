using System.Collections.Generic;
using UnityEngine.Analytics;

/// <summary>
/// Each call sends one custom event carrying its arguments.
/// </summary>
public static class AnalyticsManager
{
    public static void LogGameStartEvent(string language, bool musicOn)
    {
        var data = new Dictionary<string, object>();
        data.Add("language", language);
        data.Add("musicOn", musicOn);

        Analytics.CustomEvent("GameStart", data);
    }

    /// <summary>
    /// Sent when a round of a mode ends, with the whole seconds it lasted.
    /// </summary>
    public static void LogGameModeEvent(string mode, int seconds)
    {
        var data = new Dictionary<string, object>();
        data.Add("mode", mode);
        data.Add("seconds", seconds);

        Analytics.CustomEvent("GameMode", data);
    }

    public static void LogLanguageChangeEvent(string language)
    {
        var data = new Dictionary<string, object>();
        data.Add("language", language);

        Analytics.CustomEvent("LanguageChange", data);
    }

    public static void LogMusicToggleEvent(bool musicOn)
    {
        var data = new Dictionary<string, object>();
        data.Add("musicOn", musicOn);

        Analytics.CustomEvent("MusicToggle", data);
    }
}
