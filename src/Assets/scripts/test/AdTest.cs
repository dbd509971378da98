/*
 * Test component whose buttons drive the Admob singleton: add a banner, toggle its visibility, and
 * request and show an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using com.fentevan;

public class AdTest : MonoBehaviour {
	private Admob mAdmob;
	bool isShow;

	// Use this for initialization
	void Start () {
		isShow=true;
		mAdmob=Admob.GetInstance();
	}
	
	public void ShowBanner(){
		mAdmob.AddBannerAd();
	}

	public void show(){
		// isShow starts true, so the first press passes false, the second true, and so on.
		isShow = !isShow;
		mAdmob.ShowBannerAd(isShow);
	}

	public void RequestAndShowInstl(){
		mAdmob.RequestAndShowInstal();
	}
	
}
