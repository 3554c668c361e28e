/*
 * Runs the initialization screen. Awake makes sure the two UI cameras exist, keeps them across
 * scene loads and hands them to L2U. Start launches a coroutine that copies InitializationSystem's
 * tooltip and version strings to the labels each frame until initialization reports done. The
 * coroutine then clears the tooltip, destroys the SceneControl object and loads the login scene
 * additively.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InitializationController : MonoBehaviour
{
    public GameObject PanelSplash2;
    public GameObject PanelInitialization;
    public UILabel LabelTooptip;
    public UILabel LabelCurrentVersion;
    public UILabel LabelLatestVersion;

    void Awake()
    {
        // UiCamera
        GameObject uiCameraGO = GameObject.Find("UiCamera_Prefab(Clone)");
        // A camera instantiated earlier is found by its "(Clone)" name and reused; only when none
        // exists is a new one loaded from the prefab.
        if (uiCameraGO == null)
        {
            uiCameraGO = AssetLoader.LoadPrefab("Cameras/UiCamera_Prefab");
        }
        else
        {
            // Deactivating and reactivating the reused camera makes Unity run its components'
            // OnDisable and OnEnable again.
            uiCameraGO.SetActive(false);
            uiCameraGO.SetActive(true);
        }
        DontDestroyOnLoad(uiCameraGO);
        L2U.UiCameraGO = uiCameraGO;
        // UiForefrontCamera
        GameObject uiForefrontCameraGO = GameObject.Find("UiForefrontCamera_Prefab(Clone)");
        if (uiForefrontCameraGO == null)
        {
            uiForefrontCameraGO = AssetLoader.LoadPrefab("Cameras/UiForefrontCamera_Prefab");
        }
        DontDestroyOnLoad(uiForefrontCameraGO);
        L2U.UiForefrontCameraGO = uiForefrontCameraGO;
    }

    void Start()
    {
        // For the LangMan channel id, the Texture_LogoLME child is hidden.
        if (Singleton<ChannelSdkInterface>.Instance().ChannelId == (int)ChannelId.LangMan)
        {
            var logoLME = L2U.FindGameObject("Panel_Initialization/Texture_LogoLME", gameObject);
            logoLME.SetActive(false);
        }

        #region Check
        DebugEx.Assert(LabelTooptip != null);
        DebugEx.Assert(LabelCurrentVersion != null);
        DebugEx.Assert(LabelLatestVersion != null);
        #endregion

        StartCoroutine(_Initialize());
    }

    IEnumerator _Initialize()
    {
        LabelCurrentVersion.text = string.Format(StringsData.InitializationSystem.GetValue("CurrentVersion"), Singleton<InitializationSystem>.Instance().CurrentVersion.VersionString);
        LabelLatestVersion.text = string.Empty;

        // The outer loop waits frame by frame while initialization is neither running nor done;
        // the labels update only inside the inner loop.
        while (!Singleton<InitializationSystem>.Instance().IsDone)
        {
            while (Singleton<InitializationSystem>.Instance().IsInitializing)
            {
                LabelTooptip.text = Singleton<InitializationSystem>.Instance().CurrentTooltip;
                // The latest version is written once, as soon as the server version is known; the
                // empty check stops it being rewritten every frame.
                if (Singleton<InitializationSystem>.Instance().ServerVersion != null && string.IsNullOrEmpty(LabelLatestVersion.text))
                {
                    LabelLatestVersion.text = string.Format(StringsData.InitializationSystem.GetValue("LatestVersion"), Singleton<InitializationSystem>.Instance().ServerVersion.VersionString);
                }

                yield return null;
            }

            yield return null;
        }

        LabelTooptip.text = string.Empty;

        // Destroy the SceneControl
        GameObject gameEntranceGO = GameObject.Find("SceneControl");
        Destroy(gameEntranceGO);

        // Additive loading leaves the objects of the current scene in place.
        Application.LoadLevelAdditive("10_Login_Scene");
    }
}
