// Stand-in for the Unity engine's host side: what the device's player does around the scripts
// (scenes, screen, data folder, frames, pause, keys), driven by the example program and the tests.
namespace UnityEngine
{
    public static class EngineHost
    {
        public static System.Action<int, string> SceneLoaded;

        public static void RegisterScene(int index, string name, System.Action build)
        {
            Engine.Scenes[index] = new System.Collections.Generic.KeyValuePair<string, System.Action>(name, build);
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static string PersistentDataPath
        {
            set { Application._SetPersistentDataPath(value); }
        }

        public static void Frame(float seconds)
        {
            Engine.RunFrame(seconds);
        }

        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
        }

        public static void KeyUp(KeyCode key)
        {
            Input._pendingKeysUp.Add(key);
        }

        public static bool QuitRequested
        {
            get { return Application._quitRequested; }
        }

        public static string OpenedUrl
        {
            get { return Application._openedUrl; }
        }

        public static void Reset()
        {
            Engine.Reset();
        }

        internal static void NextFrame(System.Action action)
        {
            Engine.NextFrameActions.Add(action);
        }
    }
}
