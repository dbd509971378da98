/*
 * Wraps the ShareSDK plugin for binding accounts and sharing text. Every entry point first runs
 * checkSetup. Then it builds a Hashtable of share fields such as content, image, title and url,
 * and hands that table and a result delegate to ShareSDK.authorize, shareContent or showShareMenu.
 * Callers that pass an AccountAuthHander or OnShareResultHandler get the raw plugin result through
 * its Invoke. The other paths use the local handlers, which only log, except that a successful
 * phone bind saves a login type. checkSetupAndScript attaches the ShareSDK component the plugin
 * needs.
 */
using System.Collections;

using System;
using cn.sharesdk.unity3d;

using UnityEngine;

public class ShareController
{

	/// <summary>
	/// Read by checkSetup to decide whether setupShareAccounts still has to run.
	/// </summary>
	private static bool setupDone = false;

	/// <summary>
	/// Link used as url and siteUrl by the text share methods below; MEMEDA2_WEB_LOGO is their
	/// image.
	/// </summary>
	public static string MEMEDA2_PAGE_URL = "http://quiz-game.example";
	public static string MEMEDA2_WEB_LOGO = "http://images.example/logo.jpg";
	private static void setupShareAccounts ()
	{
	}
	
	private static void checkSetup ()
	{
		if (setupDone == false) {
			setupShareAccounts ();
		}
	}
	/// <summary>
	/// Looks for a GameObject named "Main Camera". If there is none, the ShareSDK component goes
	/// onto obj and obj's name becomes the callback object name. If the camera exists, it gets the
	/// component only when it has none yet, and the callback name is left as it was.
	/// </summary>
	public static void checkSetupAndScript(GameObject obj)
	{
		GameObject shareGameObject = GameObject.Find ("Main Camera");
		if (null == shareGameObject) {
			obj.AddComponent<cn.sharesdk.unity3d.ShareSDK> ();
			cn.sharesdk.unity3d.ShareSDK.setCallbackObjectName (obj.name);

		} else 
		{
			if (null == shareGameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>())
			{
				shareGameObject.AddComponent<cn.sharesdk.unity3d.ShareSDK> ();
			}
		}
		checkSetup ();
	}
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	//绑定手机号码
	public static void onClickBindMobile ()
	{
		checkSetup ();
		// Uses the local AuthResultHandler, so a successful bind stores login type 3 instead of
		// reporting back to a caller.
		AuthResultEvent authResultEvent = new AuthResultEvent (AuthResultHandler);
		ShareSDK.authorize (PlatformType.Mondial, authResultEvent);
	}
	
	public static void onClickBindFenteVan (AccountAuthHander handler)
	{
		checkSetup ();
	
		// The caller's handler receives the plugin's auth result directly, so its Invoke must
		// match AuthResultEvent's signature.
		AuthResultEvent authResultEvent = new AuthResultEvent (handler.Invoke);
		ShareSDK.authorize (PlatformType.Fentevan, authResultEvent);
	}
	
	public static void onClickBindWeibo (AccountAuthHander handler)
	{
		checkSetup ();

		AuthResultEvent authResultEvent = new AuthResultEvent (handler.Invoke);
		ShareSDK.authorize (PlatformType.SinaWeibo, authResultEvent);

	}
	

	public void onClickShareSina ()
	{
		checkSetup ();

		// Sample table with fixed demo values; "type" holds ShareType.WebPage as a decimal string,
		// which is how every table in this class encodes it.
		Hashtable content = new Hashtable ();
		content ["content"] = "我的content";
		content ["image"] = "http://img.baidu.com/img/image/zhenrenmeinv0207.jpg";
		content ["title"] = "我的title";
		content ["description"] = "我的description";
		content ["url"] = "http://demo-site.example";
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = "http://demo-site.example";
		content ["site"] = "专属大号";
		content ["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";
		


		// Results go to ShareResultHandler, which only writes to the log.
		ShareResultEvent resultEvent = new ShareResultEvent (ShareResultHandler);
		// Both this method and onClickShareAchievement post to PlatformType.WechatMoments.
		ShareSDK.shareContent (PlatformType.WechatMoments, content, resultEvent);
	}
	
	
	
	public void onClickShareAchievement ()
	{
		checkSetup ();
		
		Hashtable content = new Hashtable ();
		content ["content"] = "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！";
		content ["image"] = "http://img.baidu.com/img/image/zhenrenmeinv0207.jpg";
		content ["title"] = "我的title";
		content ["description"] = "我的description";
		content ["url"] = "http://demo-site.example";
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = "http://demo-site.example";
		content ["site"] = "专属大号";
		content ["musicUrl"] = "http://mp3.mwap8.com/destdir/Music/2009/20090601/ZuiXuanMinZuFeng20090601119.mp3";
		
		ShareResultEvent resultEvent = new ShareResultEvent (ShareResultHandler);
		ShareSDK.shareContent (PlatformType.WechatMoments, content, resultEvent);
	}


	/// <summary>
	/// Shares the given text, used as both content and title, through the plugin's platform menu
	/// instead of a single platform.
	/// </summary>
	public static void onShareWithText(string text)
	{
		checkSetup ();
		Hashtable content = new Hashtable ();
		content ["content"] = text;
		content ["image"] = MEMEDA2_WEB_LOGO;
		content ["title"] = text;
		content ["description"] = "我的description";
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = MEMEDA2_PAGE_URL;
		content ["site"] = "么么答2";
		
		
		
		ShareResultEvent resultEvent = new ShareResultEvent (ShareResultHandler);
		
		// The menu offers six platforms in this order; 0, 0 and MenuArrowDirection.Any are the
		// menu's position arguments. The result reaches only ShareResultHandler, so the caller
		// gets no callback.
		ShareSDK.showShareMenu (new PlatformType[]{
			PlatformType.Fentevan,
			PlatformType.SinaWeibo,
			PlatformType.WechatMoments,
			PlatformType.WeChat,
			PlatformType.QQ,
			PlatformType.QZone
		}, content, 0, 0, MenuArrowDirection.Any, resultEvent);
	}
	
	public static void onShareToFentevanWithText
	(string text ,OnShareResultHandler handler)
	{
	}
	
	/// <summary>
	/// The per-platform methods below share one pattern: checkSetup, fill a table, wrap the
	/// caller's handler, then shareContent to one fixed platform. Only the key set differs.
	/// </summary>
	public static void onShareToFentevanFriendWithText
	(string text ,OnShareResultHandler handler)
	{
		checkSetup ();
		Hashtable content = new Hashtable ();
		content ["image"] =MEMEDA2_WEB_LOGO;
		content ["title"] = "么么答2";
		content ["content"] = text;
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = MEMEDA2_PAGE_URL;
		content ["site"] = "么么答2";
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.Fentevan, content, resultEvent);
	}
	
	public static void onShareToWechatTimelineWithText 
	(string text, OnShareResultHandler handler)
	{
		checkSetup ();
		Hashtable content = new Hashtable ();
		// Unlike the WeChat friend variant, this table has a fixed description and no url, siteUrl
		// or site keys. Writing "type" a second time leaves a single entry, because a Hashtable
		// index set overwrites.
		content ["image"] = MEMEDA2_WEB_LOGO;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["content"] = text;
		content ["title"] = "么么答2";
		content ["description"] = "智力问答游戏";
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.WechatMoments, content, resultEvent);
	}
	
	
	public static void onShareToWechatFriendWithText 
	(string text, OnShareResultHandler handler)
	{
		checkSetup ();
		Hashtable content = new Hashtable ();
		content ["image"] =MEMEDA2_WEB_LOGO;
		content ["title"] = "么么答2";
		content ["content"] = text;
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = MEMEDA2_PAGE_URL;
		content ["site"] = "么么答2";
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.WeChat, content, resultEvent);
	}
	
	public static void onShareToMobileWithText 
	(string text, OnShareResultHandler handler)
	{

		checkSetup ();
		// This platform gets the text under "text" and a fixed "comment", not under "content".
		Hashtable param = new Hashtable();
		param["image"] = MEMEDA2_WEB_LOGO;
		param["title"] = "title";
		param["text"]= text;
		param["comment"] = "comment";
		param["url"] = MEMEDA2_PAGE_URL;
		param["type"] = Convert.ToString ((int)ShareType.WebPage);
		param["siteUrl"] = MEMEDA2_PAGE_URL;
		param["site"] = "么么答2";
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		ShareSDK.shareContent (PlatformType.Mondial, param, resultEvent);
	}
	
	public static void onShareToSinaWeiboWithText 
	(string text, OnShareResultHandler handler)
	{
		checkSetup ();
		
		Hashtable content = new Hashtable ();
		// The link is added to the message after one space, so "hi" becomes "hi " followed by the
		// page URL; no title key is set.
		content ["content"] = text + " "+ MEMEDA2_PAGE_URL;
		content ["image"] = MEMEDA2_WEB_LOGO;
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["site"] = "么么答2";
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.SinaWeibo, content, resultEvent);
	}
	
	
	public static void onShareToQQFriendWithText (string text, OnShareResultHandler handler)
	{
		checkSetup ();
		
		Hashtable content = new Hashtable ();
		content ["image"] = MEMEDA2_WEB_LOGO;
		// The text is used as both title and text, and titleUrl points the title at the page link.
		content ["title"] = text;
		content ["titleUrl"] = MEMEDA2_PAGE_URL;
		content ["text"] = text;
		content ["comment"] = "comment";
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] = MEMEDA2_PAGE_URL;
		content ["site"] = "么么答2";
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.QQ, content, resultEvent);
	}
	
	
	public static void onShareToQZoneWithText 
	(string text, OnShareResultHandler handler)
	{
		checkSetup ();
		
		Hashtable content = new Hashtable ();
		content ["image"] = MEMEDA2_WEB_LOGO;
		content ["title"] = "么么答2";
		// The text fills both description and content, while the title stays fixed.
		content ["description"] = text;
		content ["content"] = text;
		content ["url"] = MEMEDA2_PAGE_URL;
		content ["type"] = Convert.ToString ((int)ShareType.WebPage);
		content ["siteUrl"] =MEMEDA2_PAGE_URL;
		content ["site"] = "么么答2";
		
		ShareResultEvent resultEvent = new ShareResultEvent (handler.Invoke);
		
		ShareSDK.shareContent (PlatformType.QZone, content, resultEvent);
	}
	
	/// <summary>
	/// On Fail it reads error_code and error_msg from the error table. On Success it logs shareInfo
	/// as JSON. Any other state logs nothing.
	/// </summary>
	static void ShareResultHandler (ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end)
	{
		if (state == ResponseState.Success) {
			Debug.Log ("share result :");
			Debug.Log (MiniJSON.jsonEncode (shareInfo));
		} else if (state == ResponseState.Fail) {
			Debug.Log ("fail! error code = " + error ["error_code"] + 
				     "; error msg = " +error["error_msg"]);
		} else if (state == ResponseState.Cancel) {
			Debug.Log ("cancel !");
		}
	}
	
	/// <summary>
	/// The only non-logging effect is that a Success calls LightDataRefrence.SaveLoginType(3);
	/// failures log the code and message from the error table.
	/// </summary>
	static void AuthResultHandler (ResponseState state, PlatformType type, Hashtable error)
	{
		if (state == ResponseState.Success) {
			Debug.Log ("success !");
			LightDataRefrence.SaveLoginType(3);
		} else if (state == ResponseState.Fail) {
			Debug.Log ("fail! error code = " + error ["error_code"] + 
				     "; error msg = " + error ["error_msg"]);
		} else if (state == ResponseState.Cancel) {
			Debug.Log ("cancel !");
		}
	}
}
