// Stand-in for the Unity engine's player: the frame loop, Time, Input, Screen, Debug, Application,
// Resources and PlayerPrefs. Members marked "the stand-in's own" are for the host alone.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's own: runs frames as the engine's player loop does.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();

        /// <summary>
        /// Start for new scripts, trigger contacts, Update, coroutines, LateUpdate, then the
        /// destroys and the scene load asked for during the frame.
        /// </summary>
        public static void RunFrame()
        {
            Time.frameCount++;
            Time.timeAsDouble += Time.deltaTime;
            behaviours.RemoveAll(b => b.destroyed);
            StartNew();
            Physics.SendTriggers();
            Each("Update");
            coroutines.RemoveAll(c => !Alive(c));
            foreach (var coroutine in coroutines.ToList())
            {
                if (Alive(coroutine) && coroutine.Ready) coroutine.Step();
            }
            Each("LateUpdate");
            DestroyPending();
            SceneManagement.SceneManager.LoadPending();
            DestroyPending();
        }

        // A coroutine stops when it ends, or when its owner is destroyed or deactivated.
        static bool Alive(Coroutine c) => !c.done && c.owner && c.owner.gameObject.activeInHierarchy;

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void StartNew()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = behaviours.Where(b => !b.started && Runs(b)).ToList()).Count > 0)
            {
                foreach (var behaviour in waiting.Where(Runs))
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
        }

        static void Each(string message)
        {
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.started && Runs(behaviour)) behaviour.Send(message);
            }
        }

        static void DestroyPending()
        {
            foreach (var obj in pendingDestroy.ToList()) Object.DestroyImmediate(obj);
            pendingDestroy.Clear();
        }

        /// <summary>
        /// Removes every object, persistent ones too, for a new run of the program.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.DestroyTree();
            coroutines.Clear();
            pendingDestroy.Clear();
            SceneManagement.SceneManager.pending = null;
            Time.frameCount = 0;
            Time.timeAsDouble = 0;
            Application.quitRequested = false;
            PlayerPrefs.values = null;
        }

        /// <summary>
        /// Every object at the top of the hierarchy, in creation order.
        /// </summary>
        public static GameObject[] Roots => objects.Where(o => o.transform.parent == null).ToArray();

        /// <summary>
        /// Every object with that name, active or not.
        /// </summary>
        public static GameObject[] Named(string name) => objects.Where(o => o.name == name).ToArray();
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static double timeAsDouble;

        public static float deltaTime => 1f / 60f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // The stand-in's own: set by Quit; the host ends the run after the frame.
        public static bool quitRequested;

        public static bool isEditor => false;
        public static bool isPlaying => true;

        public static void Quit() { quitRequested = true; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        // The stand-in's own: the host's screen size in pixels.
        public static int width = 600;
        public static int height = 700;

        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        static bool button;
        static bool buttonBefore;
        static KeyCode key;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int index) => index == 0 && button;
        public static bool GetMouseButtonDown(int index) => index == 0 && button && !buttonBefore;
        public static bool GetKeyDown(KeyCode code) => code != KeyCode.None && key == code;

        /// <summary>
        /// The stand-in's own: the pointer, button 0 and a key pressed, for the next frame.
        /// </summary>
        public static void SetFrame(Vector3 pointer, bool buttonDown, KeyCode keyDown = KeyCode.None)
        {
            buttonBefore = button;
            button = buttonDown;
            mousePosition = pointer;
            key = keyDown;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads a file from the Resources folder beside the program, by name without extension.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null || typeof(T) != typeof(TextAsset)) return null;
            return (T)(Object)new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    /// <summary>
    /// Kept in one file, by default in the user's settings folder; the environment variable
    /// PLAYERPREFS_PATH names another. Values are read from it once a run and written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "playerprefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                {
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        var parts = line.Split('\t');
                        values[parts[0]] = parts[1];
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }
    }
}
