// Stands in for the AdView ad SDK (Admob, IAdViewEventHandler), written from the game's callers
// (AdvertController, AdTest, com.fentevan.AdvertManager, StartSceneController): it records whether the banner
// and the interstitial are shown and reports each show and hide, at the next frame, to the registered object and
// method as the listeners read it. Banner: "0" shown, "2" hidden by the game ("1", closed by the player, never
// happens here); interstitial: "8" shown, "5" dismissed (the game's AdViewEventType).
using UnityEngine;

public interface IAdViewEventHandler
{
    void adViewDidGotNotifyEvent(string str);
    void adsViewInstlDidGotNotifyEvent(string str);
    void adViewSpreadScreenDidGotNotifyEvent(string str);
}

public class Admob
{
    public static string APP_ID = "ADVIEW_APP_ID";

    static Admob instance;

    public bool BannerShown { get; private set; }
    public bool InstlShown { get; private set; }

    string bannerObject, bannerMethod, instlObject, instlMethod;

    public static Admob GetInstance()
    {
        if (instance == null) instance = new Admob();
        return instance;
    }

    public void AddBannerAd() { ShowBannerAd(true); }

    public void ShowBannerAd(bool show)
    {
        BannerShown = show;
        Report("banner " + (show ? "shown" : "hidden"), bannerObject, bannerMethod, show ? "0" : "2");
    }

    public void RegisterBannerStateListner(string gameObjectName, string method)
    {
        bannerObject = gameObjectName;
        bannerMethod = method;
    }

    public void RequestAndShowInstal()
    {
        InstlShown = true;
        Report("interstitial shown", instlObject, instlMethod, "8");
    }

    public void InstlDismiss()
    {
        InstlShown = false;
        Report("interstitial dismissed", instlObject, instlMethod, "5");
    }

    public void RegisterInstlStateListener(string gameObjectName, string method)
    {
        instlObject = gameObjectName;
        instlMethod = method;
    }

    // the SDK's message to the listener, by object name, when it arrives; an object gone by then hears nothing
    static void Report(string what, string objectName, string method, string state)
    {
        Debug.Log("[Admob] " + what);
        if (objectName == null) return;
        Engine.Queue(() =>
        {
            GameObject go = GameObject.Find(objectName);
            if (go != null) go.SendMessage(method, state);
        });
    }
}
