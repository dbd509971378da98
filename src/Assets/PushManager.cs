/*
 * Gives one lazily created instance that forwards push setup to the Android activity. initPush
 * sends the current user's name, id, ticket and header URL, reading them at call time. The other
 * methods register a callback object and method, start the service or fetch a challenge string.
 */
using System;
using UnityEngine;

class PushManager
{
	#region 单例相关
	private static PushManager sInstance;	
	private PushManager(){}

	public static PushManager getInstance()
	{
		if (sInstance == null)
		{
			sInstance = new PushManager();
		}	
		return sInstance;
	}
	#endregion

	public void initPush()
	{				
		initUserInfo();
	}

	private void initUserInfo()
	{
		// The numeric userId is turned into a string by joining it with an empty string; for
		// example, id 42 is sent as "42".
		PlatformCallManager.CallObject.Call("unityInitUserInfo", Variables.UserInfo.name, Variables.UserInfo.userId+"", Variables.Ticket, Variables.UserInfo.headerURL);
	}

	public void SetPushListener(string gameojbectName, string methodName) {	
		PlatformCallManager.CallObject.Call("unitySetTalkLisnter", gameojbectName, methodName);
	}
	
	public void StartPush() {	
		PlatformCallManager.CallObject.Call("unityStartTalk");
	}

	public String GetChallengeInfo()
	{
		return PlatformCallManager.CallObject.Call<string>("unityGetChallengeInfo");
	}
}
