using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The tests share one engine, as Unity's static state is shared: they don't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the host as a player would, and reads what the scripts put on screen.
/// </summary>
static class Play
{
    static readonly string prefsPath = Path.Combine(Path.GetTempPath(), "tests-" + Environment.ProcessId + ".prefs");
    static StringWriter output = new StringWriter();

    /// <summary>
    /// Starts at the main menu afresh: no progress, the free version, English, nothing allowed yet.
    /// </summary>
    public static void Fresh(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        File.Delete(prefsPath);
        UnityPurchasing.TestApprovesPurchases = false;
        Application.granted.Clear();
        Microphone.inputFile = null;
        Engine.errors.Clear();
        output = new StringWriter();
        Console.SetOut(output);
        Host.Start(platform, 1920, 1080, prefsPath);
        LocalizationManager.ChangeLanguage(LocalizationManager.englishKey);
        Engine.Step();
    }

    /// <summary>
    /// What the stand-ins printed since the last call: sounds, analytics events, links.
    /// </summary>
    public static string Output()
    {
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    public static void Click(string name)
    {
        Host.Click(name);
        Assert.Empty(Engine.errors);
    }

    public static void Wait(float seconds)
    {
        Engine.RunFor(seconds);
        Assert.Empty(Engine.errors);
    }

    /// <summary>
    /// Taps a button and waits out the scene switch's fade.
    /// </summary>
    public static void Open(string button, string scene)
    {
        Click(button);
        Wait(0.5f);
        Assert.Equal(scene, Engine.sceneName);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// The text of the first active label whose path ends with the name.
    /// </summary>
    public static string Text(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<Text>().First(t => PathOf(t.transform).EndsWith("/" + name) || t.name == name).text;
    }

    public static bool IsShown(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().Any(g => g.name == name);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    /// <summary>
    /// Runs the game as its own program with these commands on standard input, as a player starts
    /// it; returns what it printed.
    /// </summary>
    public static string RunProgram(string prefs, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\" --prefs \"" + prefs + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using (Process program = Process.Start(start))
        {
            program.StandardInput.Write(string.Join("\n", commands) + "\n");
            program.StandardInput.Close();
            string printed = program.StandardOutput.ReadToEnd();
            program.WaitForExit();
            return printed;
        }
    }
}
