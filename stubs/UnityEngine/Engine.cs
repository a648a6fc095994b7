// Plain stand-in for the Unity engine (4.x API), not the engine: the frame loop and level
// loading that the engine's player runs, and the static services the scripts call (Time,
// Application, PlayerPrefs, Screen, Input, AudioListener, Debug). No physics, no rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side: the scenes in build order, and one frame at a time.</summary>
    public static class Engine
    {
        public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        public static float FrameTime = 0.02f;
        public static bool QuitRequested;
        /// <summary>True when the last frame ended by loading a level.</summary>
        public static bool LevelLoaded;
        public static IEnumerable<GameObject> Objects => objects;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static string pendingLevel;
        internal static float gameTime;
        static readonly List<Component> notAwake = new List<Component>();
        static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        static bool building;

        internal static void Added(Component c)
        {
            if (building) notAwake.Add(c);
            else Call(c, "Awake");
        }

        /// <summary>Replaces the scene's objects by those the scene's builder makes, then wakes them.</summary>
        public static void Load(string name)
        {
            int index = Scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                Debug.Log("Level '" + name + "' (-1) couldn't be loaded");
                return;
            }
            objects.Clear();
            doomed.Clear();
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0;
            building = true;
            Scenes[index].Value();
            building = false;
            var waking = notAwake.ToArray();
            notAwake.Clear();
            foreach (var c in waking) Call(c, "Awake");
        }

        public static void Frame()
        {
            LevelLoaded = false;
            // In Unity, deltaTime is the measured length of the last frame. Here every frame
            // advances a fixed FrameTime times timeScale: 0.02 s at scale 1, and 0 while timeScale
            // is 0.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.timeSinceLevelLoad += Time.deltaTime;
            gameTime += Time.deltaTime;
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours()) Call(b, "Update");
            foreach (var b in Behaviours()) Call(b, "LateUpdate");
            GUI.calls.Clear();
            // Unity calls OnGUI several times a frame, once per GUI event such as layout and
            // repaint. Here each behaviour gets one OnGUI call a frame, after the last frame's
            // recorded calls are cleared.
            foreach (var b in Behaviours())
            {
                GUI.contentColor = Color.white;
                Call(b, "OnGUI");
            }
            Input.EndFrame();
            foreach (var d in doomed.Where(d => d.due <= gameTime).ToArray())
            {
                doomed.Remove(d);
                Remove(d.obj);
            }
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                Load(level);
                LevelLoaded = true;
            }
        }

        static MonoBehaviour[] Behaviours() =>
            objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();

        /// <summary>Calls the named method, private or not, as the engine does; false when there is none.</summary>
        internal static bool Call(Component c, string method)
        {
            var m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Type.EmptyTypes, null);
            if (m == null) return false;
            if (!objects.Contains(c.gameObject)) return true;
            try
            {
                m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
            return true;
        }

        internal static void Destroy(Object obj, float t) => doomed.Add((obj, gameTime + t));

        static void Remove(Object obj)
        {
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            if (!(obj is GameObject g)) return;
            g.transform.parent = null;
            foreach (var t in g.transform.Subtree()) objects.Remove(t.gameObject);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float timeSinceLevelLoad;
    }

    public static class Application
    {
        static string dataPath;

        /// <summary>A folder under the user's home unless the host sets another.</summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".minirace");
            // Unity's persistentDataPath is read-only; this setter lets the host move the data
            // folder.
            set => dataPath = value;
        }

        public static string loadedLevelName { get; internal set; }
        public static void LoadLevel(string name) => Engine.pendingLevel = name;
        public static void LoadLevel(int index) => Engine.pendingLevel = Engine.Scenes[index].Key;
        public static void Quit() => Engine.QuitRequested = true;
    }

    /// <summary>Kept as key=value lines in a file in Application.persistentDataPath, written by Save().</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;
        /// <summary>
        /// Unity keeps PlayerPrefs in a store of the platform, such as the registry on Windows.
        /// This stub keeps them in a key=value text file instead.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        int i = line.IndexOf('=');
                        if (i > 0) prefs[line.Substring(0, i)] = line.Substring(i + 1);
                    }
                return prefs;
            }
        }

        public static int GetInt(string key, int defaultValue) =>
            Prefs.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void DeleteKey(string key) => Prefs.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum ScreenOrientation { Portrait, LandscapeLeft }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width => 800;
        public static int height => 480;
        public static bool showCursor = true;
        public static ScreenOrientation orientation;
    }

    /// <summary>
    /// Only three keys, numbered 0 to 2, unlike Unity's full KeyCode enum, where Escape is 27 and
    /// Space is 32.
    /// </summary>
    public enum KeyCode { None, Escape, Space }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>All set by the host; key and button presses last one frame.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        public static readonly List<Touch> Touches = new List<Touch>();
        public static bool MouseHeld, MousePressed;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => KeysUp.Contains(key);
        public static bool anyKeyDown => KeysDown.Count > 0 || MousePressed;
        public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;
        public static Touch[] touches => Touches.ToArray();
        public static int touchCount => Touches.Count;
        /// <summary>
        /// Only the left button (0) is ever reported; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && MouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && MousePressed;

        internal static void EndFrame()
        {
            KeysDown.Clear();
            KeysUp.Clear();
            MousePressed = false;
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
