// Stand-in for the Unity engine's player settings and services: Application, Screen, Input, Time,
// QualitySettings, RenderSettings and Debug; the host sets and reads them through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool _quitRequested;
        internal static string _openedUrl;
        private static string _persistentDataPath;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool runInBackground { get; set; }

        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName { get; internal set; } = string.Empty;

        /// <summary>
        /// The folder sits beside the program and is made on first read, unlike Unity, which uses a
        /// per-platform user data folder.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _SetPersistentDataPath(Path.Combine(AppContext.BaseDirectory, "PersistentData"));
                }
                return _persistentDataPath;
            }
        }

        internal static void _SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            _persistentDataPath = path;
        }

        /// <summary>
        /// Only logs the URL and keeps it for the host, whereas Unity hands it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            _openedUrl = url;
        }

        /// <summary>
        /// Sends OnApplicationQuit once; the host sees QuitRequested and stops running frames.
        /// </summary>
        public static void Quit()
        {
            if (_quitRequested)
            {
                return;
            }
            _quitRequested = true;
            Engine.Broadcast("OnApplicationQuit", null);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestLoad(index, false);
        }

        public static void LoadLevelAdditive(string name)
        {
            foreach (var scene in Engine.Scenes)
            {
                if (scene.Value.Key == name)
                {
                    Engine.RequestLoad(scene.Key, true);
                    return;
                }
            }
            Debug.LogError("Level '" + name + "' is not registered");
        }

        internal static void _Reset()
        {
            _quitRequested = false;
            _openedUrl = null;
            loadedLevelName = string.Empty;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 960 by 640 unless the host sets them, whereas Unity reports the real screen
        /// size.
        /// </summary>
        public static int width { get; internal set; } = 960;

        public static int height { get; internal set; } = 640;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> _pendingKeysUp = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysUp = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyUp(KeyCode key)
        {
            return _keysUp.Contains(key);
        }

        internal static void _BeginFrame()
        {
            _keysUp = _pendingKeysUp;
            _pendingKeysUp = new HashSet<KeyCode>();
        }

        internal static void _EndFrame()
        {
            _keysUp.Clear();
        }

        internal static void _Reset()
        {
            _pendingKeysUp.Clear();
            _keysUp.Clear();
        }
    }

    /// <summary>
    /// Game time moves only with the host's frames: each frame adds its seconds to time and to
    /// realtimeSinceStartup, at the frame's start.
    /// </summary>
    public static class Time
    {
        private static double _time;
        private static double _realtime;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime { get; private set; }

        /// <summary>
        /// Counts frame seconds rather than wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)_realtime; }
        }

        internal static void _Advance(float seconds)
        {
            _time += seconds;
            _realtime += seconds;
            deltaTime = seconds;
        }

        internal static void _Reset()
        {
            _time = 0;
            _realtime = 0;
            deltaTime = 0;
        }
    }

    public static class QualitySettings
    {
        private static int _level;

        public static int GetQualityLevel()
        {
            return _level;
        }

        /// <summary>
        /// Only stores the index: applyExpensiveChanges is ignored and no settings change, whereas
        /// Unity applies the level.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = index;
        }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }

        public static float fogStartDistance { get; set; }

        public static float fogEndDistance { get; set; } = 300;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
