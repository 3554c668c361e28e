/*
 * Persistent root object that applies app-wide settings on wake, then starts the channel SDK and
 * the initialization coroutine. Each frame it handles Escape-to-quit, touch-down detection, an
 * idle timer and network polling. Touch, click, drag-start and resume all refresh the shared
 * _lastInputTime. After 600 idle seconds Update hands screen sleep back to the system setting, and
 * resuming from pause restores never-sleep. Most input and pause handling is ignored until
 * InitializationSystem reports IsDone, but Escape is checked first so quitting works during
 * initialization.
 */
using UnityEngine;
using LuaInterface;

public class Game : MonoBehaviour
{
    #region Constants
    public const string NAME = "LME";   // Game Name

    // 标准屏幕尺寸，源自 System.Configs.Bmp.Width，搬过来，避免 missing Dll
    public const float STD_SCREEN_WIDTH = 960.0f;   // 图片分辨率尺寸
    public const float STD_SCREEN_HEIGHT = 640.0f;  // 图片分辨率尺寸

    // Private constants
    private const float _SLEEP_TIME_THRESHOLD = 600.0f;  // 未操作屏幕达 600 秒则进入待机
    #endregion  // Constants

    #region Singleton

    /// <summary>
    /// Assigned in Awake and null before it runs; a later Game's Awake would overwrite it.
    /// </summary>
    public static Game Instance { get; private set; }

    #endregion  // Singleton

    #region Members

    /// <summary>
    /// Built once during Game's type initialization through the parameterless GameVersion
    /// constructor, which reads the version text file.
    /// </summary>
    public static readonly GameVersion BASE_VERSION = new GameVersion();

    public LuaState luaState { get; set; }

    #endregion  // Members

    #region Life Cycle

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        Instance = this;

        Application.runInBackground = true;
        Input.multiTouchEnabled = false;    // 配合飞机操控方式，暂时禁用多点触控
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        // Seeds the idle timer so the 600-second countdown starts at launch rather than at time
        // zero.
        _lastInputTime = Time.time;

        // Strings
        StringsData.Initialize();

        // NGUI's Event Forwarding System
        UICamera.fallThrough = gameObject;
    }

    private void Start()
    {
        // Sdk
        Singleton<ChannelSdkInterface>.Instance().Start();

        // Initialization
        StartCoroutine(Singleton<InitializationSystem>.Instance().Initialize());
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {   // 按键盘 Esc 键时调出退出对话框（BlackBerry 上返回键）
            // The flag is set on the release frame and cleared on the first later frame without a
            // release, so one press triggers at most one quit request.
            if (!_requestingQuitGame)
            {
                _requestingQuitGame = true;
                // If the channel SDK provides its own exit, it handles quitting; otherwise the
                // game shows its own confirmation dialog.
                if (!Singleton<ChannelSdkInterface>.Instance().SdkHasExit())
                    RequestQuitGame();
                else
                    Singleton<ChannelSdkInterface>.Instance().SdkExit();
            }
        }
        else
        {
            _requestingQuitGame = false;    // 松开 escape 键后再响应下次 escape 操作
        }

        // 未就绪不准处理
        if (!Singleton<InitializationSystem>.Instance().IsDone)
            return;

        // 在屏幕上任意触屏均视为操作
        if (UICamera.activeTouches.Count > 0)
        {
            // Only the first frame with any active touch counts; the flag stays set until every
            // finger lifts, so a multi-frame hold reports once.
            if (!_isTouching)
            {   // 每次触碰只响应一次（第一个手指按下时）
                _isTouching = true;

                _lastInputTime = Time.time;

                Singleton<InputSystem>.Instance().HandleUIPressed(UICamera.GetTouch(0).pos);

                Singleton<ChannelSdkInterface>.Instance().InSdkView = false;
            }
        }
        else
        {
            _isTouching = false;
        }

        // 超 X 分钟无操作自动进入待机模式
        if (Screen.sleepTimeout == (int)SleepTimeout.NeverSleep && (Time.time-_lastInputTime) > _SLEEP_TIME_THRESHOLD)
        {
            Screen.sleepTimeout = (int)SleepTimeout.SystemSetting;
        }

        // 监测网络
        Singleton<NetworkSystem>.Instance().Update();
    }
        
    #endregion  // Life Cycle

    #region Message Handlers

    public void RequestQuitGame()
    {
        NativeOs.ShowAlertBoxOkCancel(
            string.Empty,
            "当家的，真的要打烊么？",
            "休息了",
            "再加会儿班",
            _OnQuitGameRequested);
    }

    private void _OnQuitGameRequested(int result)
    {
        // Any nonzero dialog result shuts down both SDKs and quits; zero leaves the game running.
        if (result != 0)
        {
            Singleton<ChannelSdkInterface>.Instance().SdkExit();
            ChatSdkInterface.SdkExit();
            Application.Quit();
        }
    }

    private void OnClick()
    {
        // Unlike touches in Update, a click refreshes the idle timer even before initialization
        // finishes.
        _lastInputTime = Time.time;

        // 未就绪不准处理
        if (!Singleton<InitializationSystem>.Instance().IsDone)
            return;

        Singleton<InputSystem>.Instance().HandlePressed();
    }

    private void OnDragStart()
    {
        // The drag handlers do not check IsDone, so they forward to InputSystem even during
        // initialization.
        _lastInputTime = Time.time;

        Singleton<InputSystem>.Instance().HandleSlideStart();
    }

    private void OnDrag(Vector2 delta)
    {
        Singleton<InputSystem>.Instance().HandleSlideProcess();
    }

    private void OnDragEnd()
    {
        Singleton<InputSystem>.Instance().HandleSlideEnd();
    }

    private void OnLevelWasLoaded(int level)
    {
        AssetLoader.OnSceneLoaded(level);
    }

    /// <summary>
    /// Before initialization a resume does not restore NeverSleep, so sleep stays at whatever was
    /// set.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // 未就绪不准处理
        if (!Singleton<InitializationSystem>.Instance().IsDone)
            return;

        // On resume the idle timer restarts, so the 600 s countdown begins again from this moment.
        if (!pauseStatus)
        {
            _lastInputTime = Time.time;
            Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
        }
        
        Singleton<NetworkSystem>.Instance().OnApplicationPause(pauseStatus);
        L2U.OnApplicationPause(pauseStatus);

        if (!pauseStatus)
            Singleton<ChannelSdkInterface>.Instance().OnResumeGame();

        // The floating icon is hidden while paused and shown on resume.
        Singleton<ChannelSdkInterface>.Instance().SdkSetFloatingIconVisibility(!pauseStatus);
    }

    private void OnApplicationQuit()
    {
        ChatSdkInterface.SdkExit();
        if (Singleton<NetworkSystem>.Instance().Connected)
            Singleton<NetworkSystem>.Instance().DisconnectFromHost();
    }

    #endregion  // Message Handlers

    #region Public Interfaces

    /// <summary>
    /// Destroy takes effect at the end of the frame, and the LoadLevel(0) that follows reloads the
    /// first scene.
    /// </summary>
    public static void RestartGame()
    {
        // 销毁 SceneControl 物体（通过 SceneControl.Awake 时 AssetLoader.Instance 的副作用创建的 AssetLoader 物体）
        GameObject sceneControl = GameObject.Find("SceneControl");
        if (sceneControl != null)
            Destroy(sceneControl);
        
        // 退回到起始场景
        Application.LoadLevel(0);
    }

    #endregion  // Public Interfaces

    #region Private Members

    private bool _requestingQuitGame;
    private float _lastInputTime;
    private bool _isTouching;

    #endregion  // Private Members
}
