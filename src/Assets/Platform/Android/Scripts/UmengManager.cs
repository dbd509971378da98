using UnityEngine;
using Umeng;

public class UmengManager : MonoBehaviour {
	/// <summary>
	/// Starts true because Start has already reported a resume, so the first pause callback reports
	/// a pause. Each later callback flips the state.
	/// </summary>
	private bool isPause = true;

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject.transform.gameObject);
		Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
	}
	
	void OnApplicationPause(){
		if(isPause){
			Umeng.Analytics.onPause();
		}else{
			Umeng.Analytics.onResume(Umeng.Analytics.AppKey, Umeng.Analytics.ChannelId);
		}
		isPause = !isPause;
	}

	void OnApplicationQuit(){
		Umeng.Analytics.onKillProcess();
	}
}
