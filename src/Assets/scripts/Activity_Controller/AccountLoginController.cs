using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Login page. It offers guest login by device id, third-party login through the share SDK, or a
/// phone account. onResponse handles every login reply.
/// </summary>
public class AccountLoginController : BaseLevelBehaviour {

	public GameObject GuestIntroduceArea;

	private int CurrentLoginType;

	void Awake(){
		ShareController.checkSetupAndScript(this.gameObject);
	}

	void Update(){
		base.Update();
	}

	/// <summary>
	/// Back on this page quits the application instead of returning.
	/// </summary>
	public override void onBackKeyDown(){
		Application.Quit();
	}
	
	public void OnGuestLoginBtnClicked(){

		AudioClickSound ();
		AudioShowDialog ();

		GuestIntroduceArea.SetActive (true);
		Umeng.Analytics.Event ("guestLoginInLoginPage");
	}

	public void OnGuestLoginCancel(){
		AudioClickSound ();
		GuestIntroduceArea.SetActive (false);
		Umeng.Analytics.Event ("guestCancelBtnTapped");
	}

	public void OnGuestLoginSure(){
		AudioClickSound ();
		GuestIntroduceArea.SetActive (false);
		// Must be set before the request, because onResponse saves CurrentLoginType as the login
		// type.
		CurrentLoginType = CommonType.DEVICE_ID;

		string extra = null;
		// Guest accounts are keyed by SystemInfo.deviceUniqueIdentifier.
		StartCoroutine(ServiceProvider.Login(SystemInfo.deviceUniqueIdentifier, CommonType.DEVICE_ID, extra,new OnReceiveJson(
			onResponse)
		));
		Umeng.Analytics.Event ("guestSureBtnTapped");
	}

	public void OnFentevanAccountClicked(){
		AudioClickSound ();

     	com.fentevan.ShareSdk.Authorize (com.fentevan.SharePlatform.FENTEVAN,
		    delegate (com.fentevan.SharePlatform platform,
			          com.fentevan.FentevanState stCode,
			          string usid,
			          string token) {
            	if ( stCode == com.fentevan.FentevanState.SUCCESS ) {
                	LightDataRefrence.SaveFentevanToken(token);
					StartCoroutine(ServiceProvider.getFentevanUserInfo(usid, token, new OnReceiveJson(delegate(JsonData result){
					JsonData jsonObj = result["response"];
           			string plat_id = jsonObj["id"].ToString ();
					string login_name = jsonObj["name"].ToString ();
                 
           			string login_headurl =  string.Empty;
           			JsonData avatarArray = jsonObj["avatar"];
					// Keeps the last avatar whose size is "LARGE". If there is none, the head URL
					// stays empty.
					for(int i = 0; i < avatarArray.Count; i++) {
               			if(avatarArray[i]["size"].ToString().Equals("LARGE")) {
					          login_headurl = avatarArray[i]["url"].ToString();
					     }
                   	}

                 	// Cut to 16 characters. The info page measures its 16 limit in bytes instead.
                 	if(login_name.Length > 16){
                 		login_name = login_name.Substring(0, 16);
                 	}
                 
           			LightDataRefrence.SavePlatformId(plat_id);
                    LightDataRefrence.SaveUserName(login_name);
                    LightDataRefrence.SaveUserHeadUrl(login_headurl);
                    // Platform login types are literals here: 1 for this platform and 2 for Weibo,
                    // matching GetUserInfoResultHandler.
                    CurrentLoginType = 1;

                    string extra = null;
           			StartCoroutine(ServiceProvider.Login(plat_id, 1, login_name, login_headurl, extra, new OnReceiveJson(onResponse)));
				})));
		    } else {
    			Toast.Show("授权失败");
            }
		  } );

		Umeng.Analytics.Event ("fentevanLoginInLoginPage");
	}

	public void OnWeiboAccountClicked(){
		AudioClickSound ();

		com.fentevan.ShareSdk.Authorize (com.fentevan.SharePlatform.SINA,
		    delegate (com.fentevan.SharePlatform platform,
			          com.fentevan.FentevanState stCode,
			          string usid,
			          string token) {
            	if ( stCode == com.fentevan.FentevanState.SUCCESS ) {
                	LightDataRefrence.SaveWeiboToken(token);
 		        	StartCoroutine(ServiceProvider.getSinaUserInfo(usid, token, new OnReceiveJson(delegate(JsonData result){
                 		string plat_id = result["id"].ToString ();
                 		string login_name = result["screen_name"].ToString ();
                 		string login_headurl = result["avatar_large"].ToString ();
                 		CurrentLoginType = 2;
                 
                 		if(login_name.Length > 16){
                 			login_name = login_name.Substring(0, 16);
                 		}
                 
               	LightDataRefrence.SavePlatformId(plat_id);
                        LightDataRefrence.SaveUserName(login_name);
                        LightDataRefrence.SaveUserHeadUrl(login_headurl);
		            	string extra = null;
               			StartCoroutine(ServiceProvider.Login(plat_id, 2, login_name, login_headurl, extra, new OnReceiveJson(onResponse)));
                 	})));
		    } else {
				Debug.Log ("授权失败");
		    }} );
	}

	void AuthResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, System.Collections.Hashtable error)
	{
     	if (state == cn.sharesdk.unity3d.ResponseState.Success)
     	{
	        GetUserAccountInfo(type);
     	}
	}

	void getCredentialForTokenHandler(
			cn.sharesdk.unity3d.ResponseState state, 
			cn.sharesdk.unity3d.PlatformType type, 
			System.Collections.Hashtable credential,
			System.Collections.Hashtable error)
	{
     	Debug.Log("getCredentialForTokenHandler state: " + state + ";with error:" + error);
     
     	if(type == cn.sharesdk.unity3d.PlatformType.Fentevan){
     		LightDataRefrence.SaveFentevanToken(credential["token"].ToString());
		}else if(type == cn.sharesdk.unity3d.PlatformType.SinaWeibo){
     		LightDataRefrence.SaveWeiboToken(credential["token"].ToString());
     	}
	}

	void GetUserAccountInfo(cn.sharesdk.unity3d.PlatformType type)
	{
     	cn.sharesdk.unity3d.GetUserInfoResultEvent getUserInfoResultHandler =
        	new cn.sharesdk.unity3d.GetUserInfoResultEvent(GetUserInfoResultHandler);
     
     	cn.sharesdk.unity3d.ShareSDK.getUserInfo(type, getUserInfoResultHandler);
	}

	void GetUserInfoResultHandler(cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type, System.Collections.Hashtable user, System.Collections.Hashtable error)
	{
     	if (state == cn.sharesdk.unity3d.ResponseState.Success)
     	{
         	string login_name;
         	string id;
         	string login_headurl = string.Empty;
         	switch(type){
         		case cn.sharesdk.unity3d.PlatformType.Fentevan:
                 	login_name = user["name"] as string;
					id = user["id"].ToString();
                 	System.Collections.ArrayList avatarArray = user["avatar"] as System.Collections.ArrayList;
                	foreach(System.Collections.Hashtable img in avatarArray) {
                     	string avatarSize = img["size"] as string;
				     	// Unlike the authorize path, this takes the first "TINY" avatar and stops.
				     	if(avatarSize.Equals("TINY")) {
				          	login_headurl = img["url"] as string;
				          	break;
				     	}
                	}
                 	CurrentLoginType = 1;
                 	break;
             	case cn.sharesdk.unity3d.PlatformType.SinaWeibo:
                 	login_name = user["name"] as string;
                 	id = user["idstr"] as string;
                 	login_headurl = user["profile_image_url"] as string;
                 	CurrentLoginType = 2;
                 	break;
             	// Other platforms send no login request.
             	default: 
					Debug.Log("tester default");
					return;
         	}

         	Debug.Log("save user name:" + login_name + "; and headUrl:" +login_headurl);

         	LightDataRefrence.SavePlatformId(id);
          	if(login_name.Length > 16){
          		login_name = login_name.Substring(0, 16);
          	}
          	LightDataRefrence.SaveUserName(login_name);
          	LightDataRefrence.SaveUserHeadUrl(login_headurl);
           	string extra = null;
           	StartCoroutine(ServiceProvider.Login(id, CurrentLoginType, login_name, login_headurl, extra, new OnReceiveJson(onResponse)));
     	}
	}

	public void OnPhoneAccountClicked(){

		AudioClickSound ();
		AudioShowDialog ();
		LevelIntent intent = new LevelIntent ();
		intent.NewPageName = "AccountPhonePage";
		StartPage (intent);
		Umeng.Analytics.Event ("phoneNumLoginInLoginPage");
	}
	
	public void onResponse(JsonData jsonData){
		// Only errorCode 0 counts as success. Any other code just shows a toast.
		int responseCode = int.Parse(jsonData["errorCode"].ToString());
		if (responseCode == 0){
     		long userId = long.Parse(jsonData["user_id"].ToString ());
			LightDataRefrence.SaveUserId (userId);
			Umeng.GA.ProfileSignIn(userId.ToString());
			LightDataRefrence.SaveLoginType(CurrentLoginType);
			// push_user_tk must be present in a success reply, while session_id is optional here.
			Variables.Ticket = jsonData["push_user_tk"].ToString ();
       		if(jsonData.Keys.Contains("session_id")){
				Variables.SessionId = jsonData["session_id"].ToString ();
			}

			// change_flag 0 means the profile has never been set. The user goes to the info page
			// with isFromWelcome false and this page is not finished. Otherwise this page is
			// finished on the way to the main page.
			bool isFirstLogin = int.Parse(jsonData["change_flag"].ToString()) == 0;
			AudioPageChange ();
			if(isFirstLogin){
				LevelIntent intent = new LevelIntent ();
				intent.AddParams("isFromWelcome", false);
				intent.NewPageName = "AccountInfoInitPage";
				StartPage (intent);
			} else {
				LevelIntent intent = new LevelIntent ();
				intent.NewPageName = "GameMainPage";
				StartPageAndFinishSelf(intent);
			}
		} else {
			Toast.Show("登录失败");
		}
   	}
}
