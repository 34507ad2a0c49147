// Stand-in for Unity's PlayerPrefs (UnityEngine): keys kept in memory and in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();

        /// <summary>
        /// Prefs are kept in a tab-separated text file under persistentDataPath in this stub,
        /// unlike Unity, which uses a store of the platform, such as the registry on Windows.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Values
        {
            get { if (s_Values == null) Reload(); return s_Values; }
        }

        /// <summary>Re-reads the file, dropping unsaved changes (stand-in only, for tests).</summary>
        public static void Reload()
        {
            lock (s_Lock)
            {
                var values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var parts = line.Split('\t');
                        if (parts.Length != 3) continue;
                        string key = Unescape(parts[1]), val = Unescape(parts[2]);
                        switch (parts[0])
                        {
                            case "i": values[key] = int.Parse(val, CultureInfo.InvariantCulture); break;
                            case "f": values[key] = float.Parse(val, CultureInfo.InvariantCulture); break;
                            default: values[key] = val; break;
                        }
                    }
                s_Values = values;
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                var sb = new StringBuilder();
                foreach (var kv in Values)
                {
                    string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                    string val = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                    sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
                }
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }
        static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
    }
}
