/*
 * Bridges a Java social SDK class to C#. Each public call is posted to the Android UI thread
 * through the shared activity's runOnUiThread. There it calls a static Java method on
 * FentevanSocialSDK. Auth and share results come back through AndroidJavaProxy listeners that turn
 * the Java ints into the enums below and call the optional C# delegate. Share sends its message as
 * a JSON string built from a Hashtable.
 */
using UnityEngine;
using System.Collections;
using System;

namespace com.fentevan {
	/// <summary>
	/// The numbers are what is exchanged with the Java side as plain ints; SINA is the same value
	/// as SINA_WEIBO, 1.
	/// </summary>
	public enum SharePlatform {
		FENTEVAN = 7,
		FENTEVAN_SSO = 100,
		SINA_WEIBO = 1,
		SINA = SINA_WEIBO,
		SINA_WEIBO_SSO = 200,
		QQ = 24,
		QZONE = 6,
		WECHAT = 22,
		WECHAT_TIMELINE = 23,
		DOUBAN = 50
	}

	/// <summary>
	/// The Java listeners report these as ints 1 to 3; SUCCEED is an alias of SUCCESS.
	/// </summary>
	public enum FentevanState {
		SUCCESS = 1,
		SUCCEED = SUCCESS,
		FAIL = 2,
		CANCEL = 3
	}

	public class ShareSdk {

		/// <summary>
		/// The base string names the Java listener interface, and Java finds onAuth by name, so its
		/// name and parameter list must stay in step with that interface.
		/// </summary>
		private class AndroidAuthListener : AndroidJavaProxy {
			private AuthDelegate mAuthDelegate;

			public AndroidAuthListener(AuthDelegate callback) : base ("com.fentevan.memeda2.share.FentevanSocialSDK$AuthListener") {
				mAuthDelegate = callback;
			}

			public void onAuth (int platform, int state, string uid, string token) {
				if (mAuthDelegate != null) {
					// Casting an int to an enum never fails in C#, so a platform or state number
					// not listed above arrives as an unnamed enum value.
					mAuthDelegate ((SharePlatform)platform, (FentevanState)state, uid, token);
				}
			}
		}

		private class AndroidShareListener : AndroidJavaProxy {
			private ShareDelegate mShareDelegate;

			/// <summary>
			/// A null callback is allowed: onShare then drops the result.
			/// </summary>
			public AndroidShareListener(ShareDelegate callback) : base ("com.fentevan.memeda2.share.FentevanSocialSDK$ShareListener") {
				mShareDelegate = callback;
			}

			public void onShare (int platform, int state, string errorMsg) {
				if (mShareDelegate != null) {
					mShareDelegate ((SharePlatform)platform, (FentevanState)state, errorMsg);
				}
			}
		}

		public delegate void AuthDelegate(SharePlatform platform, FentevanState state, string uid, string token);
		public delegate void ShareDelegate(SharePlatform platform, FentevanState state, string errorMsg);
		
		private delegate void Action();
		
		private static Action mb;

		/// <summary>
		/// Created when the type is first used and shared by every call below.
		/// </summary>
		private static AndroidJavaClass FentevanShareSdk = new AndroidJavaClass("com.fentevan.memeda2.share.FentevanSocialSDK");

		public static void InitFentevan(string appId, string apiKey, string secretKey) {
			try {
				// The try covers posting the action; the Java call inside the lambda runs later on
				// the UI thread.
				RunOnUiThread (() => {
					FentevanShareSdk.CallStatic("init", appId, apiKey, secretKey);
				});
			} catch (AndroidJavaException e) {
				Debug.Log (e.Message);
			}
		}

		public static void Init(SharePlatform platform, string appId, string apiKey) {
			try {
				RunOnUiThread (() => {
					FentevanShareSdk.CallStatic("init", (int)platform, appId, apiKey);
				});
			} catch (AndroidJavaException e) {
				Debug.Log (e.Message);
			}
		}

		public static void Authorize(SharePlatform platform, AuthDelegate callback = null) {
			try {
				RunOnUiThread (() => {
					AndroidAuthListener listener = new AndroidAuthListener (callback);
					FentevanShareSdk.CallStatic("authorize", (int)platform, listener);
				});
			} catch (AndroidJavaException e) {
				Debug.Log (e.Message);
			}
		}

		/// <summary>
		/// Keys are written in the snake_case form sent to Java. has_logo is added only for WECHAT
		/// (22) or WECHAT_TIMELINE (23), so a QQ (24) share sends five keys.
		/// </summary>
		public static void Share(ShareMessage shareMessage, ShareDelegate callback = null) {
			try {
				RunOnUiThread (() => {
					AndroidShareListener listener = new AndroidShareListener (callback);
					Hashtable param = new Hashtable();
					param.Add("platform", (int)shareMessage.platform);
					param.Add("link_url", shareMessage.linkUrl);
					param.Add("description", shareMessage.description);
					param.Add("title", shareMessage.title);
					param.Add("image_url", shareMessage.imageUrl);
					if (shareMessage.platform == SharePlatform.WECHAT || shareMessage.platform == SharePlatform.WECHAT_TIMELINE) {
						param.Add("has_logo", shareMessage.isNeedLogo);
					}
					FentevanShareSdk.CallStatic("share", MiniJSON.jsonEncode(param), listener);
				});
			} catch (AndroidJavaException e) {
				Debug.Log (e.Message);
			}
		}

		public static void HomeScreenCap(string imagePath, string descrption) {
			try {
				RunOnUiThread (() => {
				});
			} catch (AndroidJavaException e) {
				Debug.Log (e.Message);
			}
		}

		/// <summary>
		/// Wraps the action in an AndroidJavaRunnable and passes it to the activity's
		/// runOnUiThread. Action here is the nested private delegate, not System.Action.
		/// </summary>
		private static void RunOnUiThread(Action action) {
			PlatformCallManager.CallObject.Call("runOnUiThread", new AndroidJavaRunnable(action.Invoke));
		}
	}
}
