// Stand-in for the Unity engine's PlayerPrefs: typed key/value store kept in a plain text file
// ("key<TAB>type<TAB>value" a line) named by FilePath; in memory only while FilePath is unset.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, KeyValuePair<string, string>> s_values = new Dictionary<string, KeyValuePair<string, string>>();
        internal static bool s_loaded;

        /// <summary>Read on first use after EngineHost.Reset.</summary>
        public static string FilePath;

        /// <summary>
        /// Unity's PlayerPrefs also has GetFloat(key), GetString(key), HasKey and DeleteKey, but
        /// this stub offers only the members below.
        /// </summary>
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, "float"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }
        public static void DeleteAll() { Load(); s_values.Clear(); }

        public static void Save()
        {
            Load();
            // With FilePath unset, Save writes nothing and the values live in memory only, whereas
            // Unity writes them to the platform's own preference store.
            if (FilePath == null) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, KeyValuePair<string, string>> e in s_values)
                sb.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, sb.ToString());
        }

        static string Get(string key, string type)
        {
            Load();
            KeyValuePair<string, string> v;
            return s_values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
        }

        static void Set(string key, string type, string value)
        {
            Load();
            s_values[key] = new KeyValuePair<string, string>(type, value);
        }

        static void Load()
        {
            if (s_loaded) return;
            s_loaded = true;
            s_values.Clear();
            if (FilePath == null || !File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 3) s_values[Unescape(parts[0])] = new KeyValuePair<string, string>(parts[1], Unescape(parts[2]));
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }
}
