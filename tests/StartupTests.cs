/*
 * Runs the game start-up through Harness against a local HTTP server, one scenario per test, and
 * checks it through the InitializationSystem singleton, the Harness request log and files under
 * Harness.DataPath. ResetWorld(true) starts again while keeping the files the previous start
 * saved, which the caching tests rely on. The server lives only inside its using block, so leaving
 * that block mid-start makes later requests go unanswered.
 */
using System.IO;
using GameServer;
using UnityEngine;

/// <summary>
/// Start-up, from GameEntranceController in the entrance scene of the example host, against the
/// game-server stand-in.
/// </summary>
public class StartupTests
{
    /// <summary>
    /// Read from the singleton on every use, so assertions see the current instance.
    /// </summary>
    private static InitializationSystem Init
    {
        get { return Singleton<InitializationSystem>.Instance(); }
    }

    [Fact]
    public void EntranceInfoIsRetriedUntilTheServerAnswers()
    {
        Harness.ResetWorld();
        // With no server yet, start-up runs for 12 seconds of game time and must still be waiting,
        // with no server version.
        Harness.StartGame(() => Time.time > 12.0f);
        Assert.Null(Init.ServerVersion);
        Assert.Equal("正在连接服务器(a)", Init.CurrentTooltip);
        using (Harness.StartServer())
        {
            // Once the server is up, the retried entrance request must finish start-up.
            Assert.True(Harness.RunUntil(() => Init.IsDone, 1.0f));
        }
        Assert.Contains("POST /entrance.php", Harness.Log);
        Assert.Equal(10000, Init.ServerVersion.VersionCode);
        Assert.Equal("http://127.0.0.1:18080/res/", Init.ResBaseUrl);
    }

    [Fact]
    public void StartUpInitializesTheSdksAndLua()
    {
        Harness.ResetWorld();
        // Turning the audio preference off before start-up is what the volume of 0 at the end
        // checks.
        PlayerPrefs.SetInt(ConfigItem.Effect_EnableAudio.ToString(), 0);
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
        }
        Assert.True(Singleton<ChannelSdkInterface>.Instance().IsSdkInited);
        Assert.NotNull(GameObject.Find("NativeOsCallbackObject").GetComponent<LJSDK>());
        Assert.NotNull(Game.Instance.GetComponent<GotyeMonoBehaviour>());
        Assert.NotNull(Game.Instance.luaState);
        Assert.NotNull(Game.Instance.GetComponent<LuaController>());
        Assert.Contains("game_controller.setGameObject", Harness.Log);
        Assert.Equal(QualityLevel.High, Singleton<QualitySystem>.Instance().CurrentQualityLevel);
        Assert.Equal(30, Application.targetFrameRate);
        Assert.Equal(0.0f, AudioListener.volume);
    }

    [Fact]
    public void AnOutOfDateClientGetsTheUpgradeAlertUntilOk()
    {
        Harness.ResetWorld();
        // The server demands a reinstall of the client's version, so start-up raises a dialog
        // instead of finishing.
        using (Harness.StartServer(settings => settings.ForceReinstallVersion = "1.1.0"))
        {
            Assert.True(Harness.StartGame(() => AndroidDevice.OpenDialog != null));
            Assert.StartsWith("版本更新", AndroidDevice.OpenDialog);
            // Button 0 dismisses the alert but it opens again; button 1 opens the upgrade page,
            // and start-up stays unfinished.
            AndroidDevice.PressDialogButton(0);
            Assert.True(Harness.RunUntil(() => AndroidDevice.OpenDialog != null));
            AndroidDevice.PressDialogButton(1);
            Assert.True(Harness.RunUntil(() => EngineHost.OpenedUrl != null));
        }
        Assert.Equal("http://127.0.0.1:18080/upgrade.html", EngineHost.OpenedUrl);
        Assert.Equal("需要升级到最新版本", Init.CurrentTooltip);
        Assert.False(Init.IsDone);
    }

    [Fact]
    public void ChangedPacksAreDownloadedOnceAndSkippedWhenTheVersionMatches()
    {
        Harness.ResetWorld();
        var uabRoot = Path.Combine(Harness.DataPath, "U");
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
            // The first start fetches Strings.uab but not Lua/version.uab, and writes the pack
            // list U.lst and UV.txt.
            Assert.Contains("GET /res/U/Strings.uab", Harness.Log);
            Assert.True(File.Exists(Path.Combine(uabRoot, "Strings.uab")));
            Assert.False(File.Exists(Path.Combine(uabRoot, "Lua", "version.uab")));
            Assert.StartsWith("Strings|", File.ReadAllText(Path.Combine(uabRoot, "U.lst")));
            Assert.Equal("1", File.ReadAllLines(Path.Combine(uabRoot, "UV.txt"))[0]);

            // With the saved files kept, the second start must request nothing under /res/U/ yet
            // still report the pack manager done.
            Harness.ResetWorld(true);
            Assert.True(Harness.StartGame());
        }
        Assert.DoesNotContain("/res/U/", Harness.Log);
        Assert.True(Singleton<UabManager>.Instance().IsDone);
    }

    [Fact]
    public void AFailedPackDownloadStopsStartUpWithItsText()
    {
        Harness.ResetWorld();
        // An empty res/U folder as server root makes every pack download fail; ten further frames
        // show the failure is final and Lua is never created.
        var emptyRoot = Path.Combine(Harness.DataPath, "www");
        Directory.CreateDirectory(Path.Combine(emptyRoot, "res", "U"));
        using (Harness.StartServer(settings => settings.Root = emptyRoot))
        {
            Assert.True(Harness.StartGame(() => Init.CurrentTooltip == "资源更新失败，请检查网络后重新启动游戏。"));
            Harness.Frames(10);
        }
        Assert.Equal("资源更新失败，请检查网络后重新启动游戏。", Init.CurrentTooltip);
        Assert.False(Init.IsDone);
        Assert.Null(Game.Instance.luaState);
    }

    [Fact]
    public void TheAgreementIsCachedUnderItsFileNameAndTheAnnouncementDownloaded()
    {
        Harness.ResetWorld();
        // A start whose agreement download fails caches nothing, so the next one downloads it.
        var www = new ServerSettings().Root;
        var root = Path.Combine(Harness.DataPath, "www");
        // Copies the default root minus agreement_1.txt, so only the agreement request fails.
        foreach (var file in Directory.GetFiles(www, "*", SearchOption.AllDirectories))
        {
            var copy = Path.Combine(root, Path.GetRelativePath(www, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        File.Delete(Path.Combine(root, "agreement_1.txt"));
        using (Harness.StartServer(settings => settings.Root = root))
        {
            Assert.True(Harness.StartGame());
            Assert.False(Init.IsNewAgreement);
        }

        // Serving the full root, the agreement is now flagged new and cached as agreement_1.txt
        // under DataPath; a third start then skips it.
        Harness.ResetWorld(true);
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
            Assert.True(Init.IsNewAgreement);
            Assert.Equal(File.ReadAllText(Path.Combine(Harness.DataPath, "agreement_1.txt")), Init.AgreementContent);
            Assert.False(string.IsNullOrEmpty(Init.AnnouncementContent));

            Harness.ResetWorld(true);
            Assert.True(Harness.StartGame());
        }
        Assert.False(Init.IsNewAgreement);
        Assert.DoesNotContain("GET /agreement_1.txt", Harness.Log);
    }

    [Fact]
    public void SdkLoginThenLoginReplyIsKeptForLua()
    {
        Harness.ResetWorld();
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
        }
        // The SDK login yields uid player1, and the servers JSON kept on L2U for Lua carries it
        // and the game server port.
        Assert.True(Singleton<ChannelSdkInterface>.Instance().IsSdkLogined);
        Assert.Equal("player1", Singleton<ChannelSdkInterface>.Instance().SdkUId);
        Assert.Contains("\"channel_uid\":\"player1\"", L2U.ServersJson);
        Assert.Contains("\"port\":18081", L2U.ServersJson);

        // A login request that gets no answer stops start-up.
        Harness.ResetWorld(true);
        using (Harness.StartServer())
        {
            // Stopping at the SDK login call and leaving the using block shuts the server, so the
            // login.php request that follows fails.
            Assert.True(Harness.StartGame(() => Harness.Log.Contains("currentActivity.Login(")));
        }
        // Waiting for either end state lets the assertions tell a failure from an unexpected
        // success.
        Assert.True(Harness.RunUntil(() => Init.CurrentTooltip == "正在初始化(e)" || Init.IsDone));
        Assert.Contains("Failed to download login.php", Harness.Log);
        Assert.False(Init.IsDone);
        Assert.False(Harness.InLoginScene());
    }

    [Fact]
    public void TheLoadingScreenShowsTheVersionsThenGivesWayToTheLoginScene()
    {
        Harness.ResetWorld();
        using (Harness.StartServer(settings => settings.Version = "1.2.3"))
        {
            // Stops mid-start, once the server version is known and label 2 is filled, to read the
            // loading labels.
            Assert.True(Harness.StartGame(() => Init.ServerVersion != null && Program.Labels[2].text != string.Empty));
            Assert.StartsWith("正在", Program.Labels[0].text);
            Assert.Equal("当前版本：1.0.0", Program.Labels[1].text);
            Assert.Equal("最新版本：1.2.3", Program.Labels[2].text);
            Assert.True(Harness.RunUntil(Harness.InLoginScene));
        }
        // In the login scene the tooltip label is empty and the entrance scene's objects are gone.
        Assert.Equal(string.Empty, Program.Labels[0].text);
        Assert.Null(GameObject.Find("SceneControl"));
        Assert.Null(GameObject.Find("Texture_LogoLME"));
        Assert.Equal("10_Login_Scene", Application.loadedLevelName);
    }
}
