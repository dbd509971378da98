/*
 * Team-match guide page: shows the player's head image and, after one second, loads TeamGameGuider
 * and closes itself; back stops that pending jump before closing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class teamMatchGuider : BaseLevelBehaviour {
	public RawImage image;
	// Use this for initialization
	void Start () 
	{
		base.Start();
		StartCoroutine("jumpToTheNext");
		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (Variables.UserInfo.headerURL, image));
	}

	IEnumerator jumpToTheNext()
	{
		yield return new WaitForSeconds(1f);
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamGameGuider";
		StartPageAndFinishSelf(intent);
	}

	void OnEnable()
	{
		onEnable();
	}

	public void OnBackClicked()
	{
		AudioClickSound();
		StopAllCoroutines();
		onBackKeyDown();
	}

	public override void onBackKeyDown()
	{
		Finish();
	}
}
