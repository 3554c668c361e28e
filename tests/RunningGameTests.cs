using UnityEngine;

/// <summary>
/// The running game, from the host's input and events, after a start-up on the game-server
/// stand-in.
/// </summary>
public class RunningGameTests
{
    private static void StartGame()
    {
        Harness.ResetWorld();
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
        }
    }

    [Fact]
    public void BackKeyAsksBeforeQuittingAndOkShutsTheSdksDown()
    {
        StartGame();
        ChatSdkInterface.SdkLogin("player1", string.Empty);
        Assert.True(Harness.RunUntil(ChatSdkInterface.IsOnline));
        EngineHost.KeyUp(KeyCode.Escape);
        Assert.True(Harness.RunUntil(() => AndroidDevice.OpenDialog != null));
        Assert.Contains("currentActivity.exit()", Harness.Log);
        AndroidDevice.PressDialogButton(0);
        Harness.Frames(3);
        Assert.False(EngineHost.QuitRequested);

        EngineHost.KeyUp(KeyCode.Escape);
        Assert.True(Harness.RunUntil(() => AndroidDevice.OpenDialog != null));
        AndroidDevice.PressDialogButton(1);
        Assert.True(Harness.RunUntil(() => EngineHost.QuitRequested));
        Assert.False(ChatSdkInterface.IsOnline());
    }

    [Fact]
    public void TheScreenMaySleepAfterTenIdleMinutesUntilInputOrResume()
    {
        StartGame();
        Harness.Frames(50, 10.0f);
        UICamera.Press(new Vector2(10, 10));
        Harness.Frames(1);
        UICamera.Release();
        Harness.Frames(50, 10.0f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Harness.Frames(15, 10.0f);
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);

        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Harness.Frames(1);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
    }

    [Fact]
    public void TapsAndDragsReachTheLuaInputSystem()
    {
        StartGame();
        UICamera.Press(new Vector2(100, 200));
        Harness.Frames(1);
        UICamera.Release();
        UICamera.Press(new Vector2(100, 100));
        Harness.Frames(1);
        UICamera.Move(new Vector2(300, 150));
        UICamera.Release();
        Harness.Frames(1);

        var log = Harness.Log;
        Assert.Contains("inputSystem.handleUIPressedEvent\t(100.0, 200.0)", log);
        Assert.Contains("inputSystem.handlePressedEvent\t(100.0, 200.0)", log);
        Assert.Contains("inputSystem.handleSlideStart\t(300.0, 150.0)", log);
        Assert.Matches(@"handleSlideProcess\t\(300\.0, 150\.0\)[^\t]*\t\(200\.0, 50\.0\)", log);
        Assert.Contains("inputSystem.handleSlideEnd\t(300.0, 150.0)", log);
    }

    [Fact]
    public void PauseAndResumeReachLuaAndTheSdk()
    {
        StartGame();
        Assert.True(Singleton<ChannelSdkInterface>.Instance().InSdkView);
        EngineHost.Pause(true);
        Assert.Contains("onApplicationPause\ttrue", Harness.Log);
        EngineHost.Pause(false);
        Assert.Contains("onApplicationPause\tfalse", Harness.Log);
        Assert.False(Singleton<ChannelSdkInterface>.Instance().InSdkView);
        Harness.Frames(3);
        Assert.False(EngineHost.QuitRequested);
        Assert.Equal("10_Login_Scene", Application.loadedLevelName);
    }

    [Fact]
    public void RestartLoadsSceneZeroWithAFreshGameAndSingletons()
    {
        StartGame();
        var oldGame = Game.Instance;
        var oldInit = Singleton<InitializationSystem>.Instance();
        using (Harness.StartServer())
        {
            Game.RestartGame();
            Assert.True(Harness.RunUntil(() => Application.loadedLevelName == "0_Entrance_Scene"));
            Assert.True(Harness.RunUntil(Harness.InLoginScene));
        }
        Assert.NotSame(oldGame, Game.Instance);
        Assert.False(oldGame);
        Assert.NotSame(oldInit, Singleton<InitializationSystem>.Instance());
        Assert.True(Singleton<InitializationSystem>.Instance().IsDone);
    }
}
