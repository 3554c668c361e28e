/*
 * Each test rebuilds the world with Harness.ResetWorld and starts the game against a server that
 * lives only for start-up. It then either calls the ChannelSdk facade or feeds device answers by
 * SendMessage to NativeOsCallbackObject. Results are read from the lines the device writes to
 * Harness.Log, the dialog and notifications AndroidDevice holds, EngineHost.QuitRequested and the
 * ChannelSdkInterface singleton. Two frames pass after each answer before anything is checked.
 */
using UnityEngine;

/// <summary>
/// The channel SDK as the Lua game and the device use it after start-up: the ChannelSdk facade,
/// the device's answers to LJSDK and NativeOsCallbacks on NativeOsCallbackObject, and NativeOs.
/// </summary>
public class ChannelSdkTests
{
    private static ChannelSdkInterface Sdk
    {
        get { return Singleton<ChannelSdkInterface>.Instance(); }
    }

    private static void StartGame()
    {
        // The server is disposed as soon as start-up returns, so every later step of a test runs
        // without it.
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
        }
    }

    private static void Answer(string method, string text)
    {
        GameObject.Find("NativeOsCallbackObject").SendMessage(method, text);
        Harness.Frames(2);
    }

    [Fact]
    public void TheFacadeReachesTheDeviceOnlyOnceLoggedIn()
    {
        Harness.ResetWorld();
        // Called before start-up and login, these must not reach the device: no [device] line may
        // appear in the log, and the SDK view must stay closed.
        ChannelSdk.OrderGoods("o1", "g1", 1, "gold", 6.0f, "p1");
        ChannelSdk.PlayerCenter();
        ChannelSdk.OnGameEntered("p1", "hero", 5, true);
        Assert.DoesNotContain("[device]", Harness.Log);
        Assert.False(Sdk.InSdkView);

        StartGame();
        ChannelSdk.Login();
        // The server id is set before OnGameEntered, so the 3 can be seen as the fifth argument of
        // setExtData.
        Singleton<NetworkSystem>.Instance().SelectedServerId = 3;
        ChannelSdk.OnGameEntered("p1", "hero", 5, true);
        ChannelSdk.OrderGoods("o2", "g1", 1, "gold", 6.0f, "p1");
        Harness.Frames(2);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Harness.Log, @"currentActivity\.Login"));
        Assert.Contains("currentActivity.setExtData(levelUp, p1, hero, 5, 3,", Harness.Log);
        // This pins the conversion: an order of 6.0 must reach the device as 600 and 60, with
        // order id o2 and a callback address ending in pay_check_LJ.php, and the device then
        // answers with a payment failure for o2.
        Assert.Matches(@"currentActivity\.pay\(600, 元宝, 60, o2, \S*/pay_check_LJ\.php\)", Harness.Log);
        Assert.Contains("onPayFail=o2", Harness.Log);

        // Extended functions are empty: slot 5 does not exist, running slot 0 must not throw, and
        // slot 9 gives an empty string.
        Assert.False(ChannelSdk.HasExtendedFunction(5));
        ChannelSdk.DoExtendedFunction(0);
        Assert.Equal(string.Empty, ChannelSdk.SdkGetExtendedFunction(9));
    }

    [Fact]
    public void LogoutClearsTheSessionAndRestartsTheGame()
    {
        Harness.ResetWorld();
        StartGame();
        var game = Game.Instance;
        ChannelSdk.Logout();
        // After two frames the session is cleared, the entrance scene is loaded again and
        // Game.Instance is a new object, not the one taken before logout.
        Harness.Frames(2);
        Assert.False(Sdk.IsSdkLogined);
        Assert.Equal(string.Empty, Sdk.SdkUId);
        Assert.Equal("0_Entrance_Scene", Application.loadedLevelName);
        Assert.NotSame(game, Game.Instance);
    }

    [Fact]
    public void TheSdkExitShowsTheQuitDialogAndItsConfirmedExitQuits()
    {
        Harness.ResetWorld();
        StartGame();
        // With no exit screen on the device, the game opens its own quit dialog and releases
        // device resources; button 0 closes it without quitting, and only the later onExit answer
        // sets QuitRequested.
        Answer("onNo3rdExiterProvide", string.Empty);
        Assert.Contains("当家的，真的要打烊么？", AndroidDevice.OpenDialog);
        Assert.Contains("currentActivity.releaseResource()", Harness.Log);
        AndroidDevice.PressDialogButton(0);
        Harness.Frames(2);
        Assert.False(EngineHost.QuitRequested);
        Answer("onExit", string.Empty);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void SdkLoginResultsLogInRetryAfterTwoSecondsOrFail()
    {
        Harness.ResetWorld();
        StartGame();
        // A code 0 answer copies uid, sid and ext from its data into the session.
        Answer("OnSdkLoginResult", "{\"code\":0,\"data\":{\"msg\":\"\",\"uid\":\"u9\",\"sid\":\"s9\",\"ext\":\"e9\"}}");
        Assert.Equal("u9", Sdk.SdkUId);
        Assert.Equal("s9", Sdk.SdkSessionId);
        Assert.Equal("e9", Sdk.ExtendedData);

        // The flag is cleared by hand so the answers that follow can be seen to set it or not.
        Sdk.IsSdkLogined = false;
        Answer("OnSdkLoginResult", "{\"code\":2,\"data\":null}");
        // Code 2 is a plain failure: even after 3.0 of time no retry has logged in, and an error
        // line is written.
        Harness.Frames(1, 3.0f);
        Assert.False(Sdk.IsSdkLogined);
        Assert.Contains("Error: SDK login failed!", Harness.Log);
        Answer("OnSdkLoginResult", "{\"code\":1,\"data\":null}");
        // Code 1 retries: after 1.5, short of the two seconds the test name gives, nothing has
        // happened; three more steps of 0.5 pass that mark, and the retry logs in as player1.
        Harness.Frames(1, 1.5f);
        Assert.False(Sdk.IsSdkLogined);
        Harness.Frames(3, 0.5f);
        Assert.True(Sdk.IsSdkLogined);
        Assert.Equal("player1", Sdk.SdkUId);
    }

    [Fact]
    public void OnlyASuccessfulSdkExitQuits()
    {
        Harness.ResetWorld();
        StartGame();
        // Code 1 is a failed exit and leaves the game running; code 0 quits even without a data
        // field.
        Answer("OnSdkExit", "{\"code\":1,\"data\":null}");
        Assert.False(EngineHost.QuitRequested);
        Answer("OnSdkExit", "{\"code\":0}");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void AlertsAnswerTheirCallerAndPushNotificationsAreSetAndCancelled()
    {
        Harness.ResetWorld();
        StartGame();
        int result = -1;
        // The dialog joins title, message and button as T | M | [OK]; pressing button 1 must reach
        // the callback as 1 within two frames.
        NativeOs.ShowAlertBoxOk("T", "M", "OK", r => result = r);
        Assert.Equal("T | M | [OK]", AndroidDevice.OpenDialog);
        AndroidDevice.PressDialogButton(1);
        Harness.Frames(2);
        Assert.Equal(1, result);

        // The push calls go through Lua, so NativeOs must be reachable from the game's scripts;
        // the last argument, 1 and 2, is the notification id that cancelPushMessage takes.
        Game.Instance.luaState.DoString(@"luanet.load_assembly('Assembly-CSharp')
            local NativeOs = luanet.import_type('NativeOs')
            NativeOs.startImmediatePushMessage('a', 'b', 'c', 1)
            NativeOs.startRegularPushMessage('体力', '体力已满', '龙门镖局', 8, 30, 1440, 2)");
        Assert.Contains("startRegularPushMSG(体力, 体力已满, 龙门镖局, 8, 30, 1440, 2, com.lorrerel.lme.dev.RawSDK)", Harness.Log);
        // A negative id must not reach the device at all; cancelling id 1 removes only the
        // immediate message, and the regular one's entry shows hour 8 and minute 30 as 08:30.
        NativeOs.cancelPushMessage(-1);
        Assert.DoesNotContain("cancelPushMSG", Harness.Log);
        NativeOs.cancelPushMessage(1);
        Assert.Equal(new[] { 2 }, AndroidDevice.Notifications.Keys);
        Assert.Equal("体力: 体力已满 (龙门镖局) at 08:30 every 1440", AndroidDevice.Notifications[2]);
    }
}
