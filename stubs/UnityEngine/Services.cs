// Stand-in for the game engine's services (not the engine itself): time, settings, resources,
// scenes, the device, input and the console, with only the members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        public static string GetString(string key) { return values.TryGetValue(key, out var v) ? v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public class Sprite : Object { }
    public class Material : Object { public Shader shader; }
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Registers a prefab under its Resources path (for the host); it stays out of the scene.</summary>
        public static void Add(string path, Func<GameObject> make)
        {
            Loop.loading = true;
            var prefab = make();
            Loop.loading = false;
            Loop.roots.Remove(prefab);
            Loop.Built(new[] { prefab });
            prefabs[path] = prefab;
        }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>A prefab that was registered; art that no file holds comes back as a blank placeholder named after its path.</summary>
        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject)) return prefabs.TryGetValue(path, out var prefab) ? prefab : null;
            var art = (Object)Activator.CreateInstance(type);
            art.name = path;
            return art;
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The device has a network unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class QualitySettings
    {
        static int level = 1;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static int GetQualityLevel() { return level; }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }

    /// <summary>The left mouse button only, which the host presses over an object, moves and releases;
    /// taps come as the host's typed commands.</summary>
    public static class Input
    {
        internal static GameObject pressed;
        static bool down;
        static float movedX;
        public static Vector3 mousePosition { get; private set; }
        public static bool GetMouseButton(int button) { return button == 0 && pressed != null; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        /// <summary>"Mouse X": this frame's move in pixels times 0.1, the sensitivity of the engine's default mouse axes.</summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse X" ? movedX * 0.1f : 0; }

        /// <summary>The mouse for the next frame (for the host): held over an object, or released (null), at a position.</summary>
        public static void Mouse(GameObject over, Vector3 position)
        {
            down = over != null && pressed == null;
            movedX = over != null && !down ? position.x - mousePosition.x : 0;
            pressed = over;
            mousePosition = position;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public GameObject[] GetRootGameObjects() { return Loop.roots.ToArray(); }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static string active;

        /// <summary>Registers how a scene is built (for the host).</summary>
        public static void Add(string name, Action build) { builders[name] = build; }

        /// <summary>Destroys the scene and builds it again at the end of the frame.</summary>
        public static void LoadScene(string name) { Loop.sceneToLoad = name; }
        public static Scene GetActiveScene() { return new Scene { name = active }; }
    }
}
