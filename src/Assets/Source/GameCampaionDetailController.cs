/*
 * Shows a campaign page in an embedded web view below the top bar, taking the URL and name from
 * the start intent. The web view sits in a static field so the static share helpers can resize it.
 * beginShareSet leaves room at the bottom for the share panel, and endShareReset restores the
 * top-only margin. Start must run before either helper is called.
 */
using UnityEngine;
using System.Collections;

public class GameCampaionDetailController : BaseLevelBehaviour {

    public string campaionUrl;

    public string campaionName;

    public GUIText status;
    public GameObject TopBar;
    /// <summary>
    /// The top margin is this fraction of screen height; on a 1136-pixel-high screen, 0.08098592 ×
    /// 1136 ≈ 92 pixels.
    /// </summary>
    public const float ratioBarToScreen = 0.08098592f;

    /// <summary>
    /// The bottom margin while sharing, as a fraction of screen height; on 1136 pixels this is
    /// about 316.
    /// </summary>
    public const float ratioShareToScreen = 0.27845f;

    public static WebViewObject webViewObject = null;
    public static bool shareFromActivity = false;

    void GetParams()
    {
        // Without an intent, both fields keep their inspector values.
        if (mStartIntent != null)
        {
            campaionUrl = (string)mStartIntent.GetParams("htmlUrl");
            campaionName = (string)mStartIntent.GetParams("name");
        }
    }

    void Start()
    {
        base.Start();
        GetParams();

        var rectTransform = (RectTransform)TopBar.transform;

        webViewObject = gameObject.AddComponent<WebViewObject>();
        // Messages that come back from the page are only logged.
        webViewObject.Init(msg => {
            Debug.Log(string.Format("CallFromJS[{0}]", msg));
        });
        webViewObject.SetMargins(0, (int)((ratioBarToScreen * Screen.height)), 0, 0);
        webViewObject.SetVisibility(true);
        webViewObject.LoadURL(campaionUrl);

        // On page load this defines window.Unity.call, which passes a message by briefly adding an
        // iframe whose src uses the unity: scheme.
        webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
                                 "	window.Unity = {" +
                                 "		call:function(msg) {" +
                                 "			var iframe = document.createElement('IFRAME');" +
                                 "			iframe.setAttribute('src', 'unity:' + msg);" +
                                 "			document.documentElement.appendChild(iframe);" +
                                 "			iframe.parentNode.removeChild(iframe);" +
                                 "			iframe = null;" +
                                 "		}" +
                                 "	}}, false);");

        // Also on load, this script adds a page-wide click handler that sends 'clicked' through
        // Unity.call. It depends on the earlier load listener having defined that helper first.
        webViewObject.EvaluateJS("window.addEventListener('load', function() {" +
                                 "	window.addEventListener('click', function() {" +
                                 "		Unity.call('clicked');" +
                                 "	}, false);" +
                                
                                 "}, false);");
    }

    public static void endShareReset(){
        webViewObject.SetMargins(0, (int)((ratioBarToScreen * Screen.height)), 0, 0);
    }

    public static void beginShareSet(){
        webViewObject.SetMargins(0, (int)((ratioBarToScreen * Screen.height)), 0, (int)(ratioShareToScreen * Screen.height));
    }

    public void onShareBtnClicked(){
        AudioClickSound();
        AudioShowDialog ();
		// The static flag records that a share began from this page.
		shareFromActivity = true;
		StartCoroutine(ServiceProvider.EmptyShortConnection (PublicDataType.emptyDealFunc));

        string content = @"我在么么答2参与了“" + campaionName + "”活动，你也来玩吧！http://play.example";

        ShareDialog.show(gameObject, content, this);

        // The share margins are applied 0.7 s later through waitForSecond, not at the moment the
        // dialog opens.
        StartCoroutine (waitForSecond (0.7f));

    }
    public IEnumerator waitForSecond(float time){

        yield return new WaitForSeconds(time);
        beginShareSet();
    }

    public void onBackBtnClicked(){
        Finish();
    }

}
