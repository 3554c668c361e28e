/*
 * Starts the game from a scene entry point. On Awake it tears down any existing Game object and
 * releases five singleton systems, then creates a fresh "Game" object that carries an
 * AudioListener. It also makes sure a persistent native callback object exists and hands the
 * inspector-assigned UI font to the initialization system.
 */
using UnityEngine;

public class GameEntranceController : MonoBehaviour
{
    public Font UiFont;

    void Awake()
    {
        if (Game.Instance != null)
        {
            Singleton<QualitySystem>.Release();
            Singleton<InputSystem>.Release();
            Singleton<UabManager>.Release();
            Singleton<InitializationSystem>.Release();
            Singleton<NetworkSystem>.Release();
            GameObject.Destroy(Game.Instance.gameObject);
        }

        GameObject gameGo = new GameObject("Game");
        gameGo.AddComponent<Game>();
        gameGo.AddComponent<AudioListener>();
        _CreateCallbackObject();
        Singleton<InitializationSystem>.Instance().UiFont = UiFont;
    }

    private void _CreateCallbackObject()
    {
        GameObject callbackObject = GameObject.Find("NativeOsCallbackObject");
        if (callbackObject == null)
        {
            callbackObject = new GameObject("NativeOsCallbackObject");
            GameObject.DontDestroyOnLoad(callbackObject);
        }
        // An object found by name is reused, but it still gets the callbacks component if it lacks
        // one, so the component is never added twice.
        if (callbackObject != null && callbackObject.GetComponent<NativeOsCallbacks>() == null)
        {
            callbackObject.AddComponent<NativeOsCallbacks>();
        }
    }
}
