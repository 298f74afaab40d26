using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartAppliesTheSavedLanguageStartsTheMenuMusicAndLogsTheStartOncePerRun()
    {
        string prefs = Path.GetTempFileName();
        File.WriteAllText(prefs, "LastSavedLanguageKey\tde\n");

        string printed = Play.RunProgram(prefs, "click Settings", "wait 1", "show", "click Close", "wait 1", "click Challenge", "wait 1", "key escape", "click Yes", "wait 1");

        Assert.Contains("[audio] Sounds/MenuMusic", printed);
        Assert.Contains("Mit der Premium-Version", printed);
        Assert.Single(printed.Split('\n').Where(l => l.StartsWith("[analytics] GameStart")));
        Assert.Contains("[analytics] GameStart language=de musicOn=True", printed);
    }

    [Fact]
    public void EscapeOnTheMainMenuAsksAndNoKeepsTheMenuWhileYesQuits()
    {
        Play.Fresh();
        Input.PressKey(KeyCode.Escape);
        Play.Wait(0.5f);
        Assert.True(Play.IsShown("BackPopup(Clone)"));

        Play.Click("No");
        Play.Wait(0.5f);
        Assert.False(Play.IsShown("BackPopup(Clone)"));
        Assert.False(Application.isQuitRequested);

        string printed = Play.RunProgram(Path.GetTempFileName(), "key escape", "wait 1", "click Yes", "wait 1", "show");
        Assert.DoesNotContain("scene MainMenu", printed.Substring(printed.IndexOf("[analytics]")));
    }
}
