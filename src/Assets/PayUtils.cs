/// <summary>
/// Forwards payment requests to the Android activity: one opens a pay dialog for a product and
/// user, the other asks for order info and names the object and method for the answer.
/// </summary>
public class PayUtils {
	public static void ShowPayDialog(string productId,string userId) {
		PlatformCallManager.CallObject.Call("unityShowPayDialog", productId,userId);
	}
	
	public static void pay(string type,string payInfo, string gameObjectName, string methodsName) {
		PlatformCallManager.CallObject.Call("requestOrderInfo", type,payInfo, gameObjectName, methodsName);
	}

}
