// Stand-in for the Unity engine's PlayerPrefs: a key-value store of ints, floats and strings kept
// in a file in Application.persistentDataPath once the host has set that folder; written on Save
// and when the host quits, read on first use after a launch.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Holds every pref in one dictionary that is filled on first access; until the host sets
    /// Application.persistentDataPath, Save writes nothing and values live only in memory, whereas
    /// Unity's PlayerPrefs persist with no setup.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null)
                    Load();
                return data;
            }
        }

        static string FilePath => Application.persistentDataPathSet ? Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt") : null;

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Data[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Data.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value ?? "";
        }

        public static bool HasKey(string key)
        {
            return Data.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Data.Remove(key);
        }

        public static void DeleteAll()
        {
            Data.Clear();
        }

        // One entry a line: type (i, f, s), key and value, tab-separated and escaped.
        public static void Save()
        {
            string path = FilePath;
            if (path == null || data == null)
                return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string value = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, sb.ToString());
        }

        // Forgets what is in memory; the next use reads the file again.
        internal static void Unload()
        {
            data = null;
        }

        static void Load()
        {
            data = new Dictionary<string, object>();
            string path = FilePath;
            // If the folder is not yet set at first use, the store starts empty and the file is
            // not read again until Unload, unlike Unity, where saved prefs are always visible.
            if (path == null || !File.Exists(path))
                return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3)
                    continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i")
                    data[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f")
                    data[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else
                    data[key] = value;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
    }
}
