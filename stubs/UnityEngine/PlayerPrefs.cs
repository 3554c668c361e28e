// Stand-in for the Unity engine's PlayerPrefs: typed keys kept in PlayerPrefs.txt under
// persistentDataPath, one "type key value" line each (key and value URI-escaped), loaded at first
// use and written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;
        private static string _filePath;

        private static Dictionary<string, object> _Prefs()
        {
            string filePath = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            if (_prefs != null && filePath == _filePath)
            {
                return _prefs;
            }
            _filePath = filePath;
            _prefs = new Dictionary<string, object>();
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath))
                {
                    var parts = line.Split(' ');
                    if (parts.Length != 3)
                    {
                        continue;
                    }
                    string key = Uri.UnescapeDataString(parts[1]);
                    string value = Uri.UnescapeDataString(parts[2]);
                    switch (parts[0])
                    {
                        case "i":
                            _prefs[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        case "f":
                            _prefs[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            break;
                        default:
                            _prefs[key] = value;
                            break;
                    }
                }
            }
            return _prefs;
        }

        /// <summary>
        /// Every set rewrites the whole file at once here, whereas Unity keeps changes in memory
        /// and writes them only on Save or when the application quits.
        /// </summary>
        private static void _Set(string key, object value)
        {
            _Prefs()[key] = value;
            Save();
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pref in _Prefs())
            {
                string type = pref.Value is int ? "i" : pref.Value is float ? "f" : "s";
                string value = Convert.ToString(pref.Value, CultureInfo.InvariantCulture);
                lines.Add(type + " " + Uri.EscapeDataString(pref.Key) + " " + Uri.EscapeDataString(value));
            }
            File.WriteAllLines(_filePath, lines);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return _Prefs().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _Set(key, value);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return _Prefs().TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            _Set(key, value);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return _Prefs().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _Set(key, value);
        }

        internal static void _Reset()
        {
            _prefs = null;
        }
    }
}
