/*
 * Runs a share panel for several social platforms. The static show loads the panel prefab once
 * into a shared static object and parents it to the caller's root. It stores the text, image path
 * and logo flag in static fields and marks the calling BaseLevelBehaviour as sharing. Each share
 * button sends a message for one platform, either through com.fentevan.ShareSdk or through
 * ShareController, and shows a toast with the result. A success, or in the ShareController path a
 * cancel, calls onCancelShare, which starts the hide animation, clears the caller's sharing flag,
 * runs the one-shot cancel callback and resets campaign sharing. show must run before any share or
 * cancel, because onCancelShare uses cancelObject.
 */
using UnityEngine;
using cn.sharesdk.unity3d;
using System.Collections;
using LitJson;

public class ShareDialog : MonoBehaviour {
	public delegate void onCancel();
	private ShareDialog()
	{
		
	}

	/// <summary>
	/// Static, so every instance reads the values written by the last show call.
	/// </summary>
	private static string shareText;
	private static string shareImagePath;
	private static bool isNeedLogo;
	/// <summary>
	/// Cached panel instance; OnDisable sets it back to null so the next show loads a fresh prefab.
	/// </summary>
	private static GameObject shareDialogObject;
	/// <summary>
	/// Set by show, then flagged true there and false in onCancelShare.
	/// </summary>
	public static BaseLevelBehaviour cancelObject;
	private Animator sharePanelAnimator;
	
	private static Texture2D mAppIcon;
	
	private static string strLogoImagePath = ShareController.MEMEDA2_WEB_LOGO;
	private static string strGameMainPage = "http://game.example";
	
	/// <summary>
	/// One-shot: onCancelShare clears it after invoking it.
	/// </summary>
	public static onCancel mCancelCallback;

	/// <summary>
	/// 	针对调用ShareDialog的界面，机型内存不足，ShareDialog调试过程中不销毁的改动(暂时)
	///		增加flag以区分销毁（单机排行榜）
	/// </summary>
	public static bool bDestroyOnDissmiss = true;
	
	private static bool setupDone = false;
	public static void setupShareAccounts ()
	{
		setupDone = true;
	}
	
	void Awake()
	{
		// Runs before the Animator lookup, so the component setup is in place before the panel is
		// used.
		ShareController.checkSetupAndScript(this.gameObject);
		this.sharePanelAnimator = this.gameObject.GetComponent<Animator>();

		setupShareAccounts ();
	}

	// Use this for initialization
	void Start () 
	{
		
	}
	void OnEnable()
	{
	}
	
	void OnDisable()
	{		
		// Disabling the panel destroys it, and nulling the static makes show reload the prefab
		// instead of reusing a destroyed object.
		UnityEngine.Object.Destroy(this.gameObject);
		shareDialogObject = null;

		// Frees the assets left unreferenced by the destroyed panel.
		Resources.UnloadUnusedAssets ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The back key behaves exactly like cancelling the share.
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			onCancelShare();
		} 
	}

	public void shareByFentevan()
	{
		// Sends no title or image, only the text and page link. The panel closes on success and
		// stays open on failure so the user can try again.
		com.fentevan.ShareSdk.Share(new ShareMessage {description = shareText, platform = com.fentevan.SharePlatform.FENTEVAN, title = string.Empty, imageUrl = string.Empty
			, linkUrl = ShareController.MEMEDA2_PAGE_URL }
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
			});
		// Logged right after the request is issued rather than in the callback, so it counts
		// attempts, not successes.
		Umeng.Analytics.Event("shareToFenteVan");
		
	}
	public void shareByFentevanFriend()
	{
		// Results come back through ShareResultHandler, and no analytics event is logged here.
		ShareController.onShareToFentevanFriendWithText(shareText,ShareResultHandler);
	}
	public void shareBySinaWeibo()
	{
		// Weibo attaches the fixed web logo instead of shareImagePath.
		com.fentevan.ShareSdk.Share(new ShareMessage {description = shareText, platform = com.fentevan.SharePlatform.SINA, title = string.Empty, 
			imageUrl = ShareController.MEMEDA2_WEB_LOGO, linkUrl = ShareController.MEMEDA2_PAGE_URL }
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
			});

		Umeng.Analytics.Event("shareToSinaWeibo");
	}
	public void shareByMobile()
	{
		ShareController.onShareToMobileWithText(shareText,ShareResultHandler);
		Umeng.Analytics.Event("shareToMobile");
	}
	public void shareByWechatTimeline()
	{	
		ShareMessage sMsg = new ShareMessage();

		// An empty path becomes "icon" and is written back to the static field, where it stays
		// until the next show replaces it.
		shareImagePath = string.IsNullOrEmpty(shareImagePath) ? "icon" : shareImagePath;

		sMsg.description = shareText;
		sMsg.title = "么么答2";
		sMsg.imageUrl = shareImagePath;
		sMsg.isNeedLogo = isNeedLogo;
		sMsg.linkUrl = ShareController.MEMEDA2_PAGE_URL;
		sMsg.platform = com.fentevan.SharePlatform.WECHAT_TIMELINE;
		com.fentevan.ShareSdk.Share(sMsg
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
				
			});

		Umeng.Analytics.Event("shareToWeChatTimeLine");
		
	}
	public void shareByWechatFriend()
	{
		ShareMessage sMsg = new ShareMessage();
		// Same as the timeline share except for the platform.
		shareImagePath = string.IsNullOrEmpty(shareImagePath) ? "icon" : shareImagePath;
		sMsg.description = shareText;
		sMsg.title = "么么答2";
		sMsg.imageUrl = shareImagePath;
		sMsg.isNeedLogo = isNeedLogo;
		sMsg.linkUrl = ShareController.MEMEDA2_PAGE_URL;
		sMsg.platform = com.fentevan.SharePlatform.WECHAT;
		com.fentevan.ShareSdk.Share(sMsg
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
				
			});
		Umeng.Analytics.Event("shareToWeChat");
	}
	
	public void shareByQQ ()
	{
		
		// QQ and QZone ignore shareImagePath and isNeedLogo and always send the web logo.
		com.fentevan.ShareSdk.Share(new ShareMessage {description = shareText, title = "么么答2",
				imageUrl= ShareController.MEMEDA2_WEB_LOGO, linkUrl = ShareController.MEMEDA2_PAGE_URL,
				platform = com.fentevan.SharePlatform.QQ }
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
			});
		
		Umeng.Analytics.Event("shareToQQ");
	}
	
	public void shareByQZone ()
	{
		
		com.fentevan.ShareSdk.Share(new ShareMessage {description = shareText, title = "么么答2",
				imageUrl= ShareController.MEMEDA2_WEB_LOGO, linkUrl = ShareController.MEMEDA2_PAGE_URL,
				platform = com.fentevan.SharePlatform.QZONE }
			, delegate (com.fentevan.SharePlatform platform, com.fentevan.FentevanState state, string errorMsg) {
				if(state == com.fentevan.FentevanState.SUCCESS)
				{
					Toast.Show("分享成功");
					onCancelShare();
				}
				else
				{
					Toast.Show("分享失败");
				}
			});

		Umeng.Analytics.Event("shareToQzon");
	}
	
	public void onCancelShare()
	{
		// Only starts the hide animation; the panel is deactivated later, in
		// onShareDialogDissmissed.
		sharePanelAnimator.SetTrigger("triHideShareDialog");
		// Throws if show never set cancelObject.
		cancelObject.sethaveShare(false);
		
		if (mCancelCallback != null)
		{
			mCancelCallback();
			// Cleared so that a callback registered with setCancelDelegate fires at most once.
			mCancelCallback = null;
		}
		// Ends campaign sharing. A second call finds the flag already false and skips the reset.
		if(GameCampaionDetailController.shareFromActivity)
		{
			GameCampaionDetailController.endShareReset();
			GameCampaionDetailController.shareFromActivity = false;
		}
	}
	
	/// <summary>
	/// With bDestroyOnDissmiss true, SetActive(false) fires OnDisable, which destroys the panel;
	/// with it false, the panel stays active.
	/// </summary>
	public void onShareDialogDissmissed()
	{
		//隐藏界面
		shareDialogObject.SetActive(!bDestroyOnDissmiss);
	}

	public static void show(GameObject containner , string text , BaseLevelBehaviour needCancelQuitObject , string imagePath , bool needLogo)
	{
		// A null container only logs an error, leaving the earlier text and cancelObject in place.
		if (null == containner) 
		{
			Debug.LogError("usage of \"ShareDialog.show\" error");
			return;
		}
		
		if (null == shareDialogObject) 
		{
			shareDialogObject = AssetsManager.LoadControlPrefab("ShareDialog");
		}

		// Uses the root, so the panel sits at the top of the container's hierarchy.
		Transform curantRootTransform = containner.transform.root;
		
		shareText = text;
		isNeedLogo = needLogo;
		shareImagePath = imagePath;
		
		shareDialogObject.transform.parent = curantRootTransform;
		shareDialogObject.transform.position = new Vector3 (0,0,1);
		// Height 156; a width delta of 0 leaves the width to the anchors.
		shareDialogObject.GetComponent<RectTransform>().sizeDelta = new Vector2 (0,156);
		cancelObject = needCancelQuitObject;
	
		cancelObject.sethaveShare(true);
	}
	
	/// <summary>
	/// No image and no logo, so the WeChat shares fall back to "icon".
	/// </summary>
	public static void show(GameObject containner , string shareText , BaseLevelBehaviour needCancelQuitObject)
	{
		show (containner , shareText , needCancelQuitObject , null , false);
	}
	
	/// <summary>
	/// Replaces any callback still pending.
	/// </summary>
	public static void setCancelDelegate(onCancel cancelCallback)
	{
		mCancelCallback = cancelCallback;
	}
	
	/// <summary>
	/// Only the exact text "success" counts as success; any other text is shown as an error toast.
	/// </summary>
	public void onFentevanShareResultHandler(string text)
	{
		if ("success" == text) 
		{
			Toast.Show("分享成功");
			onCancelShare();
		}
		else
		{
			Toast.Show(text);
			Debug.Log("fentevan share fail! error text = " + text);
		}
	}
	
	// 分享结果回调
	private void ShareResultHandler(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error,bool end){
		// Success acts only when end is true, so intermediate success callbacks change nothing.
		if (state == ResponseState.Success)
		{
			if(end)
			{
				Toast.Show("分享成功");
				// The reset runs here, so the same check inside onCancelShare then sees false and
				// does not repeat it.
				if(GameCampaionDetailController.shareFromActivity)
				{
					GameCampaionDetailController.endShareReset();
					GameCampaionDetailController.shareFromActivity = false;
				}

				onCancelShare();						
			}
		}
		else if (state == ResponseState.Fail)
		{
			// Reads "error_msg" from the error table and swaps the repeat-content message for a
			// friendlier one; the panel stays open.
			string errorStr = error["error_msg"].ToString();
			if(errorStr =="repeat content!"){
				errorStr = "无需重复分享同样内容~";
			}
			Toast.Show(errorStr);
		}
		else if (state == ResponseState.Cancel)
		{
			// A cancel from the platform closes the panel, as a user cancel would.
			if(GameCampaionDetailController.shareFromActivity)
			{
				GameCampaionDetailController.endShareReset();
				GameCampaionDetailController.shareFromActivity = false;
			}

			onCancelShare();
			Debug.Log("cancel !");
		}
	}
}
