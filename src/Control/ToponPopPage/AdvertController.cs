using UnityEngine;

/// <summary>
/// Thin wrapper over the Admob singleton. Listeners are given a GameObject name and a method name
/// to call back.
/// </summary>
public class AdvertController : MonoBehaviour {

    //广告
    private Admob AdView;

    void Awake() {
        AdView = Admob.GetInstance();
    }//end void

    void Start() {
    }

    void Update() {
    }

    // 广告接口

    public void ShowBanner() {
        AdView.AddBannerAd();
    }

    public void HideBanner() {
        AdView.ShowBannerAd(false);
    }

    public void SetBannerListener(string gameObjectName, string callbackName) {
        AdView.RegisterBannerStateListner(gameObjectName, callbackName);
    }//end void

    public void ShowInstl() {
        AdView.RequestAndShowInstal();
    }

    public void HideInstl() {
        AdView.InstlDismiss();
    }

    public void SetInstlListener(string gameObjectName, string callbackName) {
        AdView.RegisterInstlStateListener(gameObjectName,callbackName);
    }//end void
}//end public class
