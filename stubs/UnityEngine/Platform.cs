// Stand-in for the Unity engine (UnityEngine): time, input, screen, application, PlayerPrefs,
// Resources, scenes, logging, and plain stand-ins for the Social (sign-in and leaderboard) and
// Analytics services, which print what they are asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// The host sets the input; a key press, a button press or release and a touch's phase last one
    /// frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld;
        static bool mouseUp;
        static Touch[] currentTouches = new Touch[0];

        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so any other button always reads false, unlike Unity, which
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return currentTouches.ToArray(); } }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
        }

        public static void SetTouch(Vector3 position, TouchPhase phase)
        {
            currentTouches = new[] { new Touch { position = position, phase = phase } };
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseUp = false;
            if (currentTouches.Any(t => t.phase == TouchPhase.Ended))
            {
                currentTouches = new Touch[0];
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed unless it is assigned, whereas Unity reports the real screen.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2,
    }

    public static class Application
    {
        /// <summary>
        /// What the user has allowed so far.
        /// </summary>
        public static readonly HashSet<UserAuthorization> granted = new HashSet<UserAuthorization>();

        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        public static string identifier = "com.DefaultCompany.Game";
        public static bool isQuitRequested;

        public static void Quit()
        {
            isQuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // Unity opens the address in a browser, but this stub only prints it.
            Console.WriteLine("[url] " + url);
        }

        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return granted.Contains(mode);
        }

        /// <summary>
        /// Granted, as by a user tapping Allow.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            granted.Add(mode);
            return new AsyncOperation();
        }
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize = 1024;
    }

    public class AsyncOperation
    {
    }

    /// <summary>
    /// Ints and strings kept in a file that the host names; written on Save.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string filePath;

        public static void Load(string path)
        {
            filePath = path;
            values.Clear();
            if (path != null && File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0)
                    {
                        values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                }
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return values.ContainsKey(key) && int.TryParse(values[key], out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value.ToString();
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.ContainsKey(key) ? values[key] : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Unlike Unity, which keeps any string, this stub turns newlines and tabs into spaces,
            // so each entry stays on one tab-separated line of the file.
            values[key] = value.Replace("\n", " ").Replace("\t", " ");
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        public static void Save()
        {
            if (filePath != null)
            {
                File.WriteAllLines(filePath, values.Select(v => v.Key + "\t" + v.Value));
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A registered prefab first, then a file of the build output's Resources folder; a missing
        /// sound is a blank, silent one-second clip named after the path.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Engine.ResourcePrefab(path);
            if (prefab != null)
            {
                return systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object) ? prefab : prefab.GetComponent(systemTypeInstance);
            }
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (systemTypeInstance == typeof(AudioClip))
            {
                // Unity returns null for a clip that is missing, but this stub returns a silent
                // clip instead.
                return File.Exists(file + ".wav") ? AudioClip.FromWav(path, file + ".wav") : AudioClip.Create(path, 44100, 1, 44100, false);
            }
            if (File.Exists(file + ".txt"))
            {
                TextAsset asset = new TextAsset(File.ReadAllText(file + ".txt"));
                asset.name = Path.GetFileName(path);
                return asset;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// Plain stand-in for the sign-in and leaderboard services: there is no service here, so every
    /// answer is false.
    /// </summary>
    public static class Social
    {
        class LocalUser : SocialPlatforms.ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }

        public static SocialPlatforms.ILocalUser localUser { get { return new LocalUser(); } }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[social] report score " + score + " to " + board + ": not signed in");
            callback(false);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("[social] show leaderboard: not signed in");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    /// <summary>
    /// Plain stand-in for the analytics service: each event is printed with its values.
    /// </summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("[analytics] " + customEventName + string.Concat(eventData.Select(d => " " + d.Key + "=" + d.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
