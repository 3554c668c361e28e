/*
 * Connects the base class's channel SDK calls to the LJSDK component. SdkInit makes sure a
 * GameObject named "NativeOsCallbackObject" exists and carries an LJSDK component, then marks the
 * SDK as initialised when running on a device with the SDK. Login, payment, logout, exit and
 * game-entry reporting call LJSDK.Instance only when _IsRunningOnDeviceWithSdk() is true. The
 * player center, forum, floating icon and extended functions do nothing beyond their checks. The
 * IsSdkInited, IsSdkLogined and InSdkView flags come from the base class: this class sets
 * InSdkView before opening SDK views and clears it in OnResumeGame, and reads IsSdkLogined to gate
 * calls without setting it.
 */
using UnityEngine;

public class ChannelSdkInterface : ChannelSdkInterfaceBase<ChannelSdkInterface>
{
    public ChannelSdkInterface()
    {
    }

    public override void SdkInit()
    {
		// Find reuses an existing callback object, so repeated SdkInit calls don't create a second
		// one, and DontDestroyOnLoad keeps a newly created one alive across scene loads.
		GameObject go = GameObject.Find("NativeOsCallbackObject");
		if (go == null)
		{
			go = new GameObject("NativeOsCallbackObject");
			GameObject.DontDestroyOnLoad(go);
		}
		// This runs before the IsSdkInited check, so the component is ensured on every call, not
		// only the first.
		if (go != null && go.GetComponent<LJSDK>() == null)
		{
			// From now on, LJSDK.cs would become the native callback object
			go.AddComponent<LJSDK>();
		}
        Debug.Log("Is here ::: SdkInit");
        if (IsSdkInited)
            return;
        // Off-device IsSdkInited stays false, so each later call repeats the device check.
        if (_IsRunningOnDeviceWithSdk())
        {
            IsSdkInited = true;
        }
    }

    public override bool SdkRequestInternalUpgrade()
    {
        return false;
    }

    public override void SdkLogin()
    {
        Debug.Log("Is here ::: SdkLogin");
		if (IsSdkLogined)
			return;
		// InSdkView is set before the device check, so OnResumeGame sees it even when no SDK call
		// follows.
		InSdkView = true;
        if (_IsRunningOnDeviceWithSdk())
        {
            LJSDK.Instance.Login("login");
        }
    }
	
    public override void SdkOrderGoods(string orderNumber, string goodsId, int goodsIndex, string goodsName, float price,
        string playerId)
    {
        Debug.Log("Is here ::: SdkOrderGoods");
        // Orders are ignored until the base class reports a login.
        if (!IsSdkLogined)
            return;
        InSdkView = true;
        if (_IsRunningOnDeviceWithSdk())
        {
            // Convert.ToInt32 rounds to the nearest integer rather than truncating. A price of 6.0
            // gives 600 as the first amount and 60 as the second, and a float product such as
            // 28.999998 still becomes 29. The callback URL appends a fixed script path to
            // PayCheckBaseUrl.
            LJSDK.Instance.pay(System.Convert.ToInt32(price*100), "元宝", System.Convert.ToInt32(price*10), orderNumber,
                Singleton<InitializationSystem>.Instance().PayCheckBaseUrl+"/pay_check_LJ.php");
        }
    }

    public override void SdkSetFloatingIconVisibility(bool visible)
    {
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasPlayerCenter()
    {
        return false;
    }

    public override void SdkPlayerCenter()
    {
        if (!IsSdkLogined)
            return;
        InSdkView = true;
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasForum()
    {
        return false;
    }

    public override void SdkShowForum()
    {
        InSdkView = true;
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasExtendedFunction1()
    {
        return false;
    }

    public override void SdkDoExtendedFunction1()
    {
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasExtendedFunction2()
    {
        return false;
    }

    public override void SdkDoExtendedFunction2()
    {
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasExtendedFunction3()
    {
        return false;
    }

    public override void SdkDoExtendedFunction3()
    {
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasExtendedFunction4()
    {
        return false;
    }

    public override void SdkDoExtendedFunction4()
    {
        if (_IsRunningOnDeviceWithSdk())
        {
        }
    }

    public override bool SdkHasLogout()
    {
        return true;
    }

    public override void SdkLogout()
    {
        Debug.Log("Is here ::: SdkLogout");
        if (!IsSdkLogined)
            return;
        if (_IsRunningOnDeviceWithSdk())
        {
            LJSDK.Instance.Logout("logout");
        }
    }

    public override bool SdkHasExit()
    {
        return true;
    }

    public override void SdkExit()
    {
        Debug.Log("Is here ::: SdkExit");
        // Unlike logout, exit is not gated on login state.
        if (_IsRunningOnDeviceWithSdk())
        {
            LJSDK.Instance.exit();
        }
    }

	public override void OnGameEntered(string playerId, string playerName, int playerLevel, bool isNewPlayer)
	{
        if (!IsSdkLogined)
            return;
        if (_IsRunningOnDeviceWithSdk())
        {
	        int serverId = Singleton<NetworkSystem>.Instance().SelectedServerId;
			Debug.Log("Is here ::: Set Extra Data");
			// The same player data is sent under three event names on every game entry, with a
			// fixed server name, two fixed numbers and a fixed guild text.
			LJSDK.Instance.setExtData("enterServer", playerId, playerName, playerLevel, serverId, "龙门镖局1区", 0, 1, "无帮派");
			LJSDK.Instance.setExtData("createRole", playerId, playerName, playerLevel, serverId, "龙门镖局1区", 0, 1, "无帮派");
			LJSDK.Instance.setExtData("levelUp", playerId, playerName, playerLevel, serverId, "龙门镖局1区", 0, 1, "无帮派");
        }
	}
	
	public override void OnResumeGame()
	{
		// This clears the flag set by login, ordering, player center and forum, so only the first
		// resume after an SDK view takes this branch.
		if (InSdkView)
		{
			InSdkView = false;
		}
		else
		{
		}
	}
	
}
