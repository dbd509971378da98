using UnityEngine;
using com.fentevan;

/// <summary>
/// Root container that opens the welcome page at start. The static instance is set in Start, so it
/// is not yet set during Awake.
/// </summary>
public class MemedaContainerController : BaseLevelBehaviour {

    public static MemedaContainerController mAppMonoBehaviour;
    public AdvertManager advertManager;
    private string mFromId = "1000000";

    /// <summary>
    /// Accepting logs out and clears Variables.isAccountExit before the dialog closes.
    /// </summary>
    public void setAccountExitPanel() {
        Dialog.Create(this).setDialogActionType(false).setParentDialogEscFalse().SetPositiveText("接受").SetContent("您的账号已经在别处登陆，为确保安全，请您及时修改密码").SetPositiveAction(() => {
            AudioClickSound();
            AudioPageChange();
            LogOut();
            Variables.isAccountExit = false;
            Dialog.disMissItself();
        }).Show();
    }//end public void

    void Awake() {
        base.Awake();
        ShareSdk.InitFentevan("FENTEVAN_APP_ID", "FENTEVAN_APP_KEY", "FENTEVAN_SECRET_KEY");
        ShareSdk.Init(SharePlatform.SINA, "SINA_APP_KEY", "SINA_APP_SECRET");
        ShareSdk.Init(SharePlatform.QQ, "QQ_APP_ID", "QQ_APP_KEY");
        ShareSdk.Init(SharePlatform.WECHAT, "WECHAT_APP_ID", "WECHAT_APP_SECRET");   //分享设置

        // AndroidJavaClass works only in the Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.fentevan.memeda2.utils.Variable");
        jc.CallStatic("setDebug", PublicDataType.isDebugMode);

        PlatformCallManager.CallObject.Call("unityServiceStart");
		// Replaces the default value; the result becomes the analytics channel id in Start.
		mFromId = jc.CallStatic<string> ("getFromId");
        Debug.Log(mFromId);

        Application.targetFrameRate = 60;
        advertManager = new AdvertManager();
    }//end void

    void Start() {
        base.Start();
        mAppMonoBehaviour = this;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        initContainer(transform);
        Umeng.Analytics.StartWithAppKeyAndChannelId("UMENG_APP_KEY", mFromId);
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = PagePrefabCollection.WelcomePage;
        StartPage(intent);
    }

    /// <summary>
    /// The back key does nothing at container level.
    /// </summary>
    public override void onBackKeyDown() {
    }

    void OnApplicationPause(bool paused) {
        if (!paused) {
            GL.Clear(false, true, Color.black);
        }//end if
    }//end void

}//end public class
