using UnityEngine;
using UnityEngine.UI;

public class ShowResultAndButtonController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		 
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	//动画播放完毕进行截屏操作
	public void onAnimatorOver()
	{
		Application.CaptureScreenshot ("fight_resut.png");
	}
}
