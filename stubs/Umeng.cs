// Stands in for the Umeng analytics SDK (Umeng.Analytics, Umeng.GA), written from the game's callers:
// a plain stand-in that prints each event and call as "[umeng] ...".
using UnityEngine;

namespace Umeng
{
    public class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Print("start " + appKey + " " + channelId);
        }

        /// <summary>
        /// Events only go to the Unity log here, while the Umeng SDK reports them to its analytics
        /// service.
        /// </summary>
        public static void Event(string eventId) { Print("event " + eventId); }

        public static void onResume(string appKey, string channelId) { Print("resume"); }

        public static void onPause() { Print("pause"); }

        public static void onKillProcess() { Print("kill process"); }

        internal static void Print(string text) { Debug.Log("[umeng] " + text); }
    }

    public class GA
    {
        public enum PaySource { 支付宝, 联通 }

        public enum BonusSource { Source9 }

        public static void ProfileSignIn(string userId) { Analytics.Print("sign in " + userId); }

        public static void SetUserLevel(int level) { Analytics.Print("user level " + level); }

        public static void Buy(string item, int amount, double price) { Analytics.Print("buy " + item + " x" + amount + " for " + price); }

        public static void Use(string item, int amount, double price) { Analytics.Print("use " + item + " x" + amount + " for " + price); }

        public static void Pay(double cash, PaySource source, string item, int amount, double price)
        {
            Analytics.Print("pay " + cash + " by " + source + " for " + item + " x" + amount + " (" + price + ")");
        }

        public static void Bonus(int coin, BonusSource source) { Analytics.Print("bonus " + coin + " from " + source); }
    }
}
