// Stand-in for the Unity engine's services: time, log, application, screen, camera, input, prefs, JSON and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>Unscaled time of the frame loop: the host steps it in real time.</summary>
        public static float realtimeSinceStartup { get; internal set; }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        class Logger : ILogger { public bool logEnabled { get; set; } = true; }

        public static ILogger unityLogger { get; } = new Logger();

        /// <summary>Raised with each line written to the log.</summary>
        public static event Action<string> Logged;

        public static void Log(object message)
        {
            if (!unityLogger.logEnabled) return;
            string text = message?.ToString() ?? "Null";
            Console.WriteLine(text);
            Logged?.Invoke(text);
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void LoadLevel(int index) => Engine.LoadScene(index);
    }

    public static class Screen
    {
        /// <summary>
        /// This stub starts at a fixed 1080 by 1920 and changes only through SetResolution, while
        /// Unity reports the device's screen.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>
        /// This stub returns whichever Camera it finds first; Unity returns the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        }
    }

    /// <summary>
    /// Only a few keys exist here, and their numbers differ from Unity's KeyCode values.
    /// </summary>
    public enum KeyCode { None, A, M, N, Escape, Space, Return }

    public static class Input
    {
        static readonly HashSet<KeyCode> nextDown = new HashSet<KeyCode>(), nextUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        /// <summary>The key goes down during the next frame only.</summary>
        public static void SimulateKeyDown(KeyCode key) => nextDown.Add(key);
        /// <summary>The key comes up during the next frame only.</summary>
        public static void SimulateKeyUp(KeyCode key) => nextUp.Add(key);

        internal static void NextFrame()
        {
            down.Clear(); up.Clear();
            down.UnionWith(nextDown); up.UnionWith(nextUp);
            nextDown.Clear(); nextUp.Clear();
        }

        internal static void Clear() { nextDown.Clear(); nextUp.Clear(); down.Clear(); up.Clear(); }
    }

    /// <summary>Kept in a JSON file across runs (UNITY_PLAYERPREFS names it; by default beside the program).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");

        static Dictionary<string, int> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(FilePath))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        /// <summary>
        /// This stub writes the file on every SetInt and DeleteAll, while Unity keeps changes in
        /// memory until Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString
        };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public struct Scene
    {
        public int buildIndex;
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public static class Handheld
    {
        public static int VibrateCount { get; private set; }
        /// <summary>
        /// This stub only counts the calls and does not vibrate anything.
        /// </summary>
        public static void Vibrate() => VibrateCount++;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.loads.Add(op);
            return op;
        }

        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}

namespace UnityEngine.Networking { internal static class NamespaceHolder { } }
namespace UnityEngine.Serialization { internal static class NamespaceHolder { } }
