// Replaces the Gotye chat service: status codes, message types, whine modes and chat targets.
namespace gotye
{
    public enum GotyeStatusCode
    {
        CodeOK = 0,
        CodeNotLoginYet,
        CodeNotInRoom,
        CodeVoiceTooShort,
        CodeReloginOK,
        CodeOfflineLoginOK,
    }

    public enum GotyeMessageType
    {
        Text,
        Audio,
    }

    public enum GotyeWhineMode
    {
        GotyeWhineModeDefault,
    }

    public class GotyeChatTarget
    {
        public long ID { get; protected set; }
    }

    public class GotyeRoom : GotyeChatTarget
    {
        public GotyeRoom(long id)
        {
            ID = id;
        }
    }

    public class GotyeUser : GotyeChatTarget
    {
        public GotyeUser(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
