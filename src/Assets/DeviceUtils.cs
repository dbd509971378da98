/**
 * 实现设备相关的操作.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Each getter here asks the shared Android activity to run the named Java method and returns its
/// result converted to the requested C# type; the Java method name can differ from the C# one, as
/// with getVersions.
/// </summary>
public class DeviceUtils {
	//Returns true if this device is http/https able. 
	[DllImportAttribute("__Internal", EntryPoint = "RRIosUtil_isNetworkAvailable")]
	private static extern bool RRIosUtil_isNetworkAvailable();
	
	public static string GetImei() {
		return PlatformCallManager.CallObject.Call<string>("unityGetImei");
	}
	
	/// <summary>
	/// Like GetImei, this goes through PlatformCallManager.CallObject, so the first call into any
	/// of these helpers also runs that class's static setup.
	/// </summary>
	public static string GetAndroidId() {
		return PlatformCallManager.CallObject.Call<string>("unityGetAndroidId");		
	}
	
	public static string GetSerialNumber() {
		return PlatformCallManager.CallObject.Call<string>("unityGetSerialNumber");		
	}

	public static string GetModel() {
		return PlatformCallManager.CallObject.Call<string>("unityGetModel");		
	}

	/// <summary>
	/// Only the receiving GameObject name and method name are passed, and the call returns nothing,
	/// so any chosen photo has to reach the game later through that object and method.
	/// </summary>
	public static void GetPhotoFormPicker(string objectName, string methodName) {		
		PlatformCallManager.CallObject.Call("unityLoadPhoto", objectName, methodName);
	}
	
	public static void GetPhotoFromCamera(string objectName, string methodName) {		
		PlatformCallManager.CallObject.Call("unityTakePhoto", objectName, methodName);
	}

	/// <summary>
	/// Logout and Login pass no arguments; Login calls the Java method named unitySetLoginStatus.
	/// </summary>
	public static void Logout() {		
		PlatformCallManager.CallObject.Call("unityLogout");
	}
	
	public static void Login() {		
		PlatformCallManager.CallObject.Call("unitySetLoginStatus");
	}

	/// <summary>
	/// This asks the Java activity, not the native RRIosUtil_isNetworkAvailable entry declared
	/// above.
	/// </summary>
	public  static bool IsNetworkAvailable()
	{
		return PlatformCallManager.CallObject.Call<bool>("isNetworkAvailable");
	}

	/// <summary>
	/// Returns the Java method's int result as is, despite the name.
	/// </summary>
	public  static int getProvidersName()
	{
		return PlatformCallManager.CallObject.Call<int>("getProvidersName");

	}
	public  static  string getVersions()
	{
		return PlatformCallManager.CallObject.Call<string>("getVersionName");
	}

    public  static float getDeviceDensity()
    {
        return 1;
    }
}
