// Stands in for the Android device and the game's Java side (com.unity3d.player.UnityPlayer's activity,
// com.fentevan.memeda2.*), reached through Unity's AndroidJavaClass/AndroidJavaObject/AndroidJavaProxy.
// The network is up, toasts are printed, the address book holds two contacts, a photo pick answers with
// a blank picture, sign-in answers an authorised test user, sharing succeeds, and billing answers unpaid:
// only a test's own PayPendingOrder pays. The push service delivers the challenge pushes that the server
// stand-in holds for the registered alias.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        public const string TestUid = "20160001";
        public const string TestToken = "memeda-test-token";
        public const string VersionName = "2.0.0";

        public static bool NetworkAvailable = true;

        // the address book that unityGetContacts answers, as the JSON text the game parses
        public const string Contacts = "[{\"name\":\"张三\",\"phone\":\"13800000001\"},{\"name\":\"李四\",\"phone\":\"13800000002\"}]";

        // the texts shown in toasts
        public static readonly List<string> Toasts = new List<string>();

        // every method the scripts called on the Java side, as "name(arg, ...)"
        public static readonly List<string> Calls = new List<string>();

        // the payInfo of the order billing was asked for, until it is paid
        public static string PendingOrder { get; private set; }

        static string[] order;
        static int photos;

        // the push service: the alias the game registered, the object and method its challenge pushes are sent to
        static string alias, challengeObject, challengeMethod;
        static float nextAsk;

        internal static void Reset()
        {
            NetworkAvailable = true;
            Toasts.Clear(); Calls.Clear();
            order = null; PendingOrder = null;
            alias = challengeObject = challengeMethod = null;
            nextAsk = 0;
        }

        // the push service's stand-in: the params of the pushes that the server stand-in (at MEMEDA_API_HOST) holds for
        // the alias and did not give before
        static string[] ReceivePushes()
        {
            string host = Environment.GetEnvironmentVariable("MEMEDA_API_HOST");
            if (alias == null || host == null) return new string[0];
            try
            {
                using (WebClient web = new WebClient { Encoding = Encoding.UTF8 })
                    return web.DownloadString(host + "push/receive?alias=" + alias).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (WebException) { return new string[0]; }
        }

        // while a challenge callback is registered: every 3 s of game time, each new push's params to it, as UnitySendMessage does
        static void DeliverPushes()
        {
            if (challengeObject == null) return;
            if (Time.time >= nextAsk)
            {
                nextAsk = Time.time + 3;
                foreach (string push in ReceivePushes()) SendMessageLater(challengeObject, challengeMethod, push);
            }
            Engine.Queue(DeliverPushes);
        }

        // the payment succeeds: the shop hears of it through the callback it named, at the next frame
        public static bool PayPendingOrder()
        {
            if (order == null) return false;
            string[] o = order;
            order = null; PendingOrder = null;
            SendMessageLater(o[2], o[3], "success");
            return true;
        }

        // UnityPlayer.UnitySendMessage: the game object is found by name when the message arrives
        static void SendMessageLater(string objectName, string method, string value)
        {
            Engine.Queue(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(method, value);
                else Debug.LogError("UnitySendMessage: no game object " + objectName);
            });
        }

        internal static object Answer(string className, string method, object[] args)
        {
            string call = method + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a))) + ")";
            Calls.Add(call);
            if (method != "runOnUiThread") Debug.Log("[Device] " + className + "." + call);
            switch (method)
            {
                case "runOnUiThread": Engine.Guard(new Action((AndroidJavaRunnable)args[0])); return null;
                case "unityToast":
                    Toasts.Add((string)args[0]);
                    Console.WriteLine("[Toast] " + args[0]);
                    return null;
                case "isNetworkAvailable": return NetworkAvailable;
                case "getProvidersName": return 2;   // China Unicom
                case "getVersionName": return VersionName;
                case "unityGetModel": return "MEMEDA-TEST";
                case "unityGetImei": return "860000000000001";
                case "unityGetAndroidId": return "a1b2c3d4e5f60001";
                case "unityGetSerialNumber": return "MEMEDA0001";
                case "unityAddAlias": alias = (string)args[0]; return null;
                case "unityStopUmengPush": alias = null; return null;
                case "unityRegisterChallengeCallback":
                    if (challengeObject == null) Engine.Queue(DeliverPushes);
                    challengeObject = (string)args[0];
                    challengeMethod = (string)args[1];
                    return null;
                case "unityGetChallengeInfo":
                    string[] pushes = ReceivePushes();
                    return pushes.Length > 0 ? pushes[pushes.Length - 1] : "";
                case "getFromId": return "1000000";
                case "unityGetContacts": return Contacts;
                case "unityLoadPhoto":
                case "unityTakePhoto":
                    string file = "photo" + (++photos) + ".png";
                    File.WriteAllBytes(Path.Combine(Application.persistentDataPath, file), Texture2D.BlankPng(160, 160));
                    SendMessageLater((string)args[0], (string)args[1], file);
                    return null;
                case "unityCheckUpdate": SendMessageLater((string)args[0], (string)args[1], VersionName); return null;
                case "requestOrderInfo":
                    order = Array.ConvertAll(args, a => (string)a);
                    PendingOrder = order[1];
                    return null;
                case "authorize":
                    ((AndroidJavaProxy)args[1]).Invoke("onAuth", new object[] { args[0], SuccessState(), TestUid, TestToken });
                    return null;
                case "share":
                    Match m = Regex.Match((string)args[0], "\"platform\"\\s*:\\s*(\\d+)");
                    ((AndroidJavaProxy)args[1]).Invoke("onShare", new object[] { m.Success ? int.Parse(m.Groups[1].Value) : 0, SuccessState(), "" });
                    return null;
            }
            return null;
        }

        // the Java side's success code, as the game's own com.fentevan.FentevanState declares it
        static int SuccessState()
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType("com.fentevan.FentevanState");
                if (t == null) continue;
                foreach (string n in new[] { "SUCCESS", "SUCCEED" })
                    if (Enum.IsDefined(t, n)) return Convert.ToInt32(Enum.Parse(t, n));
            }
            return 1;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) { AndroidDevice.Answer(className, methodName, args); }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(AndroidDevice.Answer(className, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args) { AndroidDevice.Answer(className, methodName, args); }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Convert<ReturnType>(AndroidDevice.Answer(className, methodName, args));
        }

        // UnityPlayer.currentActivity is the only static field the scripts read
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject(fieldName == "currentActivity" ? "android.app.Activity" : fieldName);
        }

        static T Convert<T>(object value)
        {
            return value is T ? (T)value : default(T);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = new AndroidJavaClass(javaInterface); }

        // the Java side calls the listener's method of that name
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Engine.Guard(() => m.Invoke(this, args));
            return null;
        }
    }

    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
