/*
 * Each test logs in through LogIn, which restarts the game, empties the in-memory chat service,
 * drains leftover messages and waits until session rooms 100 and 200 are joined. Messages come
 * back from ChatSdkInterface one at a time as comma-separated lines. The first field is the kind,
 * and the second is 0 for one's own message and 1 for another user's. Time moves only through
 * Harness.Frames and Harness.RunUntil, so resend and recording delays are driven by frame counts
 * and lengths.
 */
using System.Linq;
using System.Text;
using gotye;

/// <summary>
/// Chat through ChatSdkInterface after start-up, on the in-memory Gotye replacement whose
/// callbacks the game's GotyeMonoBehaviour delivers each frame.
/// </summary>
public class ChatTests
{
    /// <summary>
    /// Keeps the last message whose playback started, so a test can check which message PlayAudio
    /// played.
    /// </summary>
    private class Player : PlayListener
    {
        public GotyeMessage Played;
        public void onPlayStart(GotyeStatusCode code, GotyeMessage message) { Played = message; }
        public void onPlaying(GotyeStatusCode code, int position) { }
        public void onPlayStop(GotyeStatusCode code) { }
        public void onPlayStartReal(GotyeStatusCode code, GotyeRoom room, GotyeUser who) { }
    }

    private static void LogIn()
    {
        Harness.ResetWorld();
        using (Harness.StartServer())
        {
            Assert.True(Harness.StartGame());
        }
        // Resetting the service and draining the queue keeps messages from earlier tests out of
        // this one.
        GotyeAPI.Reset();
        while (ChatSdkInterface.IsNewRecived())
        {
            ChatSdkInterface.CheckNewMessages();
        }
        ChatSdkInterface.SetSession("100", "200");
        ChatSdkInterface.SdkLogin("me", "pw");
        Assert.True(Harness.RunUntil(() => ChatSdkInterface.IsInRoom("100") && ChatSdkInterface.IsInRoom("200")));
    }

    private static string Next()
    {
        // Fails the test when RunUntil gives up, rather than returning an empty line.
        Assert.True(Harness.RunUntil(ChatSdkInterface.IsNewRecived));
        return ChatSdkInterface.CheckNewMessages();
    }

    [Fact]
    public void LoginEntersTheSessionRoomsAndTextComesBackAndArrivesFromOthers()
    {
        LogIn();
        // A session room that was left is joined again by CheckRoomSession.
        ChatSdkInterface.LeaveRoom("200");
        Assert.False(ChatSdkInterface.IsInRoom("200"));
        ChatSdkInterface.CheckRoomSession();
        Assert.True(ChatSdkInterface.IsInRoom("200"));

        ChatSdkInterface.SendText("100", "me", 3, "hello");
        // One's own text comes back once, with second field 0, level 3, name me, an id, the text
        // and two more numbers.
        Assert.Matches(@"^text,0,3,me,\d+,hello,\d+,\d+$", Next());
        Assert.False(ChatSdkInterface.IsNewRecived());

        var other = new GotyeAPI();
        other.Login("bob", string.Empty);
        other.EnterRoom(new GotyeRoom(200));
        var message = GotyeMessage.CreateTextMessage(new GotyeRoom(200), "hi");
        // The extra data 5,bob,1 reappears as the third to fifth fields of the received line.
        message.PutExtraData(Encoding.UTF8.GetBytes("5,bob,1"));
        other.SendMessage(message);
        Assert.Matches(@"^text,1,5,bob,1,hi,\d+,\d+$", Next());

        // Text for room 300, which was never joined, yields nothing even after three frames.
        ChatSdkInterface.SendText("300", "me", 3, "not in that room");
        Harness.Frames(3);
        Assert.False(ChatSdkInterface.IsNewRecived());
    }

    [Fact]
    public void AFinishedRecordingIsSentWithItsDurationAndPlaysAndATooShortOneFailsOnce()
    {
        LogIn();
        var player = new Player();
        GotyeAPI.GetInstance().AddListener(player);
        try
        {
            // A recording ended with StopRecord is never sent.
            ChatSdkInterface.StartRecord("100", "me", 3);
            Harness.Frames(1, 1.5f);
            ChatSdkInterface.StopRecord();
            Harness.Frames(3);
            Assert.False(ChatSdkInterface.IsNewRecived());

            ChatSdkInterface.StartRecord("100", "me", 3);
            // A 2.5 recording ended with FinishRecord is sent; its sixth field, the length, must
            // be 2490 to 2500, and its eighth is the id that PlayAudio takes and the listener
            // reports.
            Harness.Frames(1, 2.5f);
            ChatSdkInterface.FinishRecord();
            var audio = Next().Split(',');
            Assert.Equal(new[] { "audio", "0", "3", "me" }, audio.Take(4));
            Assert.InRange(int.Parse(audio[5]), 2490, 2500);
            ChatSdkInterface.PlayAudio(audio[7]);
            Harness.Frames(1);
            Assert.Equal(long.Parse(audio[7]), player.Played.Id);

            Assert.False(ChatSdkInterface.IsSendFailed());
            // Finishing right after starting makes the send fail; IsSendFailed reports this once
            // and is false on the next call.
            ChatSdkInterface.StartRecord("100", "me", 3);
            ChatSdkInterface.FinishRecord();
            Harness.Frames(2);
            Assert.True(ChatSdkInterface.IsSendFailed());
            Assert.False(ChatSdkInterface.IsSendFailed());
        }
        finally
        {
            GotyeAPI.GetInstance().RemoveListener(player);
        }
    }

    [Fact]
    public void ATextAndThenAVoiceMessageGoOutWithDifferentIds()
    {
        LogIn();
        ChatSdkInterface.SendText("100", "me", 3, "hello");
        ChatSdkInterface.StartRecord("100", "me", 3);
        Harness.Frames(1, 2.5f);
        ChatSdkInterface.FinishRecord();
        var text = Next().Split(',');
        var audio = Next().Split(',');
        Assert.Equal(new[] { "text", "audio" }, new[] { text[0], audio[0] });
        // The fifth field is the message id, which must differ between the text and the voice
        // message.
        Assert.NotEqual(text[4], audio[4]);
    }

    [Fact]
    public void AnUnacknowledgedMessageIsResentAfterSevenSecondsAndDroppedAfterSixty()
    {
        LogIn();
        // Resetting the service loses the message unacknowledged; after the new login it must not
        // return within 59 frames but must within 22 more, and it must not come again in the next
        // 20 one-second frames.
        ChatSdkInterface.SendText("100", "me", 3, "again");
        GotyeAPI.Reset();
        ChatSdkInterface.SdkLogin();
        Harness.Frames(59);
        Assert.False(ChatSdkInterface.IsNewRecived());
        Harness.Frames(22);
        Assert.Matches(@"^text,0,3,me,\d+,again,", ChatSdkInterface.CheckNewMessages());
        Harness.Frames(20, 1.0f);
        Assert.False(ChatSdkInterface.IsNewRecived());

        // With the session on rooms 300 and 400, 65 one-second frames pass the sixty-second limit;
        // rejoining room 100 then brings nothing, so the message was dropped.
        ChatSdkInterface.SendText("100", "me", 3, "lost");
        GotyeAPI.Reset();
        ChatSdkInterface.SetSession("300", "400");
        ChatSdkInterface.SdkLogin();
        Harness.Frames(65, 1.0f);
        ChatSdkInterface.SetSession("100", "200");
        ChatSdkInterface.CheckRoomSession();
        Harness.Frames(10, 1.0f);
        Assert.False(ChatSdkInterface.IsNewRecived());
    }
}
