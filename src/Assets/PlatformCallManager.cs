/*
 * Holds the one Java activity object that every other helper here calls into. The static
 * constructor fetches UnityPlayer.currentActivity once, before the first use of any static member.
 */
using UnityEngine;



public class PlatformCallManager {
	public const int AlbumPhoto = 1;
	public const int CameraPhoto = 2;

	public static AndroidJavaObject CallObject;

	static PlatformCallManager() {
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		CallObject =jc.GetStatic<AndroidJavaObject>("currentActivity");

	}
    public static void Share()
    {
       
    }
	public static void LoadPictureFromDevice(int type) {		
	}
}
