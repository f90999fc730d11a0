/*
 * Stands in for UnityEngine.PlayerPrefs: ints, floats and strings by key, kept in the file
 * "playerprefs.txt" in Application.persistentDataPath (one "kind<TAB>key<TAB>value" line each, tabs,
 * newlines and backslashes escaped). Every change is written at once, so nothing waits for Save.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value ?? "");
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => Kind(p.Value) + "\t" + Escape(p.Key) + "\t"
                + Escape(System.Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
        }

        internal static void ClearCache()
        {
            _values = null;
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                // Unity keeps prefs apart from persistentDataPath. Here, if that path changes, the
                // next access loads the file at the new path afresh and drops the values read from
                // the old one.
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = new Dictionary<string, object>();
                    if (File.Exists(_loadedFrom))
                    {
                        foreach (var line in File.ReadAllLines(_loadedFrom))
                        {
                            var parts = line.Split('\t');
                            if (parts.Length == 3)
                            {
                                _values[Unescape(parts[1])] = Parse(parts[0], Unescape(parts[2]));
                            }
                        }
                    }
                }
                return _values;
            }
        }

        private static string Kind(object value)
        {
            return value is int ? "i" : value is float ? "f" : "s";
        }

        private static object Parse(string kind, string text)
        {
            if (kind == "i")
            {
                return int.Parse(text, CultureInfo.InvariantCulture);
            }
            if (kind == "f")
            {
                return float.Parse(text, CultureInfo.InvariantCulture);
            }
            return text;
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }
    }
}
