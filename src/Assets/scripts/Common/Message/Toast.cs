/*
 * Shows a short on-screen message by passing the text to unityToast on
 * PlatformCallManager.CallObject.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class Toast {

	[DllImport("__Internal")]
	private static extern bool RRIosUtil_showInToast(string text);
	
	public static void Show(string content){
		PlatformCallManager.CallObject.Call("unityToast",new object[] {content});
	}

}
