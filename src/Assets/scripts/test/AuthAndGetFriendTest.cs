/*
 * Test page that draws three immediate-mode GUI buttons to exercise ShareSDK authorization,
 * user-info and credential requests for two platforms, logging each result. For a platform that is
 * already authorized, its user info and credential are fetched at once. An unauthorized platform
 * goes through authorize, whose handler then fetches user info. On Start the page also registers
 * itself as the page container.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using cn.sharesdk;
using cn.sharesdk.unity3d;

public class AuthAndGetFriendTest : BaseLevelBehaviour {

    int screen_width;

    int screen_height;

    // Use this for initialization

    void Awake()
    {
        // Unity calls this type's own Awake, so the base version must be invoked explicitly to
        // obtain the shared LevelManager.
        base.Awake();
        // Screen size is captured once, so the buttons keep these dimensions even if the screen
        // changes later.
        screen_width = Screen.width;
        screen_height = Screen.height;
        ShareController.checkSetupAndScript(gameObject);
    }

    void OnGUI()
    {
        // Buttons are 80% of the width starting 10% in, 8% of the height tall, and placed 70%, 80%
        // and 90% down. On a 1080x1920 screen the first sits at x 108, y 1344, with size
        // 864x153.6.
        if (GUI.Button(new Rect(screen_width * 0.1f, screen_height * 0.7f, screen_width * 0.8f, screen_height * 0.08f), "fentevan flow"))
        {
            Debug.Log("hasAuthorized Fentevan: " + ShareSDK.hasAuthorized(PlatformType.Fentevan));
            if (ShareSDK.hasAuthorized(PlatformType.Fentevan))
            {
                ShareSDK.getUserInfo(PlatformType.Fentevan, getUserinfoResultHandler);
                ShareSDK.getCredential(PlatformType.Fentevan, getCredentialForTokenHandler);
            }
            else
            {
                ShareSDK.authorize(PlatformType.Fentevan, authResultHandler);
            }
        }

        if (GUI.Button(new Rect(screen_width * 0.1f, screen_height * 0.8f, screen_width * 0.8f, screen_height * 0.08f), "sina flow"))
        {
            Debug.Log("hasAuthorized SinaWeibo: " + ShareSDK.hasAuthorized(PlatformType.SinaWeibo));
            if (ShareSDK.hasAuthorized(PlatformType.SinaWeibo))
            {
                ShareSDK.getUserInfo(PlatformType.SinaWeibo, getUserinfoResultHandler);
                ShareSDK.getCredential(PlatformType.SinaWeibo, getCredentialForTokenHandler);
            }
            else
            {
                ShareSDK.authorize(PlatformType.SinaWeibo, authResultHandler);
            }
        }

        if (GUI.Button(new Rect(screen_width * 0.1f, screen_height * 0.9f, screen_width * 0.8f, screen_height * 0.08f), "get token only"))
        {
            ShareSDK.getCredential(PlatformType.Fentevan, getCredentialForTokenHandler);
            ShareSDK.getCredential(PlatformType.SinaWeibo, getCredentialForTokenHandler);
        }
    }

    void Start()
    {
        // Makes this object's transform the page container if none was set yet. This Start hides
        // the base Start, so the base lookups of the intent and parent controllers do not run for
        // this page.
        initContainer(transform);
    }


    private void authResultHandler(ResponseState state, PlatformType type, Hashtable error)
    {
        Debug.Log("authResultHandler state: " + state);
        // User info is requested whatever authorization state was reported.
        ShareSDK.getUserInfo(type, getUserinfoResultHandler);
    }

    private void getUserinfoResultHandler(ResponseState state, PlatformType type, Hashtable userInfo, Hashtable error)
    {
        Debug.Log("getUserinfoResultHandler state: " + state);
        foreach (DictionaryEntry de in userInfo)
        {
            Debug.Log("type: " + type + "\tkey:" + de.Key + "& value:" + de.Value);
        }
    }

    private void getCredentialResultHandler(ResponseState state, PlatformType type, Hashtable credential, Hashtable error)
    {
        Debug.Log("getCredentialResultHandler state: " + state);
        foreach (DictionaryEntry de in credential)
        {
            Debug.Log("type: " + type + "\tkey:" + de.Key);
        }
    }

    private void getCredentialForTokenHandler(ResponseState state, PlatformType type, Hashtable credential, Hashtable error)
    {
        Debug.Log("getCredentialForTokenHandler state: " + state);
        // Reports only whether a token is present, writing a placeholder instead of its value,
        // along with the expiry entry.
        Debug.Log("type: " + type + "\ttoken:" + (null != credential["token"] ? "<hidden>" : "") + "\texpired:" + credential["expired"]);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
