/// <summary>
/// Configuration keys numbered from one; Count ends up 5, after the last key.
/// </summary>
public enum ConfigItem
{
    Dummy = 0, //跳过0

    Account_ChannelUID,
    Effect_QualityLevel,
    Effect_EnableAudio,
    Effect_BgMusicVolume,

    Count
}
