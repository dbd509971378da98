/*
 * Runs the settings about page. It shows a fixed version label and, on enable, asks
 * ServiceProvider for the review status to hide or show the update button. The update click shows
 * a progress bar and asks the Android activity to check for updates, naming this object and
 * onUpgradeResult as the reply target. onUpgradeResult or OnDisable dismisses the bar.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

// 设置页面的about界面
public class SettingAboutController : BaseLevelBehaviour
{   
    public Button btnCheckUpdate; 
	public Text mAppVersion;
	
	// Use this for initialization
	void Start () 
	{
		mAppVersion.text = "当前版本：1.1.0";
	}

	
	void OnEnable ()
	{
		onEnable();
		StartCoroutine(ServiceProvider.getReviewStatus(result => {

			// With the key missing or null, the button keeps its current state.
			if (result.Keys.Contains("result")) {

				if(result["result"] !=null) {
					// int.Parse throws on a value that is not numeric.
					if (int.Parse(result["result"].ToString()) == 1) {
						
						btnCheckUpdate.gameObject.SetActive(false);
						
					} else {
						
						btnCheckUpdate.gameObject.SetActive(true);
					}

					
				}
			} 
		}));


	}
	
	// 返回按钮点击
	public void onBackClicked()
	{
		AudioClickSound();
		onBackKeyDown();
	}
	
	// 打开么么答官方页面
	public void OpenOfficalUrl()
	{
		Application.OpenURL ("http://game.example");
	}
	
	// 请求升级
	public void UpdateVersionClick()
	{
		AudioClickSound();
		ProgressBar.Show(this);
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // The callback is found by object name and method string, so renaming either breaks
            // the reply.
            jo.Call("unityCheckUpdate", gameObject.name,"onUpgradeResult");
        }
	}
	
	// 回调
	public void onUpgradeResult(string version)
	{
		ProgressBar.Dismiss ();       
	}
    
    void OnDisable()
    {
        ProgressBar.Dismiss();
    }
}
