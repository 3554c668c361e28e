/// <summary>
/// Defines one channel identifier, LangMan, with the fixed numeric value 100.
/// </summary>
public enum ChannelId
{
    LangMan = 100,
}
