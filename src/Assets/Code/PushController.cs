using System.Timers;
using UnityEngine;

public class PushController : MonoBehaviour {
	public static bool isInited = false;
	PushManager mPushManager;
	
	void Start () {
	}
	
	public void InitUmengPush(){
		UmengPush umengPushManager = UmengPush.GetInstance ();
		umengPushManager.StartPush();
		umengPushManager.AddAlias (Variables.UserInfo.userId);
	}

	public void InitFentevanPush(){
		if (isInited) return;
		isInited = true;
		mPushManager = PushManager.getInstance();
		mPushManager.initPush();
		mPushManager.StartPush ();
	}
}
