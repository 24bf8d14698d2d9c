// Stand-in for Unity's static services: Time, Input, Debug, PlayerPrefs (a plain text file a
// person can edit), Resources (a folder beside the program), Application, SceneManager and
// QualitySettings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, sinceLoad;

        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get { return (float)now; } }
        public static float timeSinceLevelLoad { get { return (float)sinceLoad; } }
    }

    public enum KeyCode
    {
        Escape,
        RightControl,
        PageDown
    }

    public static class Input
    {
        internal static readonly Dictionary<string, int> pressed = new Dictionary<string, int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static int Stage(string name)
        {
            int stage;
            return pressed.TryGetValue(name, out stage) ? stage : 0;
        }

        public static bool GetKeyDown(KeyCode key) { return Stage(key.ToString()) == 1; }
        public static bool GetKeyUp(KeyCode key) { return Stage(key.ToString()) == 2; }
        /// <summary>
        /// GetButton is true only in the frame a name is pressed, like GetButtonDown, while Unity's
        /// GetButton stays true as long as the button is held. GetKeyUp here fires the frame after
        /// the press.
        /// </summary>
        public static bool GetButton(string name) { return Stage(name) == 1; }
        public static bool GetButtonDown(string name) { return Stage(name) == 1; }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        internal static void NextFrame()
        {
            foreach (string name in pressed.Keys.ToList())
            {
                if (pressed[name] >= 2)
                    pressed.Remove(name);
                else
                    pressed[name]++;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color)) { }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null)
                    return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int space = line.IndexOf(' '), equals = line.IndexOf('=');
                        if (space < 0 || equals < space)
                            continue;
                        string type = line.Substring(0, space), key = line.Substring(space + 1, equals - space - 1).Trim();
                        string text = line.Substring(equals + 1).Trim();
                        if (type == "int")
                            values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                        else if (type == "float")
                            values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                        else
                            values[key] = text;
                    }
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// Each Set and each DeleteKey rewrites the whole file at once, whereas Unity writes
        /// PlayerPrefs to disk on Save or at quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, values.Select(kv => string.Format(CultureInfo.InvariantCulture, "{0} {1}={2}",
                kv.Value is int ? "int" : kv.Value is float ? "float" : "string", kv.Key, kv.Value)));
        }

        static T Get<T>(string key, T fallback)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : fallback;
        }

        public static int GetInt(string key) { return Get(key, 0); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Any file with a matching name, whatever its extension, loads as a TextAsset holding
            // its text; Unity also returns other asset types.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            // The folder comes from PERSISTENT_DATA_PATH or from a folder under the working
            // directory, not from Unity's per-platform path.
            get { return Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "PersistentData"); }
        }

        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }

        public static string loadedLevelName { get { return Host.SceneName; } }

        public static void LoadLevel(int index) { Host.RequestLoad(Host.SceneAt(index)); }

        /// <summary>
        /// Unlike Unity, Quit prints a line and only sets a flag on the host.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
    }
}
