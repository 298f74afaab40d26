/*
 * Reads option pairs from the command line and starts the host with the platform, screen size and
 * prefs file. It runs one engine step, then passes each input line to Host.Execute until the input
 * ends or a quit is requested.
 */
using System;
using UnityEngine;

/// <summary>
/// Starts the game at the main menu and reads a player's commands, one a line, until the end of
/// the input or Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        RuntimePlatform platform = Application.platform;
        int width = Screen.width, height = Screen.height;
        string prefs = "game.prefs";
        // Options are read in pairs, so a lone trailing argument is ignored. Any unknown option
        // stops with exit code 2.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--platform":
                    platform = Enum.Parse<RuntimePlatform>(args[i + 1], true);
                    break;
                case "--screen":
                    // "--screen 800x600" gives width 800 and height 600.
                    string[] size = args[i + 1].Split('x');
                    width = int.Parse(size[0]);
                    height = int.Parse(size[1]);
                    break;
                case "--prefs":
                    prefs = args[i + 1];
                    break;
                default:
                    Console.Error.WriteLine("usage: Example [--platform NAME] [--screen WxH] [--prefs FILE]");
                    return 2;
            }
        }
        Host.Start(platform, width, height, prefs);
        Engine.Step();
        string line;
        while (!Application.isQuitRequested && (line = Console.ReadLine()) != null)
        {
            // A line that Host.Execute rejects prints the command list, and reading goes on.
            if (!Host.Execute(line))
            {
                Console.WriteLine("commands: show, click NAME, key escape, wait SECONDS, drag X1 Y1 X2 Y2, mic FILE, menu ITEM");
            }
        }
        return 0;
    }
}
