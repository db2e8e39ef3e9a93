// Stand-in for the Unity engine (UnityEngine): the player's platform services - application,
// screen, saved preferences, resources, log, layers, renderers, the Android bridge and Social.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum RuntimePlatform { LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        // Settable here so that a test can play on the Android stand-in.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate { get; set; } = -1;

        // host only: the last URL opened and whether Quit was called
        public static string lastURL;
        public static bool quitRequested;

        public static void OpenURL(string url) { lastURL = url; }
        public static void Quit() { quitRequested = true; }
    }

    // No screen here: a resolution that nothing reads is not kept.
    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    /// <summary>Preferences kept in memory and written to a file by Save, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        private static string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
        private static Dictionary<string, string> prefs;

        // host only: where the file lives (a test points it at a temporary folder)
        public static string folder
        {
            get { return folderPath; }
            set { folderPath = value; prefs = null; }
        }

        private static string FilePath { get { return Path.Combine(folderPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath)
                        ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static void DeleteAll() { Prefs.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(folderPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Prefs));
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // host only: an asset under a path relative to a Resources folder
        public static void Register(string path, Object asset) { assets[path] = asset; }

        // null when nothing is there, as in Unity
        public static Object Load(string path) { return assets.TryGetValue(path, out Object o) && o ? o : null; }
    }

    // The log goes to standard error, as Unity's goes to its log file, not to the screen.
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    /// <summary>Unity's built-in layers.</summary>
    public static class LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : string.Empty; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>The Android bridge: every call is recorded on its object; runOnUiThread runs the runnable.</summary>
    public class AndroidJavaObject : IDisposable
    {
        private readonly Dictionary<string, AndroidJavaObject> handed = new Dictionary<string, AndroidJavaObject>();

        // host only: the calls made on this object, with their arguments
        public readonly List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();

        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args)
        {
            calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable run) { run(); }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            calls.Add(new KeyValuePair<string, object[]>(methodName, args));
            return Hand<T>(methodName);
        }

        public T GetStatic<T>(string fieldName) { return Hand<T>(fieldName); }

        // The same member hands back the same stand-in object each time.
        private T Hand<T>(string member)
        {
            if (!handed.ContainsKey(member)) { handed[member] = new AndroidJavaObject(member); }
            return (T)(object)handed[member];
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}
