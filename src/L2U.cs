/*
 * Static state and helpers reached from Lua: camera objects and server data held in plain fields,
 * a child lookup by transform path, the audio switch kept in ConfigSystem, and the pause event
 * passed to a Lua function.
 */
using UnityEngine;

/// <summary>
/// The bridge that the Lua scripts use to reach the engine and the game's C# state.
/// </summary>
public static class L2U
{
    public static GameObject UiCameraGO;
    public static GameObject UiForefrontCameraGO;
    public static float UI_CAMERA_ORTHO_SIZE = 1.0f;

    public static string ServersJson;
    public static string SessionKey = string.Empty;

    public static GameObject FindGameObject(string path, GameObject parent)
    {
        var child = parent.transform.Find(path);
        return child != null ? child.gameObject : null;
    }

    public static bool IsAudioEnabled()
    {
        // Audio counts as on when the setting was never stored.
        return ConfigSystem.Instance().GetBool(ConfigItem.Effect_EnableAudio, true);
    }

    public static void SetAudioEnabled(bool enabled)
    {
        ConfigSystem.Instance().SetBool(ConfigItem.Effect_EnableAudio, enabled);
        AudioListener.volume = enabled ? 1.0f : 0.0f;
    }

    public static void OnApplicationPause(bool pauseStatus)
    {
        Game.Instance.luaState.GetFunction("onApplicationPause").Call(pauseStatus);
    }
}
