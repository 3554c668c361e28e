/*
 * Receives string messages from the native SDK on this MonoBehaviour and turns them into game
 * state changes. Each SDK result arrives as JSON and is parsed by _ParseJsonData into a code, a
 * message and a data dictionary; the code then selects the action. 0 means success in every
 * handler, and login also treats 1 as the user leaving the login UI. Results are written into the
 * ChannelSdkInterface singleton, which other game code reads. Alert results are plain integer
 * strings passed straight to NativeOs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/*
 * NativeOs.cs和NativeOsCallbacks.cs涉及跨脚本的协议,需要具体情况具体分析
 * 此文件是sdk回调后反射的接口文件, 路径不可修改,类名不可修改,方法名不可修改
 */
public class NativeOsCallbacks : MonoBehaviour
{
    public void OnAlertDialogReturned(string msg)
    {
        // The message must be a decimal integer; its value becomes the argument of the stored
        // alert callback.
        NativeOs.OnAlertDialogReturned(int.Parse(msg));
    }

    public void OnSdkInitResult(string json)
    {
        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkInitResult: {0}", json));

        int code;
        string msg;
        Dictionary<string, object> data;
        _ParseJsonData(json, out code, out msg, out data);

        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkInitResult: code = {0}, msg = {1}", code, msg));

        // Only code 0 sets the initialised flag; any other code just logs and leaves the flag
        // unchanged.
        if (code == 0)
        {
            DebugEx.Log("Init SDK succeeded.");
            Singleton<ChannelSdkInterface>.Instance().IsSdkInited = true;
        }
        else
        {
            DebugEx.LogError("Init SDK failed!");
        }
    }

    public void OnSdkLoginResult(string json)
    {
        DebugEx.LogDebug("NativeOsCallbacks - OnSdkLoginResult");

        int code;
        string msg;
        Dictionary<string, object> data;
        _ParseJsonData(json, out code, out msg, out data);

        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkLoginResult: code = {0}, msg = {1}", code, msg));

        if (code == 0)
        {
            DebugEx.Log("SDK login succeeded.");
            // On success the data object carries uid, sid and ext; any value that is not a string
            // is stored as null.
            string uid = data["uid"] as string;
            string sid = data["sid"] as string;
            string ext = data["ext"] as string;
            Singleton<ChannelSdkInterface>.Instance().SdkUId = uid;
            Singleton<ChannelSdkInterface>.Instance().SdkSessionId = sid;
            Singleton<ChannelSdkInterface>.Instance().ExtendedData = ext;
            Singleton<ChannelSdkInterface>.Instance().IsSdkLogined = true;
            Singleton<ChannelSdkInterface>.Instance().SdkSetFloatingIconVisibility(true);
		} 
		else if(code == 1) 
		{
			DebugEx.Log("Exit SDK login UI, back to game UI.");
			// Code 1 means the login UI was closed, so login is retried through a coroutine
			// started on Game.Instance.
			Game.Instance.StartCoroutine (_ReLogin ());
        }
        else
        {
            DebugEx.LogError("SDK login failed!");
        }
    }
	
	private IEnumerator _ReLogin()
	{
        // Waits two seconds before opening the SDK login again.
        yield return new WaitForSeconds(2F);
		Singleton<ChannelSdkInterface>.Instance().SdkLogin();
	}

	public void OnSdkOrderResult(string json)
	{
        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkOrderResult: {0}", json));

        int code;
        string msg;
        Dictionary<string, object> data;
        _ParseJsonData(json, out code, out msg, out data);

        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkOrderResult: code = {0}, msg = {1}", code, msg));

        if (code == 0)
        {
            DebugEx.Log("SDK order succeeded.");
        }
        else
        {
            DebugEx.LogError("SDK order failed!");
        }
	}

	public void OnSdkLogout(string json)
	{
        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkLogout: {0}", json));

        int code;
        string msg;
        Dictionary<string, object> data;
        _ParseJsonData(json, out code, out msg, out data);

        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkLogout: code={0}, msg={1}", code, msg));

        if (code == 0)
        {
            DebugEx.Log("SDK logout succeded.");
            // Clears the stored session before restarting, so the restarted game sees no logged-in
            // user.
            Singleton<ChannelSdkInterface>.Instance().IsSdkLogined = false;
            Singleton<ChannelSdkInterface>.Instance().SdkUId = string.Empty;
            Singleton<ChannelSdkInterface>.Instance().SdkSessionId = string.Empty;
            Singleton<ChannelSdkInterface>.Instance().ExtendedData = string.Empty;
            Game.RestartGame();
        }
        else
        {
            DebugEx.LogError("SDK logout failed!");
        }
    }

    public void OnSdkExit(string json)
    {
        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkExit: {0}", json));

        int code;
        string msg;
        Dictionary<string, object> data;
        _ParseJsonData(json, out code, out msg, out data);

        DebugEx.LogDebug(string.Format("NativeOsCallbacks - OnSdkExit: code={0}, msg={1}", code, msg));

        if (code == 0)
        {
            // Only code 0 quits the application; other codes are ignored.
            Application.Quit();
        }
        else
        {
        }
    }

    /// <summary>
    /// Example: {"code":0,"data":{"msg":"ok"}} gives code 0, msg "ok" and data set to the inner
    /// dictionary. MiniJSON returns integers as long, hence the double cast. Without a data object,
    /// msg is empty and data is null.
    /// </summary>
    private void _ParseJsonData(string json, out int code, out string msg, out Dictionary<string, object> data)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(json) as Dictionary<string, object>;
        code = (int)(long)jsonData["code"];
        object dataValue;
        jsonData.TryGetValue("data", out dataValue);
        data = dataValue as Dictionary<string, object>;
        msg = data != null ? data["msg"] as string : string.Empty;
    }
}
