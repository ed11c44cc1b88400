// Stand-in for the Unity engine (not rebuilt here): time, input, application, player prefs, logging,
// resources, the social API, the Android bridge (the device) and the UI components, headless.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float unscaledDeltaTime;
        public static float timeScale = 1;
        public static float realtimeSinceStartup;
    }

    public static class Input
    {
        public static int touchCount { get { return Engine.held ? 1 : 0; } }
        public static bool GetMouseButton(int button) { return Engine.held && button == 0; }
        public static bool GetKeyDown(KeyCode key) { return Engine.keyDown == key; }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static NetworkReachability internetReachability
        {
            get
            {
                if (Engine.reachability.HasValue) return Engine.reachability.Value;
                return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
                    ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
            }
        }

        public static void LoadLevel(string name) { Engine.RequestLoad(new AsyncOperation { scene = name }); }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation { scene = name };
            Engine.RequestLoad(operation);
            return operation;
        }

        /// <summary>
        /// Only prints the address and opens nothing, unlike Unity, which hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("[Application] OpenURL " + url); }

        public static void Quit()
        {
            Engine.Print("[Application] Quit");
            // Instead of ending the process as Unity does, the flag makes Engine.Step stop running
            // frames.
            Engine.quitRequested = true;
        }
    }

    /// <summary>Kept in a file under Application.persistentDataPath, one preference a line.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                        }
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            // The whole file is rewritten on every set, whereas Unity keeps changes in memory
            // until they are saved.
            File.WriteAllLines(FilePath, values.Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return HasKey(key) && int.TryParse(Values[key], out value) ? value : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Values[key] : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message)); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
    }

    /// <summary>Loads the files under the program's Resources folder; a sprite is named after its file.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Path.GetFileName(path);
            if (!Directory.Exists(folder) || !Directory.GetFiles(folder, file + ".*").Any()) return null;
            // Each call makes a new empty asset that carries only the name, while Unity loads the
            // file's content and returns the same instance on repeated loads.
            T asset = new T();
            asset.name = file;
            return asset;
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
    }

    public static class Social
    {
        public static ISocialPlatform Active;
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
    }

    /// <summary>The Android device: an object records the calls made on it, and the activity prints
    /// the intent that it is asked to start.</summary>
    public class AndroidJavaObject
    {
        private readonly string className;
        private readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            // Returns this object cast to T, so asking for a string, number or bool throws
            // InvalidCastException, where Unity returns the Java method's result.
            return (T)(object)this;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "startActivity") Engine.Print("[Android] startActivity " + args[0]);
            calls.Add(methodName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(string)) return (T)(object)(className + "." + fieldName);
            return (T)(object)new AndroidJavaObject(className + "." + fieldName);
        }

        public override string ToString() { return className + " " + string.Join(" ", calls); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
    }
}

namespace UnityEngine.Advertisements
{
    internal static class Placeholder { }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent
        {
            private readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (Action a in listeners.ToList()) a(); }
        }

        [NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}
