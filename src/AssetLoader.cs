using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads assets by path. On the device a downloaded pack whose key is the asset's path, under
/// UabManager.UAB_ROOT_PATH, is read before the asset in Resources.
/// </summary>
public static class AssetLoader
{
    public static readonly bool LOAD_FROM_UABS = !Application.isEditor;

    public static readonly List<string> LoadedFromUabSceneNames = new List<string>();

    public static string LoadText(string pathName)
    {
        if (_HasUab(pathName))
        {
            return File.ReadAllText(_GetUabPathName(pathName));
        }

        var textAsset = Resources.Load<TextAsset>(pathName);
        return textAsset != null ? textAsset.text : null;
    }

    public static GameObject LoadPrefab(string pathName)
    {
        var prefab = Resources.Load<GameObject>(pathName);
        return prefab != null ? (GameObject)Object.Instantiate(prefab) : null;
    }

    public static GameObject LoadCharacterPrefab(string characterPathName, string prefabName)
    {
        return LoadPrefab(characterPathName + "/" + prefabName);
    }

    public static Texture2D LoadTexture(string pathName)
    {
        return Resources.Load<Texture2D>(pathName);
    }

    public static AudioClip LoadAudio(string pathName)
    {
        return Resources.Load<AudioClip>(pathName);
    }

    public static void OnSceneLoaded(int level)
    {
        var sceneName = Application.loadedLevelName;
        if (_HasUab(sceneName) && !LoadedFromUabSceneNames.Contains(sceneName))
        {
            LoadedFromUabSceneNames.Add(sceneName);
        }
    }

    private static bool _HasUab(string pathName)
    {
        return LOAD_FROM_UABS && File.Exists(_GetUabPathName(pathName));
    }

    private static string _GetUabPathName(string pathName)
    {
        // Built from the constants: UabManager's statics read Game.BASE_VERSION, which loads V
        // through here.
        return Path.Combine(Application.persistentDataPath, UabManager.UAB_ROOT_NAME, pathName + UabManager.UAB_FILE_EXT);
    }
}
