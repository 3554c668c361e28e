/*
 * Static wrapper around the Gotye chat API for text and voice chat in a world room and a union
 * room. SdkInit registers the listener. SdkLogin with credentials stores them and starts the
 * ChatMessageSender coroutine on Game.Instance, and later parameterless logins reuse those
 * credentials. Outgoing text and finished recordings get a "level,name,id" extra-data tag and go
 * through SendMsg, which sends only while the client is in the receiving room. OnMessageReviced,
 * OnSendMessage and OnDecodeMedia queue messages and raise a flag; callers poll IsNewRecived and
 * drain one message per CheckNewMessages call as a comma-joined string.
 */
using gotye;
using System.Collections.Generic;
using System.Collections;

public static class ChatSdkInterface
{
    private static readonly GotyeAPI api = GotyeAPI.GetInstance();

    private static readonly string appKey = "YOUR_GOTYE_APP_KEY";
    private static readonly string packageName = "YOUR_PACKAGE_NAME";
    private static readonly GotyeListeners listener = new GotyeListeners();


    /// <summary>
    /// Voice messages seen by CheckNewMessages, newest first; PlayAudio searches this list to find
    /// a message by id.
    /// </summary>
    private static BetterList<GotyeMessage> audioMessages = new BetterList<GotyeMessage>();

    private static GotyeMessage curAudioMessage = null;

    /// <summary>
    /// FinishRecord sets this and StopRecord clears it. It decides whether OnStopTalk sends the
    /// recording and whether OnSendFailed raises isSendFailed.
    /// </summary>
    private static bool readyToSendAudio = false;
       
    /// <summary>
    /// StartRecord stores the sender name and level here, and the voice message sent later from
    /// OnStopTalk uses them.
    /// </summary>
    private static string playerName;
    private static int playerLevel;

    /// <summary>
    /// The receive, send and decode callbacks fill this queue, and CheckNewMessages drains it one
    /// message at a time.
    /// </summary>
    private static Queue<GotyeMessage> newMessages = new Queue<GotyeMessage>();

    private static bool isNewRecived = false;

    private static bool isSendFailed = false;

    /// <summary>
    /// Room ids set by SetSession. CheckNewMessages uses them to tag messages as world (0) or union
    /// (1), and CheckRoomSession uses them to re-enter rooms.
    /// </summary>
    private static string worldId;
    private static string unionId;

    private static string userName;
    private static string passWord;

    /// <summary>
    /// Running counter put in each message's extra data as "level,name,id". Text and audio both
    /// increment it before use, so the first message gets 10001.
    /// </summary>
    private static  int MessageId = 10000;

    /// <summary>
    /// Receives every sent message and every send confirmation. Each credentialed SdkLogin starts
    /// another run of its coroutine.
    /// </summary>
    private static ChatMessageSender sender = new ChatMessageSender(7,60);

    public static void SdkInit()
    {
        api.Init(appKey, packageName);
        api.AddListener(listener);
        api.EnableTextFilter(1, true);
    }

    public static void SdkExit()
    {
        api.Logout();
        api.RemoveListener(listener);
        api.ClearCache();
        api.Exit();
    }

    public static void SdkLogin(string username, string password)
    {
        api.Login(username, password);
        userName = username;
        passWord = password;
        // Each call starts a further run of the sender coroutine; the parameterless overload does
        // not.
        Game.Instance.StartCoroutine(sender.MsgSenderIEnumerator());
    }

    public static void SdkLogin()
    {
        // Logs in again with the stored credentials. Before any credentialed login none are
        // stored, so the call does nothing.
        if (!string.IsNullOrEmpty(userName))
        {
            api.Login(userName, passWord);
        }
        
    }

    public static bool IsInRoom(string roomId)
    {
        // long.Parse throws on an empty or non-numeric id, so room ids passed to these three
        // methods must be numeric.
        GotyeRoom roomToEnter = new GotyeRoom(long.Parse(roomId));
        return api.IsInRoom(roomToEnter);
    }

    public static void EnterRoom(string roomId)
    {
        GotyeRoom roomToEnter = new GotyeRoom(long.Parse(roomId));
        api.EnterRoom(roomToEnter);
    }

    public static void LeaveRoom(string roomId)
    {
        GotyeRoom roomToLeave = new GotyeRoom(long.Parse(roomId));
        api.LeaveRoom(roomToLeave);
    }

    public static void StartRecord(string roomId, string name, int level)
    {
        // Only the empty string is filtered here; any other value must parse as a long.
        if (roomId != string.Empty)
        {

            ChatSdkInterface.playerName = name;
            ChatSdkInterface.playerLevel = level;
            //record
            GotyeRoom room = new GotyeRoom(long.Parse(roomId));
            api.StartTalk(room, GotyeWhineMode.GotyeWhineModeDefault, false, 30000);
        }
    }

    public static void StopRecord()
    {
        api.StopTalk();
        readyToSendAudio = false;
    }

    /// <summary>
    /// With readyToSendAudio true, the OnStopTalk that follows sends the recording. StopRecord
    /// stops in the same way but discards it.
    /// </summary>
    public static void FinishRecord()
    {
        api.StopTalk();
        readyToSendAudio = true;
    }

    public static void PlayAudio(string messageId)
    {

        foreach (var v in audioMessages)
        {
            // The id is parsed again for each message compared, and an unknown id plays nothing.
            if (v.Id == long.Parse(messageId))
            {
                api.PlayMessage(v);
                break;
            }
        }
    }

    public static void StopPlay()
    {
        api.StopPlay();
    }

    private static void SendAudio(string name, int level)
    {

        // The counter is incremented before use and shared with text. For example, level 12, name
        // Hero and the fifth message give "12,Hero,10005".
        MessageId++;
        var str = level + "," + name + "," + MessageId;
        curAudioMessage.PutExtraData(System.Text.Encoding.UTF8.GetBytes(str));
        
        SendMsg(curAudioMessage);
    }

    public static void SendText(string roomId, string name, int level, string text)
    {
        if (roomId != string.Empty)
        {
            GotyeRoom room = new GotyeRoom(long.Parse(roomId));
            GotyeMessage message = GotyeMessage.CreateTextMessage(room, text);
           
            MessageId++;
            var str = level + "," + name + "," + MessageId;

            message.PutExtraData(System.Text.Encoding.UTF8.GetBytes(str));
            SendMsg(message);
        }
    }

    private static void SendMsg(GotyeMessage msg)
    {

        // A message for a room the client is not in is dropped silently, so neither the API nor
        // the sender sees it.
        if (IsInRoom(msg.Receiver.ID.ToString()))
        {
            api.SendMessage(msg);
            sender.SendMessage(msg);
        }
    }

    public static bool IsNewRecived()
    {
        return isNewRecived;
    }

    public static bool IsSendFailed()
    {
        // Reports a failure once and then clears it, so two calls after one failure return true,
        // then false.
        if (isSendFailed)
        {
            isSendFailed = false;
            return true;
        }
        return false;
    }

    public static string CheckNewMessages()
    {
        string result;
        string type;
        // Defaults to ",," so a message without extra data still yields the same number of
        // comma-separated fields as the "level,name,id" that SendText and SendAudio put there.
        string extra = ",,";
        string voiceInfo;
        // Dequeue throws on an empty queue, so call this only while IsNewRecived is true.
        var v = newMessages.Dequeue();
        // A positive media duration marks a voice message. Such a message is also put at the front
        // of audioMessages so PlayAudio can find it.
        if (v.Media.Duration > 0)
        {
            type = "audio";
            if (v.ExtraData != null)
                extra = System.Text.Encoding.UTF8.GetString(v.ExtraData);
            voiceInfo = v.Media.Duration.ToString();
            audioMessages.Insert(0, v);
        }
        else
        {
            type = "text";
            if (v.ExtraData != null)
                extra = System.Text.Encoding.UTF8.GetString(v.ExtraData);
            voiceInfo = v.Text;
        }
        string info = string.Empty;
       
        // The result is type,room,extra,voiceInfo,date,id. A world text "hi" tagged
        // "12,Hero,10005" gives "text,0,12,Hero,10005,hi,<date>,<id>". A message for neither room
        // returns an empty string. If both ids match, the union branch runs last and its result is
        // kept.
        if (!string.IsNullOrEmpty(worldId) && v.Receiver.ID == long.Parse(worldId))
        {
           
            result = "0";
            info = type + "," + result + "," + extra + "," + voiceInfo + "," + v.Date+","+v.Id;
        }
        if (!string.IsNullOrEmpty(unionId) && v.Receiver.ID == long.Parse(unionId))
        {
            result = "1";
            info = type + "," + result + "," + extra + "," + voiceInfo + "," + v.Date + "," + v.Id;
        }
        // When the queue empties, the flag drops and the Gotye cache is cleared.
        if (newMessages.Count==0)
        {
            isNewRecived = false;
            api.ClearCache();
        }

        return info;
    }

    public static void SetSession(string worldRoomId, string unionRoomId)
    {
        worldId = worldRoomId;
        unionId = unionRoomId;
    }

    public static void CheckRoomSession()
    {
        // Runs only while online. Each room is entered only when its id is set and the client is
        // not already in it.
        if (api.IsOnLine() == 1)
        {
            if (!string.IsNullOrEmpty(worldId) && !ChatSdkInterface.IsInRoom(worldId))
            {
                ChatSdkInterface.EnterRoom(worldId);
            }
            if (!string.IsNullOrEmpty(unionId) && !ChatSdkInterface.IsInRoom(unionId))
            {
                ChatSdkInterface.EnterRoom(unionId);
            }
        }
    }

    public static bool IsOnline()
    {
        return api.IsOnLine() == 1;
    }


    public static void OnLogin()
    {
        CheckRoomSession();
    }

    public static void OnMessageReviced(GotyeMessage message)
    {
        
        newMessages.Enqueue(message);
        isNewRecived = true;
    }

    public static void OnSendMessage(GotyeMessage message)
    {
       
        // The sender gets the decoded extra-data tag. The sent message is also queued like a
        // received one, so the player's own messages come out of CheckNewMessages too.
        sender.OnMessageSended(System.Text.Encoding.UTF8.GetString(message.ExtraData));
        newMessages.Enqueue(message);
        isNewRecived = true;
    }

    public static void OnStopTalk(GotyeMessage message)
    {
        // The recording is kept even when it is not sent; only a recording ended by FinishRecord
        // is sent.
        curAudioMessage = message;
        if (readyToSendAudio) 
            SendAudio(playerName, playerLevel);
    }

    public static void OnReconnecting()
    {
        ChatSdkInterface.CheckRoomSession();
    }
    

    internal static void OnSendFailed()
    {
        // A failure counts only while readyToSendAudio is set, that is, from FinishRecord until
        // the next StopRecord.
        if (readyToSendAudio)
            isSendFailed = true;

    }

    public static void OnDecodeMedia(GotyeMessage message)
    {
        newMessages.Enqueue(message);
        isNewRecived = true;
    }
}
