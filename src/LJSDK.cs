/*
 * Wraps an Android SDK reached through Unity's current activity. Outgoing calls each fetch
 * UnityPlayer.currentActivity and invoke a Java method by name. Private handlers take string
 * messages, often JSON, and update state. The static isLogin flag, set by onLoginSuccess and
 * cleared by onLogout, gates charge, pay and Logout, which otherwise only show a toast. Login
 * results are copied into the ChannelSdkInterface singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class LJSDK : MonoBehaviour
{
    static bool isExit = false;
    static bool isLogin = false;
    private static LJSDK _instance;
    public static LJSDK Instance
    {
        get
        {
            // Created lazily on first access. Login state is static, so it is shared no matter
            // which instance handles a callback.
            if (_instance == null)
            {
                _instance = new LJSDK();
            }
            return _instance;
        }
    }
    public void Login(string customparams)
    {
        // The using blocks dispose the JNI references to the class and activity once the call
        // returns.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("Login", customparams);
            }
        }
    }

    private void charge(string itemName, int unitPrice, int defaultCount, string callBackInfo, string callBackUrl)
    {
        // Without a prior login callback, no Java call is made and the user only sees a toast.
        if (isLogin)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("charge", itemName, unitPrice, defaultCount, callBackInfo, callBackUrl);
                }
            }
        }
        else
        {
            showAndroidToast("please login first");
        }
    }

    public void pay(int total, string unitName, int count, string callbackInfo, string callbackUrl)
    {
        if (isLogin)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("pay", total, unitName, count, callbackInfo, callbackUrl);
                }
            }
        }
        else
        {
            showAndroidToast("please login first");
        }
    }

    public void Logout(string customparams)
    {
        if (isLogin)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    jo.Call("Logout", customparams);
                }
            }
        }
        else
        {
            showAndroidToast("please login first");
        }
    }

    /// <summary>
    /// Forwards all nine values to the activity's setExtData in the same order, without needing
    /// login.
    /// </summary>
    public void setExtData(string id, string roleId, string roleName, int roleLevel, int zoneId, string zoneName, int balance, int vip, string partyName)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("setExtData", id, roleId, roleName, roleLevel, zoneId, zoneName, balance, vip, partyName);
            }
        }
    }

    //login msg callback
    private void onLoginSuccess(string msg)
    {
        Debug.Log("onLoginSuccess");
        // The flag is set before the message is parsed, so later calls are unlocked first.
        isLogin = true;
        // Expects a JSON object with string fields username, uid, channelid, productcode, token,
        // channeluid, customparams and channellabel.
        JsonData loginInfo = JsonMapper.ToObject(msg);
        string username = (string)loginInfo["username"];
        string uid = (string)loginInfo["uid"];
        string channelid = (string)loginInfo["channelid"];
        string productcode = (string)loginInfo["productcode"];
        string token = (string)loginInfo["token"];
        string channeluid = (string)loginInfo["channeluid"];
        string customparams = (string)loginInfo["customparams"];
        string channellabel = (string)loginInfo["channellabel"];
        Debug.Log(" username:" + username + " uid:" + uid + " channelid:" + channelid + " productcode:" + productcode + " channeluid:" + channeluid + " customparams:" + customparams + " channellabel:" + channellabel);
        Debug.Log("SDK login succeeded.");

        // The uid and token become the session identity. Username, channel and product codes are
        // packed into a JSON object stored as ExtendedData.
        Singleton<ChannelSdkInterface>.Instance().SdkUId = uid;
        Singleton<ChannelSdkInterface>.Instance().SdkSessionId = token;
        Dictionary<string, object> UExtendInfo = new Dictionary<string, object>();
        UExtendInfo["user_name"]=username;
        UExtendInfo["channel_code"]=channelid;
        UExtendInfo["channel_label"]=channellabel;
        UExtendInfo["product_code"]=productcode;
        string loginTrackInfo = MiniJSON.Json.Serialize(UExtendInfo);

        Singleton<ChannelSdkInterface>.Instance().ExtendedData = loginTrackInfo;

        Singleton<ChannelSdkInterface>.Instance().IsSdkLogined = true;
    }

    private void onLoginFailed(string msg)
    {
        Debug.Log("onLoginFailed" + msg);
        JsonData loginInfo = JsonMapper.ToObject(msg);
        string failtips = (string)loginInfo["failtips"];
        string customparams = (string)loginInfo["customparams"];
        Debug.Log(msg + " failtips:" + failtips + " customparmas:" + customparams);
    }

    private void onLogout(string msg)
    {
        Debug.Log("onLogout" + msg);
        isLogin = false;
        Debug.Log("SDK logout succeeded.");

        // Clears every login field filled in by onLoginSuccess before the game restarts.
        Singleton<ChannelSdkInterface>.Instance().SdkUId = string.Empty;
        Singleton<ChannelSdkInterface>.Instance().SdkSessionId = string.Empty;
        Singleton<ChannelSdkInterface>.Instance().ExtendedData = string.Empty;

        Singleton<ChannelSdkInterface>.Instance().IsSdkLogined = false;

        Game.RestartGame();
    }

    private void onChargeSuccess(string msg)
    {
        Debug.Log("onChargeSuccess=" + msg);
    }

    private void onChargeFail(string msg)
    {
        Debug.Log("onChargeFail=" + msg);
    }

    private void onPaySuccess(string msg)
    {
        Debug.Log("onPaySuccess=" + msg);
    }

    private void onPayFail(string msg)
    {
        Debug.Log("onPayFail=" + msg);
    }

    private void afterSuccess(string msg)
    {
        Debug.Log("afterSuccess=" + msg);
        // Sends the same fixed role values three times, once for each of the event types
        // enterServer, createRole and levelUp.
        Instance.setExtData("enterServer", "13524696", "fangmu", 24, 1, "mutu1qu", 88, 2, "wujintianya");
        Instance.setExtData("createRole", "13524696", "fangmu", 24, 1, "mutu1qu", 88, 2, "wujintianya");
        Instance.setExtData("levelUp", "13524696", "fangmu", 24, 1, "mutu1qu", 88, 2, "wujintianya");
    }

    private void afterFailed(string msg)
    {
        Debug.Log("afterFailed=" + msg);
    }

    public string getChannelLabel()
    {
        string channelLabel = string.Empty;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                channelLabel = jo.Call<string>("getChannelLabel");//调用Activity(Java)中的方法  
            }
        }
        // Stays empty only if the Java call returns an empty string.
        return channelLabel;

    }

    public void exit()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("exit");
            }
        }
    }

    public void releaseResource()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("releaseResource");
            }
        }
    }

    public void showAndroidToast(string info)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("showToast", info);
            }
        }
    }

    public string getManifestData(string name)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Looks up a manifest meta-data value by key and also prints the pair to the log.
                string value = jo.Call<string>("getMainifestMetaData", name);
                print("The key is:" + name + " The value is:" + value);
                return value;
            }
        }
    }

    //exit SDK msg callback
    private void onNo3rdExiterProvide(string msg)
    {
        Debug.Log("onExitListeningProvid" + msg);
            // Handles the case where there is no third-party exit dialog: the game's own quit
            // request runs, then SDK resources are released.
            Game.Instance.RequestQuitGame();
        Instance.releaseResource();
    }

    private void onExit(string msg)
    {
        Debug.Log("onExitListeningExit" + msg);
        // Releases SDK resources before Application.Quit so the Java side is cleaned up while the
        // app is still running.
        Instance.releaseResource();
        Application.Quit();
    }
}
