/*
 * Drives the game from text commands in place of a real player and engine loop. Start sets the
 * platform, screen size and saved preferences, registers the scene and prefab builders once per
 * process, and loads the main menu. Execute splits a command line and sends it to Show, Click,
 * Drag, Menu or to the input, microphone and engine-stepping calls; most input commands end by
 * stepping the engine so their effect is visible. Show prints the active tree using
 * sibling-numbered names, and Click matches paths built from the same names, so a name copied from
 * Show's output can be tapped.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: registers the scenes and prefabs, loads the main menu, delivers a
/// player's input and prints the screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Set on the first Start, so a later Start with other settings reuses the prefabs and scenes
    /// registered the first time instead of registering them again.
    /// </summary>
    static bool registered;

    public static void Start(RuntimePlatform platform, int screenWidth, int screenHeight, string prefsPath)
    {
        Application.platform = platform;
        Screen.width = screenWidth;
        Screen.height = screenHeight;
        // Preferences are loaded before the main menu scene is loaded, so the first scene sees the
        // saved state.
        PlayerPrefs.Load(prefsPath);
        if (!registered)
        {
            registered = true;
            Prefabs.Register();
            MainMenuScene.Register();
            PlayScenes.Register();
            LearningScenes.Register();
        }
        Engine.LoadScene(SceneSwitcher.mainMenuScene);
    }

    /// <summary>
    /// Runs one command line; returns false for an unknown command.
    /// </summary>
    public static bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line counts as done, not as an unknown command.
        if (words.Length == 0)
        {
            return true;
        }
        // The argument is the rest of the trimmed line after the command word, with inner spaces
        // kept: "click Player2/GameComplete/Restart" gives "Player2/GameComplete/Restart".
        string argument = line.Trim().Substring(words[0].Length).Trim();
        switch (words[0])
        {
            case "show":
                Console.Write(Show());
                return true;
            case "click":
                Click(argument);
                return true;
            case "key":
                // Escape is the only key name accepted; any other makes the whole line unknown.
                if (argument != "escape")
                {
                    return false;
                }
                Input.PressKey(KeyCode.Escape);
                Engine.Step();
                return true;
            case "wait":
                // Invariant culture, so "0.5" parses the same on any machine locale.
                Engine.RunFor(float.Parse(argument, CultureInfo.InvariantCulture));
                return true;
            case "drag":
                // Needs at least four numbers after the word: start x and y, then end x and y, in
                // screen pixels; further words are ignored.
                float[] p = words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
                Drag(new Vector3(p[0], p[1]), new Vector3(p[2], p[3]));
                return true;
            case "mic":
                // Only stores the file path; no frame is stepped here, so it takes effect on a
                // later command.
                Microphone.inputFile = argument;
                return true;
            case "menu":
                Menu(argument);
                return true;
        }
        return false;
    }

    /// <summary>
    /// The scene's active objects as an indented tree, with each one's text, button or toggle
    /// state, image fill, alpha and a sprite not named after its object, and a box collider's
    /// screen rectangle.
    /// </summary>
    public static string Show()
    {
        StringBuilder screen = new StringBuilder("scene " + Engine.sceneName + "\n");
        foreach (GameObject root in Engine.SceneRoots())
        {
            ShowObject(root.transform, 0, screen);
        }
        return screen.ToString();
    }

    static void ShowObject(Transform t, int depth, StringBuilder screen)
    {
        GameObject go = t.gameObject;
        // Checks activeSelf and returns before recursing, so an inactive object hides its whole
        // subtree, such as a popup root that Build.Popup leaves inactive.
        if (!go.activeSelf)
        {
            return;
        }
        // Two spaces of indent per depth level.
        screen.Append(new string(' ', depth * 2)).Append(NameOf(t));
        Text text = go.GetComponent<Text>();
        if (text != null)
        {
            // Newlines are escaped so each object stays on one output line.
            screen.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        }
        Selectable selectable = go.GetComponent<Selectable>();
        if (selectable != null)
        {
            // Toggle is tested first because it is also a Selectable; any other Selectable prints
            // as [button].
            screen.Append(selectable is Toggle ? (((Toggle)selectable).isOn ? " [on]" : " [off]") : " [button]");
            if (!selectable.interactable)
            {
                screen.Append(" [disabled]");
            }
        }
        Image image = go.GetComponent<Image>();
        // Fill and alpha are printed only when they differ from exactly 1, so untouched images add
        // nothing to the line.
        if (image != null && image.fillAmount != 1)
        {
            screen.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        }
        if (image != null && image.color.a != 1)
        {
            screen.Append(" alpha=").Append(image.color.a.ToString("0.00", CultureInfo.InvariantCulture));
        }
        // Build names placeholder sprites after their object by default, so only a differing name
        // is printed: the learning stars Star1 to Star3 use a sprite named "Star" and print "
        // sprite=Star".
        if (image != null && image.sprite != null && image.sprite.name != go.name)
        {
            screen.Append(" sprite=").Append(image.sprite.name);
        }
        BoxCollider2D box = go.GetComponent<BoxCollider2D>();
        // Looked up for every object; the rect is printed only when the scene has a camera.
        Camera camera = UnityEngine.Object.FindObjectOfType<Camera>();
        if (box != null && camera != null)
        {
            Vector3 min = WorldToScreen(camera, box.bounds.min), max = WorldToScreen(camera, box.bounds.max);
            screen.AppendFormat(CultureInfo.InvariantCulture, " rect=({0:0},{1:0})-({2:0},{3:0})", min.x, min.y, max.x, max.y);
        }
        screen.Append('\n');
        foreach (Transform child in t)
        {
            ShowObject(child, depth + 1, screen);
        }
    }

    public static Vector3 WorldToScreen(Camera camera, Vector3 world)
    {
        // Example: orthographic size 5 and a 1000-pixel-high screen give 100 pixels per unit; with
        // the camera at x 0, y 0 and a 600-pixel-wide screen, world point (1, -2) maps to (300 +
        // 100, 500 - 200) = (400, 300). The origin is the bottom-left corner and z is dropped.
        float pixelsPerUnit = Screen.height / (2 * camera.orthographicSize);
        Vector3 centre = camera.transform.position;
        return new Vector3(Screen.width / 2f + (world.x - centre.x) * pixelsPerUnit, Screen.height / 2f + (world.y - centre.y) * pixelsPerUnit);
    }

    /// <summary>
    /// Objects that share a name with a sibling are told apart by a number: TableButton#2.
    /// </summary>
    static string NameOf(Transform t)
    {
        // Roots are compared with the other scene roots, children with their parent's children, in
        // sibling order.
        Transform[] siblings = t.parent == null ? Engine.SceneRoots().Select(r => r.transform).ToArray() : t.parent.Cast<Transform>().ToArray();
        Transform[] namesakes = siblings.Where(s => s.name == t.name).ToArray();
        // Numbering is 1-based by position among the namesakes, so the second of three siblings
        // named TableButton is TableButton#2; a unique name gets no number.
        return namesakes.Length > 1 ? t.name + "#" + (Array.IndexOf(namesakes, t) + 1) : t.name;
    }

    static string PathOf(Transform t)
    {
        // Joins NameOf from the root down, for example "Canvas/Tables/Buttons/TableButton#2".
        return t.parent == null ? NameOf(t) : PathOf(t.parent) + "/" + NameOf(t);
    }

    /// <summary>
    /// Taps the first active button or toggle whose path ends with the name, then runs one frame.
    /// </summary>
    public static void Click(string name)
    {
        // The leading "/" makes the match stop at a name boundary: "Table1" matches ".../Table1"
        // but not ".../Table11", and a full path from the root also matches. Objects that are
        // inactive or disabled are skipped, and when several still match the first returned wins,
        // so a longer path or a #n suffix picks one.
        Selectable target = UnityEngine.Object.FindObjectsOfType<Selectable>().FirstOrDefault(s => (s is Button || s is Toggle) && s.isActiveAndEnabled && ("/" + PathOf(s.transform)).EndsWith("/" + name));
        if (target == null)
        {
            Console.WriteLine("no button " + name);
            return;
        }
        if (!target.interactable)
        {
            Console.WriteLine(name + " is disabled");
        }
        else
        {
            // A toggle is flipped before its ToggleTap event fires, so the handler sees the new
            // state, as Build.Toggle describes.
            Engine.Run(() =>
            {
                if (target is Toggle)
                {
                    ((Toggle)target).isOn = !((Toggle)target).isOn;
                    ToggleTap tap = target.GetComponent<ToggleTap>();
                    if (tap != null)
                    {
                        tap.onTap.Invoke();
                    }
                }
                else
                {
                    ((Button)target).onClick.Invoke();
                }
            });
        }
        // Reached for a disabled target as well as after a tap, but not when nothing matched.
        Engine.Step();
    }

    /// <summary>
    /// Presses at the first point, moves to the second over several frames and releases: the
    /// mouse, or a touch on Android and iPhone.
    /// </summary>
    public static void Drag(Vector3 from, Vector3 to)
    {
        // Touch input on Android and iPhone, the mouse on every other platform.
        bool touch = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        // One step per 10 pixels, at least 2: a 55-pixel drag gives 5 steps, so six pressed frames
        // at 0, 0.2 … 1 of the way, then one release frame.
        int steps = Math.Max(2, (int)(Vector3.Distance(from, to) / 10));
        for (int i = 0; i <= steps; i++)
        {
            Vector3 point = Vector3.Lerp(from, to, (float)i / steps);
            if (touch)
            {
                // The first point begins the touch and every later one moves it; the mouse is
                // simply held down on each step.
                Input.SetTouch(point, i == 0 ? TouchPhase.Began : TouchPhase.Moved);
            }
            else
            {
                Input.SetMouse(point, true);
            }
            Engine.Step();
        }
        // The release happens at the end point in its own frame.
        if (touch)
        {
            Input.SetTouch(to, TouchPhase.Ended);
        }
        else
        {
            Input.SetMouse(to, false);
        }
        Engine.Step();
    }

    /// <summary>
    /// Runs the editor context-menu item of the scene's components.
    /// </summary>
    public static void Menu(string item)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // Private methods are searched too, since a context-menu method need not be public.
            foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // The first component method carrying the item is invoked with no arguments and
                // the search ends, even if other components have the same item.
                if (method.GetCustomAttributes<ContextMenu>().Any(m => m.menuItem == item))
                {
                    Engine.Run(() => method.Invoke(behaviour, null));
                    return;
                }
            }
        }
        Console.WriteLine("no menu item " + item);
    }
}
