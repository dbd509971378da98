using System;
using System.Collections;
using UnityEngine;
using LitJson;

// 心跳: finds out that the account has logged in elsewhere. Every few seconds of game time it asks the server
// whether the session of this login is still the user's current one (memeda2-api/user/checkUserSessionId
// answers -9 once a newer login has replaced it; asked directly, since HttpManager would turn -9 into its own
// exit panel and never answer), and then calls the logout callback, once, in a frame. A hidden object beats.
public class BreakHeartManager
{
	private const float HEART_SPAN = 5f;
	private static BreakHeartManager instance;
	private BreakHeartBehaviour mBehaviour;
	private Action mLogoutCallback;
	private long mUserId;

	public static BreakHeartManager getInstance()
	{
		if (instance == null) {
			instance = new BreakHeartManager();
		}
		return instance;
	}

	public void Init()
	{
		if (mBehaviour == null) {
			GameObject heart = new GameObject("BreakHeartManager");
			UnityEngine.Object.DontDestroyOnLoad(heart);
			mBehaviour = heart.AddComponent<BreakHeartBehaviour>();
		}
	}

	public void SetLogoutCallback(Action callback)
	{
		mLogoutCallback = callback;
	}

	public void Start(long userId)
	{
		mUserId = userId;
		mBehaviour.StopAllCoroutines();
		mBehaviour.StartCoroutine(Beat());
	}

	public void Close()
	{
		if (mBehaviour != null) {
			mBehaviour.StopAllCoroutines();
		}
	}

	private IEnumerator Beat()
	{
		while (true) {
			yield return new WaitForSeconds(HEART_SPAN);
			string para = JsonMapper.ToJson(new { user_id = mUserId, session_id = Variables.SessionId });
			string host = PublicDataType.isDebugMode ? HttpManager.QA_HOST : HttpManager.WLAN_HOST;
			WWW www = new WWW(host + "memeda2-api/user/checkUserSessionId?para=" + WWW.EscapeURL(para));
			yield return www;
			if (string.IsNullOrEmpty(www.error) && (int)JsonMapper.ToObject(www.text)["errorCode"] == -9) {
				if (mLogoutCallback != null) {
					mLogoutCallback();
				}
				yield break;
			}
		}
	}
}

public class BreakHeartBehaviour : MonoBehaviour
{
}
