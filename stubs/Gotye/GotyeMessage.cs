// Replaces the Gotye chat service: a text or audio message and its media (duration in ms).
namespace gotye
{
    public class GotyeMedia
    {
        public int Duration { get; internal set; }
    }

    public class GotyeMessage
    {
        internal GotyeMessage(GotyeChatTarget receiver, GotyeMessageType type, string text, int duration)
        {
            Receiver = receiver;
            Type = type;
            Text = text;
            Media = new GotyeMedia { Duration = duration };
        }

        public static GotyeMessage CreateTextMessage(GotyeChatTarget receiver, string text)
        {
            return new GotyeMessage(receiver, GotyeMessageType.Text, text, 0);
        }

        public long Id { get; internal set; }
        public long Date { get; set; }
        public long DbId { get; set; }
        public GotyeChatTarget Receiver { get; private set; }
        public GotyeMedia Media { get; private set; }
        public string Text { get; private set; }
        public byte[] ExtraData { get; private set; }
        public GotyeMessageType Type { get; private set; }

        public void PutExtraData(byte[] data)
        {
            ExtraData = data;
        }

        internal GotyeMessage Copy()
        {
            return (GotyeMessage)MemberwiseClone();
        }
    }
}
