/*
 * Starts the result screen's transition steps, each public method setting one bool on its own
 * Animator. ShowResultAndBtnsPannel activates that Animator's GameObject first, because an
 * Animator on an inactive object does not play.
 */
using UnityEngine;

public class StateChangeAnimation : MonoBehaviour {

	public Animator ani_backgroundUp;
	public Animator ani_PKBackImage;
	public Animator ani_SumScorePannelUp;
	public Animator ani_ResultPannelHide;
	public Animator ani_ResultAndBtnsPannelShow;
	public void BackgroundUp()
	{
		ani_backgroundUp.SetBool("startAnimation", true);
	}
	public void PKImageHide()
	{
		ani_PKBackImage.SetBool("setHide", true);
	}
	public void SumSocrePannelUp()
	{
		ani_SumScorePannelUp.SetBool("setAnimationUp", true);
	}
	public void SetResultPannelHide()
	{
		ani_ResultPannelHide.SetBool("SetResultPannelHide", true);
	}
	public void ShowResultAndBtnsPannel()
	{
		ani_ResultAndBtnsPannelShow.gameObject.SetActive(true);
		ani_ResultAndBtnsPannelShow.SetBool("ShowResultButomPannel", true);
	}
	// Use this for initialization
	void Start () {
	
	}
	void OnPressed()
	{
		Debug.Log ("onpressed");
	}
}
