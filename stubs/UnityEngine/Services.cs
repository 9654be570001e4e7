// Engine stand-in: time, the application, the screen, input, the log, saved preferences and the
// Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string loadedLevelName { get; internal set; }

        /// <summary>
        /// The scene is loaded at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            Engine.pendingLoad = name;
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }

        public static float dpi
        {
            get { return 0; }
        }
    }

    public enum KeyCode
    {
        None,
        LeftArrow,
        RightArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary
    }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static int touchCount
        {
            get { return Engine.touches.Length; }
        }

        public static bool GetKey(KeyCode key)
        {
            return Engine.keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return Engine.touches[index];
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Kept in memory for the run, and between runs in a file where the program loads and saves
    /// them; a missing key, or one saved as another type, reads 0, 0f or "".
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : 0;
        }

        public static float GetFloat(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : 0f;
        }

        public static string GetString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : "";
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        /// <summary>
        /// Reads what save wrote, if the file is there: a preference a line, its type, key and
        /// value split by tabs.
        /// </summary>
        public static void load(string file)
        {
            if (!File.Exists(file))
                return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t', 3);
                if (parts[0] == "int")
                    values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
                else if (parts[0] == "float")
                    values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
                else
                    values[parts[1]] = parts[2];
            }
        }

        public static void save(string file)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(type + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(file, lines);
        }
    }

    /// <summary>
    /// A prefab registered under the name, else the file of that name in the Resources folder
    /// beside the program: .xml or .txt as a TextAsset, .png as a Texture2D.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab))
                return prefab;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string text in new[] { ".xml", ".txt" })
            {
                if (File.Exists(file + text))
                    return new TextAsset(File.ReadAllText(file + text));
            }
            if (!File.Exists(file + ".png"))
                return null;
            // The width and height stand big-endian at bytes 16 and 20 of a PNG's header.
            byte[] header = new byte[24];
            using (FileStream stream = File.OpenRead(file + ".png"))
                stream.ReadExactly(header, 0, header.Length);
            return new Texture2D(bigEndian(header, 16), bigEndian(header, 20));
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (typeof(T) == typeof(Sprite) && asset is Texture2D)
            {
                Texture2D texture = (Texture2D)asset;
                asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
            return asset as T;
        }

        private static int bigEndian(byte[] bytes, int start)
        {
            return bytes[start] << 24 | bytes[start + 1] << 16 | bytes[start + 2] << 8 | bytes[start + 3];
        }
    }
}
