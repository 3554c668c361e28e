/*
 * Static facade that forwards each channel SDK request to the ChannelSdkInterface singleton:
 * purchase, floating icon, player center, forum, extended functions, login, logout and game entry.
 * Every method fetches the singleton again and passes its arguments through unchanged, returning
 * the singleton's result where there is one. Extended functions are picked by a number from 1 to 4
 * that maps onto four fixed SDK methods, while SdkGetExtendedFunction passes its index straight
 * through.
 */
using UnityEngine;

public static class ChannelSdk
{
    static public ChannelSdkInterface channelSdkInterface = Singleton<ChannelSdkInterface>.Instance();

    /// <summary>
    /// The arguments reach SdkOrderGoods in the same order, and none of them, including price, is
    /// checked here.
    /// </summary>
    static public void OrderGoods(
        string orderNumber, string goodsId,
        int goodsIndex, string goodsName, float price, string playerId
        )
    {
        Singleton<ChannelSdkInterface>.Instance().SdkOrderGoods(orderNumber, goodsId, goodsIndex, goodsName, price, playerId);
    }

    static public void SetFloatingIconVisibility(bool visible)
    {
        Singleton<ChannelSdkInterface>.Instance().SdkSetFloatingIconVisibility(visible);
    }

    static public bool HasPlayerCenter()
    {
        return Singleton<ChannelSdkInterface>.Instance().SdkHasPlayerCenter();
    }

    static public void PlayerCenter()
    {
        Singleton<ChannelSdkInterface>.Instance().SdkPlayerCenter();
    }

    static public bool HasForum()
    {
        return Singleton<ChannelSdkInterface>.Instance().SdkHasForum();
    }

    static public void ShowForum()
    {
        Singleton<ChannelSdkInterface>.Instance().SdkShowForum();
    }

    /// <summary>
    /// Maps index 1 to 4 onto the four fixed SDK queries, so HasExtendedFunction(2) returns
    /// SdkHasExtendedFunction2(). Any other index, including 0 or a negative one, reports false
    /// without touching the SDK.
    /// </summary>
    static public bool HasExtendedFunction(int index)
    {
        switch (index)
        {
            case 1:
                return Singleton<ChannelSdkInterface>.Instance().SdkHasExtendedFunction1();

            case 2:
                return Singleton<ChannelSdkInterface>.Instance().SdkHasExtendedFunction2();

            case 3:
                return Singleton<ChannelSdkInterface>.Instance().SdkHasExtendedFunction3();

            case 4:
                return Singleton<ChannelSdkInterface>.Instance().SdkHasExtendedFunction4();
            default:
                return false;
        }
    }

    /// <summary>
    /// Uses the same mapping as HasExtendedFunction, and an index outside 1 to 4 does nothing.
    /// Checking HasExtendedFunction with the same index first keeps the query and the action in
    /// step.
    /// </summary>
    static public void DoExtendedFunction(int index)
    {
        switch (index)
        {
            case 1:
                Singleton<ChannelSdkInterface>.Instance().SdkDoExtendedFunction1();
                break;
            case 2:
                Singleton<ChannelSdkInterface>.Instance().SdkDoExtendedFunction2();
                break;
            case 3:
                Singleton<ChannelSdkInterface>.Instance().SdkDoExtendedFunction3();
                break;
            case 4:
                Singleton<ChannelSdkInterface>.Instance().SdkDoExtendedFunction4();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Unlike the two methods above, this one does not range-check the index; the SDK receives
    /// whatever value is given.
    /// </summary>
    static public string SdkGetExtendedFunction(int index)
    {
        return Singleton<ChannelSdkInterface>.Instance().SdkGetExtendedFunction(index);
    }

    static public void Login()
    {
        Singleton<ChannelSdkInterface>.Instance().SdkLogin();
    }

    static public bool HasLogout()
    {
        return Singleton<ChannelSdkInterface>.Instance().SdkHasLogout();
    }

    static public void Logout()
    {
        Singleton<ChannelSdkInterface>.Instance().SdkLogout();
    }

    static public void OnGameEntered(
        string playerId, string playerName, int playerLevel, bool isNewPlayer)
    {
        Singleton<ChannelSdkInterface>.Instance().OnGameEntered(playerId, playerName, playerLevel, isNewPlayer);
    }
}
