/*
 * Runs the game's start-up as the Initialize coroutine, which a caller drives and watches through
 * IsInitializing, IsDone and CurrentTooltip. Initialize posts the channel and client version to
 * the entrance server until the reply parses. It then initializes the channel SDK and Gotye chat
 * and holds at a forced reinstall version. When AssetLoader.LOAD_FROM_UABS is set, it downloads
 * through UabManager. Finally it starts Lua and config, fetches the agreement and announcement,
 * and logs in. IsInitializing also serves as the success flag of the entrance and login requests.
 * IsDone is set only when the bundle step, if any, and the login both succeed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

/**
 * 游戏初始化。
 */
public class InitializationSystem : Singleton<InitializationSystem>
{
    /// <summary>
    /// Raised and lowered around the agreement, announcement and login downloads; stage (d) waits
    /// until it falls back to zero.
    /// </summary>
    private int _downloadingCount;
    /// <summary>
    /// Together with _needUpgradeGame this forms the version gate. When both are true, an upgrade
    /// is requested. When only _needUpgradeGame is true, Initialize waits for the dialog answer.
    /// When both are false, start-up goes on.
    /// </summary>
    private bool _checkingVersion;
    private bool _needUpgradeGame;

    public InitializationSystem()
    {
        IsInitializing = false;
        IsDone = false;
        // ServerVersion, ForceReinstallVersion and the URLs stay null until the entrance reply has
        // been parsed.
        CurrentVersion = new GameVersion();
    }

    public bool IsInitializing { get; private set; }

    public bool IsDone { get; private set; }

    public GameVersion CurrentVersion { get; private set; }

    public GameVersion ServerVersion { get; private set; }

    public GameVersion ForceReinstallVersion { get; private set; }

    public string UpgUrl { get; protected set; }

    public string ObbUrl { get; protected set; }

    public string ResVersion { get; private set; }

    public string ResBaseUrl { get; private set; }

    public string AgreementUrl { get; protected set; }

    public string AnnUrl { get; protected set; }

    public string LoginBaseUrl { get; private set; }

    public string PayCheckBaseUrl { get; private set; }

    public string AgreementContent { get; protected set; }

    public bool IsNewAgreement { get; protected set; }

    public string AnnouncementContent { get; protected set; }

    public string CurrentTooltip { get; private set; }

    public Font UiFont { get; set; }

    public IEnumerator Initialize()
    {
        IsInitializing = true;
        IsDone = false;

        _downloadingCount = 0;

        var connectingServerText = StringsData.InitializationSystem.GetValue("ConnectingServer");
        // The letters (a) to (e) after each tooltip show which sub-step of a stage is running.
        CurrentTooltip = connectingServerText + "(a)";

        // Retries every 5 seconds with no limit until the entrance reply downloads and parses.
        // Here IsInitializing means only that this request succeeded.
        do
        {
            yield return Game.Instance.StartCoroutine(_DownloadServerEntranceInfo());

            if (!IsInitializing)
                yield return new WaitForSeconds(5.0f);
        }
        while (!IsInitializing);

        CurrentTooltip = connectingServerText + "(b)";
        Singleton<ChannelSdkInterface>.Instance().SdkInit();
        // Waits one frame at a time, with no timeout.
        while(!Singleton<ChannelSdkInterface>.Instance().IsSdkInited)
        {
            yield return null;
        }

        CurrentTooltip = connectingServerText + "(c)";
        ChatSdkInterface.SdkInit();
        Game.Instance.gameObject.AddComponent<GotyeMonoBehaviour>();

        CurrentTooltip = connectingServerText + "(d)";
        _CheckVersion();

        // _needUpgradeGame is never cleared here, so a forced upgrade keeps Initialize in this
        // loop for good.
        while (_checkingVersion || _needUpgradeGame)
        {
            if (_checkingVersion && _needUpgradeGame)
                _RequestUpgrade();

            yield return null;
        }

        if (AssetLoader.LOAD_FROM_UABS)
        {
            var checkingUabsText = StringsData.InitializationSystem.GetValue("CheckingUabs");
            CurrentTooltip = checkingUabsText + "(a)";

            if (Singleton<UabManager>.Instance().DownloadUabs())
            {
                while (Singleton<UabManager>.Instance().IsDownloading)
                {
                    // Before the total is known, the tooltip shows stage (b). After that, the
                    // index plus one, the total count and the size fill DownloadingUabs, so index
                    // 2 of 10 shows as 3 of 10.
                    if (Singleton<UabManager>.Instance().TotalDownloadableCount <= 0)
                    {
                        CurrentTooltip = checkingUabsText + "(b)";
                    }
                    else
                    {
                        CurrentTooltip = string.Format(
                            StringsData.InitializationSystem.GetValue("DownloadingUabs"),
                            Singleton<UabManager>.Instance().CurrentDownloadingIndex + 1,
                            Singleton<UabManager>.Instance().TotalDownloadableCount,
                            Singleton<UabManager>.Instance().TotalDownloadableSize)
                        ;
                    }

                    yield return null;
                }

                // A failed bundle download ends start-up here. IsInitializing stays true, IsDone
                // stays false, and the failure text remains in CurrentTooltip.
                if (!Singleton<UabManager>.Instance().IsDone)
                {
                    CurrentTooltip = StringsData.NetworkSystem.GetValue("UpdateUabFailed");
                    yield break;
                }

                // 加载lang data, 需要在common uab资源加载完成并初始化后加载（例如ui的Transparent/Diffuse）
                StringsData.Initialize();
            }
        }


        yield return null;

        var initializingText = StringsData.InitializationSystem.GetValue("Initializing");
        CurrentTooltip = initializingText + "(a)";

        _InitializeLua();
        Singleton<ConfigSystem>.Instance();  // 实例化
        Singleton<QualitySystem>.Instance();  // 实例化
        L2U.SetAudioEnabled(L2U.IsAudioEnabled());

        CurrentTooltip = initializingText + "(b)";
        // Unity runs each coroutine up to its first yield inside StartCoroutine, so their counter
        // increments happen before the wait at stage (d).
        Game.Instance.StartCoroutine(_DownloadAgreement());
        Game.Instance.StartCoroutine(_DownloadAnnouncement());

        CurrentTooltip = initializingText + "(c)";
        yield return Game.Instance.StartCoroutine(_Login());

        CurrentTooltip = initializingText + "(d)";
        // The login has finished by now, so this waits only for the agreement and announcement
        // downloads.
        while (_downloadingCount > 0)
            yield return null;

        CurrentTooltip = initializingText + "(e)";
        // A failed login leaves IsInitializing false, and start-up ends with IsDone false.
        if (IsInitializing == false)
        {
            yield break;
        }

        CurrentTooltip = string.Empty;
        IsInitializing = false;
        IsDone = true;
    }



    private IEnumerator _DownloadServerEntranceInfo()
    {
        using (var hd = new HttpDownloader())
        {
            Dictionary<string, object> postInfo = new Dictionary<string, object>();
            postInfo["channel_id"] = Singleton<ChannelSdkInterface>.Instance().ChannelId;
            postInfo["client_version_code"] = CurrentVersion.VersionCode;
            string postJson = Json.Serialize(postInfo);
            var postData = System.Text.Encoding.UTF8.GetBytes(postJson);

            yield return Game.Instance.StartCoroutine(hd.Download(Singleton<ChannelSdkInterface>.Instance().EntranceBaseUrl, "entrance.php", postData, string.Empty));

            if (hd.IsDone)
            {
                var json = hd.GetDataAsText();
                DebugEx.LogDebug(json);
                var entranceInfo = Json.Deserialize(json) as Dictionary<string, object>;
                // A reply that is not a JSON object comes back as null. The parser's first lookup
                // then throws inside its try block and it returns false, which makes Initialize
                // retry.
                IsInitializing = _ParseServerEntranceInfo(entranceInfo);
            }
            else
            {
                IsInitializing = false;
            }
        }
    }

    private bool _ParseServerEntranceInfo(Dictionary<string, object> entranceInfo)
    {
        try
        {
            // Every key read with the indexer is required; a missing one throws and rejects the
            // whole reply. pc_base_url is the only optional key.
            ServerVersion = new GameVersion(entranceInfo["version"] as string);
            ForceReinstallVersion = new GameVersion(entranceInfo["force_reinstall_version"] as string);
            UpgUrl = entranceInfo["upg_url"] as string;
            ObbUrl = entranceInfo["obb_url"] as string;
            ResVersion = entranceInfo["res_version"] as string;
            ResBaseUrl = entranceInfo["res_base_url"] as string;
            AgreementUrl = entranceInfo["agreement_url"] as string;
            AnnUrl = entranceInfo["ann_url"] as string;
            LoginBaseUrl = entranceInfo["login_base_url"] as string;
            object pbu;
            if (entranceInfo.TryGetValue("pc_base_url", out pbu))
            {
                PayCheckBaseUrl = pbu as string;
            }


            // Adds a trailing slash, so "cdn/res" becomes "cdn/res/". A null or empty value throws
            // here and fails the parse.
            if (ResBaseUrl[ResBaseUrl.Length - 1] != '/')
                ResBaseUrl += '/';

        }
        catch (System.Exception ex)
        {
            DebugEx.LogError(string.Format("Invalid server entrance info: {0}\n{1}", ex.Message, ex.StackTrace));
            return false;
        }
        return true;
    }

    private void _CheckVersion()
    {
        DebugEx.Log(string.Format("Check version: {0} -> {1} / {2}", CurrentVersion.VersionString, ServerVersion.VersionString, ForceReinstallVersion.VersionString));

        _checkingVersion = true;
        _needUpgradeGame = false;

        // Only the forced reinstall version gates start-up; this method only logs ServerVersion.
        // For example, current code 5 against force code 6 needs an upgrade, while 6 against 6
        // does not.
        if (CurrentVersion.VersionCode < ForceReinstallVersion.VersionCode)
        {
            _needUpgradeGame = true;
            CurrentTooltip = StringsData.InitializationSystem.GetValue("NeedToUpgrade");
        }
        else
        {
            _checkingVersion = false;
        }
    }

    private void _RequestUpgrade()
    {
        _checkingVersion = false;
        // When the channel SDK accepts the request, no dialog appears and _checkingVersion stays
        // false, so Initialize keeps waiting.
        if (!Singleton<ChannelSdkInterface>.Instance().SdkRequestInternalUpgrade())
        {
            NativeOs.ShowAlertBoxOkCancel(
                StringsData.InitializationSystem.GetValue("RequestUpgradeTitle"),
                StringsData.InitializationSystem.GetValue("RequestUpgradeContent"),
                StringsData.InitializationSystem.GetValue("RequestUpgradeOk"),
                StringsData.InitializationSystem.GetValue("RequestUpgradeCancel"),
                _OnUpgradeRequested
            );
        }
    }

    private void _OnUpgradeRequested(int result)
    {
        // Any non-zero result opens UpgUrl. A zero result sets _checkingVersion again, so
        // Initialize's next frame shows the dialog once more.
        if (result != 0)
        {
            DebugEx.LogDebug(UpgUrl);  
            Application.OpenURL(UpgUrl);
        }
        else
        {
            _checkingVersion = true;
        }
    }


    private IEnumerator _DownloadAgreement()
    {
        // The cache file is named after the last path segment of AgreementUrl, so a URL with a new
        // file name fetches and caches a fresh agreement.
        var agreementFilename = System.IO.Path.GetFileName(AgreementUrl);
        var agreementFilePathName = System.IO.Path.Combine(
            Application.persistentDataPath,
            agreementFilename
        );

        // A cached copy is read without downloading and never touches _downloadingCount.
        if (System.IO.File.Exists(agreementFilePathName))
        {
            using (var sr = new System.IO.StreamReader(agreementFilePathName))
            {
                AgreementContent = sr.ReadToEnd();
            }

            IsNewAgreement = false;
        }
        else
        {
            using (var hd = new HttpDownloader())
            {
                ++_downloadingCount;

                yield return Game.Instance.StartCoroutine(hd.Download(null, AgreementUrl, null, string.Empty));


                // Only a downloaded agreement is cached and counts as new, so a failed download is
                // tried again on the next start.
                if (hd.IsDone)
                {
                    AgreementContent = hd.GetDataAsText();

                    using (var sw = new System.IO.StreamWriter(agreementFilePathName))
                    {
                        sw.Write(AgreementContent);
                    }

                    IsNewAgreement = true;
                }

                --_downloadingCount;
            }
        }
    }

    private IEnumerator _DownloadAnnouncement()
    {
        using (var hd = new HttpDownloader())
        {
            ++_downloadingCount;

            yield return Game.Instance.StartCoroutine(hd.Download(null, AnnUrl, null, ResVersion));

            // The announcement is not cached. A failed download leaves AnnouncementContent as it
            // was, which is null on first start.
            if (hd.IsDone)
            {
                AnnouncementContent = hd.GetDataAsText();
            }

            --_downloadingCount;
        }
    }

    private void _InitializeLua()
    {
        // The Lua state must exist before LuaController is added, and the controller is then
        // pointed at common/game_controller.
        Game.Instance.luaState = LuaCreator.CreateLuaState();

        var go = Game.Instance.gameObject;
        var luaController = go.AddComponent<LuaController>();
        luaController.SetLuaScriptPathName("common/game_controller");
    }

    /// <summary>
    /// Waits with no timeout for the channel SDK login, then posts the SDK identity to login.php.
    /// The raw reply is handed on through L2U.ServersJson. A failed request clears IsInitializing,
    /// as an empty reply does.
    /// </summary>
    private IEnumerator _Login()
    {
        Singleton<ChannelSdkInterface>.Instance().SdkLogin();
        while (!Singleton<ChannelSdkInterface>.Instance().IsSdkLogined )
        {
            yield return null;
        }
        using (var hd = new HttpDownloader())
        {
            ++_downloadingCount;

            Dictionary<string, object> postInfo = new Dictionary<string, object>();
            postInfo["channel_id"] = Singleton<ChannelSdkInterface>.Instance().ChannelId;
            postInfo["client_version_code"] = CurrentVersion.VersionCode;
            postInfo["channel_uid"] = Singleton<ChannelSdkInterface>.Instance().SdkUId;
            postInfo["session_id"] = Singleton<ChannelSdkInterface>.Instance().SdkSessionId;
            postInfo["extended_msg"] = Singleton<ChannelSdkInterface>.Instance().ExtendedData;

            string postJson = Json.Serialize(postInfo);
            var postData = System.Text.Encoding.UTF8.GetBytes(postJson);

            yield return Game.Instance.StartCoroutine(hd.Download(LoginBaseUrl, "login.php", postData, string.Empty));

            if (hd.IsDone)
            {
                var json = hd.GetDataAsText();
                DebugEx.LogDebug(json);
                if (string.IsNullOrEmpty(json) == false)
                {
                    var loginResults = Json.Deserialize(json) as Dictionary<string, object>;
                    // L2U.ServersJson receives the reply even when _ParseLoginResult rejects it.
                    IsInitializing = _ParseLoginResult(loginResults);
                    L2U.ServersJson = json;
                }
                else
                {
                    IsInitializing = false;
                    DebugEx.LogError("Failed to access login result!");
                }
            }
            else
            {
                IsInitializing = false;
            }

            --_downloadingCount;
        }
    }

    private bool _ParseLoginResult(Dictionary<string, object> loginResults)
    {
        try
        {
        }
        catch (System.Exception ex)
        {
            DebugEx.LogError(string.Format("Invalid server login result: {0}\n{1}", ex.Message, ex.StackTrace));
            return false;
        }
        return true;
    }
}
