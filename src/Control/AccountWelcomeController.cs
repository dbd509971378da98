using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Startup page. It resets per-launch counters, tries auto-login with stored credentials and falls
/// back to the login page.
/// </summary>
public class AccountWelcomeController : BaseLevelBehaviour {

    void Awake() {
        Variables.IsStartApplicatio = true;
        Variables.TeamBattleCount = 0;
        Variables.LadderCount = 0;
        Variables.isLadderAdShowed = false;

    }//end void
    void Start() {
        base.Start();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Without network or a saved login, the login page opens straight away.
        if (DeviceUtils.IsNetworkAvailable()) {
            bool isLogin = LightDataRefrence.GetLoginStatus();
            if (isLogin) {
                AutoLogin();
            } else {
                gotoLoginPage();
            }//end if else
        } else {
            gotoLoginPage();
        }//end if else
    }//end void

	/// <summary>
	/// Three-second limit on auto-login. StopAllCoroutines cancels the pending request, so a late
	/// reply is dropped. This coroutine still finishes its current step, so gotoLoginPage runs.
	/// </summary>
	IEnumerator FailToLoginPage(){
		yield return new WaitForSeconds(3);
		StopAllCoroutines ();
		gotoLoginPage ();
	}//end IEnumerator FailToLoginPage(){

    void AutoLogin() {
        int loginType = LightDataRefrence.GetLoginType();
        string headUrl = null;
        switch (loginType) {
            case CommonType.DEVICE_ID:
                StartCoroutine(ServiceProvider.Login(SystemInfo.deviceUniqueIdentifier,CommonType.DEVICE_ID, headUrl, onResponse));
				StartCoroutine(FailToLoginPage());
                break;
            case CommonType.QQ_ACCOUNT://qq
            case CommonType.WECHAT_ACCOUNT://wechat
                string platformId = LightDataRefrence.GetPlatformId();
            string userName = LightDataRefrence.GetUserName();
			string UserHeadUrl = LightDataRefrence.GetUserHeadUrl ();
				// A null, empty or "0" platform id falls back to device-id login.
				if (platformId != null && platformId != string.Empty && !platformId.Equals("0")) {
					StartCoroutine(ServiceProvider.Login(platformId, loginType,userName, UserHeadUrl, headUrl, onResponse));
					StartCoroutine (FailToLoginPage ());
                } else {
					StartCoroutine(ServiceProvider.Login(SystemInfo.deviceUniqueIdentifier,CommonType.DEVICE_ID,headUrl,onResponse));
					StartCoroutine (FailToLoginPage ());
                }//endif
                break;
            case CommonType.PHONE_ACCOUNT:
				string phonenumber = LightDataRefrence.GetPhoneNumber ();
                string password = LightDataRefrence.GetPassword();
				StartCoroutine(ServiceProvider.Login(phonenumber,CommonType.PHONE_ACCOUNT,password, headUrl, onResponse));
				StartCoroutine (FailToLoginPage ());
                break;
			default:
				gotoLoginPage ();
				break;
        }//end switch
    }//end void

    void gotoLoginPage() {
        AudioPageChange();
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = PagePrefabCollection.AccountLogin;
        StartPageAndFinishSelf(intent);
    }//end void

    /// <summary>
    /// change_flag 0 means the profile still needs setup, so the setup page opens with
    /// isFromWelcome = true. Any non-zero errorCode returns to the login page.
    /// </summary>
    public void onResponse(JsonData data) {
        int errorCode = int.Parse(data["errorCode"].ToString());
        // Every branch below changes page, so the sound plays on failure too.
        AudioPageChange();
        if (errorCode == 0) {
            long userId = long.Parse(data["user_id"].ToString());
			LightDataRefrence.SaveUserId(userId);
            Umeng.GA.ProfileSignIn(userId.ToString());
            Variables.Ticket = data["push_user_tk"].ToString();
			if (data.Keys.Contains("session_id")){
				Variables.SessionId = data["session_id"].ToString();
			}//end if
            bool isInit = int.Parse(data["change_flag"].ToString()) == 0;
            if (isInit) {
                //info account init page
                LevelIntent intent = new LevelIntent();
                intent.AddParams("isFromWelcome", true);
                intent.NewPageName = PagePrefabCollection.AccountInitPage;
                StartPageAndFinishSelf(intent);
            } else {
                //go to game main page
                LevelIntent intent = new LevelIntent();
                intent.NewPageName = PagePrefabCollection.GameMainPage;
                StartPageAndFinishSelf(intent);
            }//end if else
        } else {
            //login fail
            //go to loginpage
            gotoLoginPage();
        }//end if else
    }//end void onResponse

    void Update() {
        base.Update();
    }//end void

    /// <summary>
    /// Back on this page quits the app.
    /// </summary>
    public override void onBackKeyDown() {
        Application.Quit();
    }//end void

}//end public class
