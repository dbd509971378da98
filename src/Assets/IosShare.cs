using UnityEngine;

public class IosShare : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}


/// <summary>
/// Payload read by ShareSdk.Share. isNeedLogo is sent only when platform is WECHAT or
/// WECHAT_TIMELINE.
/// </summary>
public class ShareMessage {
	public string linkUrl;
	public string description;
	public string title;
	public string imageUrl;
	public com.fentevan.SharePlatform platform;
	public bool isNeedLogo;
}
