/*
 * Team-battle guide page: the option button loads TeamBattleMatchGuide and closes this page, while
 * back closes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class teamBattleGuider : BaseLevelBehaviour {
	private bool isBannerClosed = false;

	// Use this for initialization
	void Start () 
	{
		base.Start();
	}

	void OnEnable()
	{
		onEnable();
	}

	public void OnBackClicked()
	{
		AudioClickSound();
		onBackKeyDown();
	}

	public void OnSuperScholarChoosed()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamBattleMatchGuide";
		StartPageAndFinishSelf(intent);
	}

	public override void onBackKeyDown()
	{
		AudioClickSound();
		Finish();
	}
}
