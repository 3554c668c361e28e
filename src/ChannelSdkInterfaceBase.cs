/*
 * Provides the default channel SDK bridge that game code calls for init, login, purchases, forums,
 * logout and exit. Each call is forwarded by name to a Java method on the current Android
 * activity. The channel id, URL and bundle id come from ChannelInfo when the singleton is built.
 * Every native call is gated by _IsRunningOnDeviceWithSdk, so in the editor or on a development
 * channel the void methods do nothing and the Has queries return false. Subclasses can override
 * any virtual method, and InSdkView links the view-opening methods to OnResumeGame.
 */
using UnityEngine;

public class ChannelSdkInterfaceBase<T> : Singleton<T> where T : class, new()
{
	#region Field
	/// <summary>
	/// Set by the methods that open an SDK screen, even when the native call is skipped;
	/// OnResumeGame clears it and skips forwarding that one resume.
	/// </summary>
	public bool   InSdkView;
	/// <summary>
	/// Channel ids at or above this value count as real SDK channels; lower ids are treated as
	/// development builds.
	/// </summary>
	int _DEV_CHANNEL_ID_MAX = 100;
	#endregion

	#region Constructor
	public ChannelSdkInterfaceBase()
	{
		var channelInfo = new ChannelInfo();
		this.ChannelId = channelInfo.ChannelId;
		this.EntranceBaseUrl = channelInfo.EntranceBaseUrl;
		this.BundleId = channelInfo.BundleId;
	}
	#endregion

	#region Property
	public int ChannelId { get; protected set; }
	public string EntranceBaseUrl { get; protected set; }
	public string BundleId { get; protected set; }
	public string SdkUId { get; set; }
	public string SdkSessionId { get; set; }
	public string ExtendedData { get; set; }
	/// <summary>
	/// Nothing in this class sets IsSdkInited or IsSdkLogined. They are only read here, to guard
	/// against repeated init or login and to block calls that need a logged-in user.
	/// </summary>
	public bool IsSdkInited { get; set; }
	public bool IsSdkLogined { get; set; }
	#endregion

	#region Interface
	public virtual void Start()
	{
	}
	public virtual void SdkInit()
	{
		if (this.IsSdkInited)
			return;

		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkInit");
		}
	}

    public virtual bool SdkRequestInternalUpgrade()
    {
		bool ret = false;

        if (this._IsRunningOnDeviceWithSdk())
        {
            ret = this._CallSdkApiReturnBool("SdkRequestInternalUpgrade");
        }

		return ret;
	}
	public virtual void SdkLogin()
	{
		if (this.IsSdkLogined)
			return;
        this.InSdkView = true;

		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkLogin");
		}
	}

	public virtual void SdkOrderGoods(string orderNumber, string goodsId,
		int goodsIndex, string goodsName, float price, string playerId)
	{
		// Ordering is refused silently before login, so no order reaches the SDK and InSdkView
		// stays unchanged.
		if (!this.IsSdkLogined)
			return;
        this.InSdkView = true;
        
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkOrderGoods",
				orderNumber, goodsId, goodsIndex, goodsName, price, playerId);
		}
	}

	public virtual void SdkSetFloatingIconVisibility(bool visible)
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkSetFloatingIconVisibility", visible);
		}
	}

	public virtual bool SdkHasPlayerCenter()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasPlayerCenter");
		}

		return ret;
	}

	public virtual void SdkPlayerCenter()
	{
		if (!this.IsSdkLogined)
			return;
        this.InSdkView = true;
        
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkPlayerCenter");
		}
	}

	public virtual bool SdkHasForum()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasForum");
		}

		return ret;
	}

	public virtual void SdkShowForum()
	{
        this.InSdkView = true;

		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkShowForum");
		}
	}

	public virtual bool SdkHasExtendedFunction1()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasExtendedFunction1");
		}

		return ret;
	}

	public virtual void SdkDoExtendedFunction1()
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkDoExtendedFunction1");
		}
	}

	public virtual bool SdkHasExtendedFunction2()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasExtendedFunction2");
		}

		return ret;
	}

	public virtual void SdkDoExtendedFunction2()
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkDoExtendedFunction2");
		}
	}

	public virtual bool SdkHasExtendedFunction3()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasExtendedFunction3");
		}

		return ret;
	}

	public virtual void SdkDoExtendedFunction3()
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkDoExtendedFunction3");
		}
	}

	public virtual bool SdkHasExtendedFunction4()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasExtendedFunction4");
		}

		return ret;
	}

	public virtual void SdkDoExtendedFunction4()
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkDoExtendedFunction4");
		}
	}

	/// <summary>
	/// The base class has no extended function names and returns an empty string for any index.
	/// </summary>
	public virtual string SdkGetExtendedFunction(int i)
	{
		return string.Empty;
	}

	public virtual bool SdkHasLogout()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasLogout");
		}

		return ret;
	}

	public virtual void SdkLogout()
	{
		if (!this.IsSdkLogined)
			return;

		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkLogout");
		}
	}

	public virtual bool SdkHasExit()
	{
		bool ret = false;

		if (this._IsRunningOnDeviceWithSdk())
		{
			ret = this._CallSdkApiReturnBool("SdkHasExit");
		}

		return ret;
	}

	public virtual void SdkExit()
	{
		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkExit");
		}
	}

	public virtual void OnGameEntered(string playerId, string playerName,
		int playerLevel, bool isNewPlayer)
	{
		if (!this.IsSdkLogined)
			return;
        
		if (this._IsRunningOnDeviceWithSdk())
		{
			// The selected server id is read only on the native path and is sent first, ahead of
			// the player arguments.
			var selectedServerId = NetworkSystem.Instance().SelectedServerId;
			this._CallSdkApi("SdkOnGameEntered",
				selectedServerId, playerId, playerName, playerLevel, isNewPlayer);
		}
	}

	public virtual void OnResumeGame()
	{
        // A resume that follows an SDK screen is treated as the return from that screen, so only
        // later resumes reach SdkOnResumeGame.
        if (this.InSdkView)
        {
            this.InSdkView = false;
            return;
        }

		if (this._IsRunningOnDeviceWithSdk())
		{
			this._CallSdkApi("SdkOnResumeGame");
		}
	}
	#endregion

	#region Internal
	protected bool _IsRunningOnDeviceWithSdk()
	{
		// Reads the channel id from the ChannelSdkInterface singleton rather than from this
		// instance. For example, a channel id of 7 gives false on every platform, while 120 gives
		// true only outside the editor.
		return (ChannelSdkInterface.Instance().ChannelId >= this._DEV_CHANNEL_ID_MAX && !Application.isEditor);
	}

	protected void _CallSdkApi(string apiName, params object[] args)
	{
		// Logs, then invokes the Java method named apiName on the activity with args in order; the
		// activity wrapper is disposed after the call.
		DebugEx.LogDebug("Calling Android method: " + apiName);
		using (var jo = _GetCurrentAndroidJavaObject())
			jo.Call(apiName, args);
	}

	protected bool _CallSdkApiReturnBool(string apiName, params object[] args)
	{
		DebugEx.LogDebug("Calling Android method: " + apiName);
		using (var jo = _GetCurrentAndroidJavaObject())
			return jo.Call<bool>(apiName, args);
	}

	protected int _CallSdkApiReturnInt(string apiName, params object[] args)
	{
		DebugEx.LogDebug("Calling Android method: " + apiName);
		using (var jo = _GetCurrentAndroidJavaObject())
			return jo.Call<int>(apiName, args);
	}

	protected string _CallSdkApiReturnString(string apiName, params object[] args)
	{
		DebugEx.LogDebug("Calling Android method: " + apiName);
		using (var jo = _GetCurrentAndroidJavaObject())
			return jo.Call<string>(apiName, args);
	}

	AndroidJavaObject _GetCurrentAndroidJavaObject()
	{
		// The UnityPlayer class wrapper is disposed on return, while the activity object it yields
		// is disposed by the caller's using block.
		using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			return jc.GetStatic<AndroidJavaObject>("currentActivity");
	}
	#endregion
}
