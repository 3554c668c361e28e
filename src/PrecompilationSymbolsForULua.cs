/*
 * A static constructor that creates a GameObject and calls a fixed set of engine and project
 * members with empty strings, nulls and constant numbers. The members are string-based
 * AddComponent and SendMessage, Camera and transform angles, Material float access, fog settings,
 * AudioEffect fades, AssetLoader loads and Animation playback queries.
 */
using UnityEngine;
using LuaInterface;

static class PrecompilationSymbolsForULua
{
    /// <summary>
    /// A static constructor runs at most once, before the type is first used.
    /// </summary>
    static PrecompilationSymbolsForULua()
    {
        var scriptsObject = new GameObject();
        {
            GameObject ownGameObject = scriptsObject.gameObject;
            scriptsObject.AddComponent(string.Empty);
            ownGameObject.SendMessage(string.Empty);

            Camera camera = new Camera();
            camera.transform.localEulerAngles = scriptsObject.transform.localEulerAngles;

            Material material = new Material(string.Empty);
            material.GetFloat(string.Empty);
            material.SetFloat(string.Empty, 1);

            // Each fog property is read and then written back with the same value.
            RenderSettings.fog = RenderSettings.fog;
            RenderSettings.fogStartDistance = RenderSettings.fogStartDistance;
            RenderSettings.fogEndDistance = RenderSettings.fogEndDistance;

            AudioClip audioClip = new AudioClip();

            AudioEffect audioEffect = new AudioEffect();
            audioEffect.FadeInAudio(audioClip, 1, 1, false);
            audioEffect.FadeOutAudio(1, 1);

            // The AssetLoader methods are called as static methods on the type.
            AssetLoader.LoadCharacterPrefab(null, null);

            Animation animation = scriptsObject.transform.animation;
            animation.Blend(string.Empty);
            animation.GetClip(string.Empty);
            animation.IsPlaying(string.Empty);
            animation.CrossFade(string.Empty);
            animation.CrossFadeQueued(string.Empty);

            // The loaded clip's length is read and passed on as a float to Material.SetFloat.
            AudioClip loadedClip = AssetLoader.LoadAudio(string.Empty);
            var clipLength = loadedClip.length;
            material.SetFloat(string.Empty, clipLength);
        }
    }
}
