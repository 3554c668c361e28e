/*
 * Forwards calls from C# to a Java utility class through AndroidJavaObject. The calls show alert
 * dialogs with one or two buttons and schedule or cancel local push notifications. An alert's
 * callback is kept in one static field. It runs later, when the Java side reports the chosen
 * button through OnAlertDialogReturned, which NativeOsCallbacks relays.
 */
using System;
using UnityEngine;

public class NativeOs
{
    public delegate void ShowAlertDelegate(int result);
    /// <summary>
    /// Holds only the latest alert's callback, so opening a second alert before the first returns
    /// replaces it.
    /// </summary>
    private static ShowAlertDelegate _showAlertCallback = null;
    private const string IOS_NAME = "iOS";
    private const string ANDROID_NAME = "Android";
    private const string WP8_NAME = "WP8";
    private const string UTILS_JAVA_CLASS = "com.lorrerel.lme.Utils";

    public static string PLATFORM_NAME
    {
        // Returns the Android name whatever the platform.
        get { return ANDROID_NAME; }
    }

    public NativeOs()
    {
    }

    /// <summary>
    /// Creates a new Java object for every call and disposes it afterwards; apiName must name a
    /// method of that Java class, and args are passed in order.
    /// </summary>
    private static void _CallSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaObject obj = new AndroidJavaObject(UTILS_JAVA_CLASS))
        {
            obj.Call(apiName, args);
        }
    }

    public static void ShowAlertBoxOk(string title, string msg, string ok, ShowAlertDelegate callback)
    {
        _showAlertCallback = callback;
        _CallSdkApi("ShowAlertDialogOk", title, msg, ok);
    }

    public static void ShowAlertBoxOkCancel(string title, string msg, string ok, string cancel,
        ShowAlertDelegate callback)
    {
        _showAlertCallback = callback;
        _CallSdkApi("ShowAlertDialogOkCancel", title, msg, ok, cancel);
    }

    public static void OnAlertDialogReturned(int result)
    {
        _showAlertCallback(result);
    }

    #region 本地Push通知功能
    
    // 与java的方法定义顺序对应.
    public static void startImmediatePushMessage(string title, string content, string ticker, int notifyId)
    {
        _CallSdkApi("startImmediatePushMSG", title, content, ticker, notifyId);
    }

    public static void startRegularPushMessage(string title, string content, string ticker, int startHour, int startMinute, int cycleTime, int notifyId)
    {

		// Picks the bundle-id suffix sent to Java: one suffix when the trimmed id equals the fixed
		// dev id, the other otherwise.
		string bundleId = Singleton<ChannelSdkInterface>.Instance().BundleId.Trim().Equals("com.lorrerel.lme.dev") ? Singleton<ChannelSdkInterface>.Instance().BundleId.Trim() + ".RawSDK" : Singleton<ChannelSdkInterface>.Instance().BundleId.Trim() + ".TWSDK";
		_CallSdkApi("startRegularPushMSG", title, content, ticker, startHour, startMinute, cycleTime, notifyId,bundleId);
    }

    public static void cancelPushMessage(int notifyId)
    {
        // -1 means there is no notification to cancel, so nothing is sent to Java.
        if (notifyId == -1)
            return;
        _CallSdkApi("cancelPushMSG", notifyId);
    }

    #endregion
}
