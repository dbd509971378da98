/*
 * Caches the current Android activity from UnityPlayer. It uses the activity to post C# code to
 * the Android UI thread through Activity.runOnUiThread, or to call an activity method by name.
 */
using UnityEngine;

namespace com.fentevan
{
    public class ProxyUtils
    {
        public static AndroidJavaObject mActvityClassObject;

        static ProxyUtils()
        {
            AndroidJavaClass UnityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // Read once in the static constructor, so the first use of this class must happen on
            // Android with an activity present.
            mActvityClassObject = UnityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        public delegate void Runnable();

        public static void runOnMainThread(Runnable runnable)
        {
            RunOnUiThread(delegate {
                runnable();
            });
        }

        public static void runOnBackground(string methodName, object[] args)
        {
            // Calls the named Java method on the activity directly with the given arguments, on
            // the calling thread; no thread switch happens here.
            mActvityClassObject.Call(methodName, args);
        }

        private delegate void Action();

        private static void RunOnUiThread(Action action)
        {
            mActvityClassObject.Call("runOnUiThread", new AndroidJavaRunnable(action));
        }
    }
}
