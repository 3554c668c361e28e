// Stand-in for the Android device: the game's activity (channel SDK) and Utils class answer calls, one frame later, through NativeOsCallbackObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        public static string User = Environment.GetEnvironmentVariable("DEVICE_USER") ?? "player1";
        public static bool Paid;
        public static string OpenDialog { get; private set; }
        public static IDictionary<int, string> Notifications { get; } = new SortedDictionary<int, string>();

        // 1 OK, 0 Cancel.
        public static void PressDialogButton(int button)
        {
            if (OpenDialog == null)
                return;
            Debug.Log("[device] dialog button " + button + ": " + OpenDialog);
            OpenDialog = null;
            _Answer("OnAlertDialogReturned", button.ToString());
        }

        public static void Reset()
        {
            OpenDialog = null;
            Notifications.Clear();
            Paid = false;
        }

        internal static object Call(string className, string method, object[] args)
        {
            string obj = className.Substring(className.LastIndexOf('.') + 1);
            Debug.Log("[device] " + obj + "." + method + "(" + string.Join(", ", args) + ")");
            switch (obj + "." + method)
            {
                case "currentActivity.Login":
                    var info = new Dictionary<string, string>
                    {
                        ["username"] = User,
                        ["uid"] = User,
                        ["channelid"] = "100",
                        ["productcode"] = "lme",
                        ["token"] = Guid.NewGuid().ToString("N"),
                        ["channeluid"] = User,
                        ["customparams"] = (string)args[0],
                        ["channellabel"] = "lj",
                    };
                    _Answer("onLoginSuccess", JsonSerializer.Serialize(info));
                    break;
                case "currentActivity.Logout":
                    _Answer("onLogout", (string)args[0]);
                    break;
                case "currentActivity.pay":
                    _Answer(Paid ? "onPaySuccess" : "onPayFail", (string)args[3]);
                    break;
                case "currentActivity.charge":
                    _Answer(Paid ? "onChargeSuccess" : "onChargeFail", (string)args[3]);
                    break;
                case "currentActivity.exit":
                    _Answer("onNo3rdExiterProvide", string.Empty);
                    break;
                case "currentActivity.getChannelLabel":
                case "currentActivity.getMainifestMetaData":
                    return string.Empty;
                case "Utils.ShowAlertDialogOk":
                case "Utils.ShowAlertDialogOkCancel":
                    OpenDialog = args[0] + " | " + args[1] + " | " + string.Join(" ", args.Skip(2).Select(b => "[" + b + "]"));
                    Debug.Log("[device] dialog: " + OpenDialog);
                    break;
                case "Utils.startImmediatePushMSG":
                    Notifications[(int)args[3]] = args[0] + ": " + args[1] + " (" + args[2] + ")";
                    _PrintNotifications();
                    break;
                case "Utils.startRegularPushMSG":
                    Notifications[(int)args[6]] = string.Format("{0}: {1} ({2}) at {3:00}:{4:00} every {5}", args[0], args[1], args[2], args[3], args[4], args[5]);
                    _PrintNotifications();
                    break;
                case "Utils.cancelPushMSG":
                    Notifications.Remove((int)args[0]);
                    _PrintNotifications();
                    break;
            }
            return null;
        }

        static void _Answer(string method, string text)
        {
            EngineHost.NextFrame(() => GameObject.Find("NativeOsCallbackObject").SendMessage(method, text));
        }

        static void _PrintNotifications()
        {
            Debug.Log("[device] notifications: " + string.Join("; ", Notifications.Select(n => n.Key + "=" + n.Value)));
        }
    }
}
