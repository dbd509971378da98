/*
 * Gives one lazily created instance that forwards push control to the Android activity. It can
 * start or stop the service, add or remove a user alias, and register the object and method that
 * receive challenge callbacks.
 */
using UnityEngine;

public class UmengPush{

	private static UmengPush sInstance;
	
	private UmengPush(){}
	
	public static UmengPush GetInstance()
	{
		if (sInstance == null)
		{
			sInstance = new UmengPush();
		}	
		return sInstance;
	}

	public void StartPush()
	{
		PlatformCallManager.CallObject.Call("unityStartUmengPush");
	}

	public void StopPush()
	{
		PlatformCallManager.CallObject.Call("unityStopUmengPush");
	}

	public void AddAlias(long uid)
	{
		// The long id is sent as its decimal string, for example 1001 becomes "1001"; RemoveAlias
		// uses the same form.
		PlatformCallManager.CallObject.Call("unityAddAlias", uid.ToString());
	}
	
	public void RemoveAlias(long uid)
	{
		PlatformCallManager.CallObject.Call("unityRemoveAlias", uid.ToString());
	}

	public void RegisterChallengeListener(string objectName, string methodName) {	
		PlatformCallManager.CallObject.Call("unityRegisterChallengeCallback", objectName, methodName);
	}
}
