/*
 * Team-detail guide page. Start fills in the player's name, level and rank wrapped in orange
 * colour tags, and downloads the head image. The first mask click hides the rest-time text and
 * shows mask 2. Receiving the award shows a fixed 100-gold award with the give-up object; 5
 * seconds later AwardAreaDismiss hides both and shows mask 4. Escape closes the page only while it
 * is active and ishaveShare is false.
 */
using UnityEngine;
using System.Collections; 
using UnityEngine.UI;

public class teamDetailGuider : BaseLevelBehaviour {

	public GameObject BattleWaitOpponent;
	public Text RestTimeText;
	public GameObject ReceiveAwardBtnObject;
	public Button ReceiveAwardBtn;
	public GameObject AwardAreaObject;
	public Text AwardGoldCountText;
	public GameObject ItemPrefab;
	public GameObject ListviewAreaObject;
	
	private long BattleCreateTime=0;

	private long ExamineId=0;
	private int ExamineType=0;
	private int ExamineStatus=0;
	private string ExamineName;
	
	bool IsWaittingOpponent = false;

	public GameObject giveUpObject;
	int AwardGoldCount = 0;
	int AwardStatus = 0;
	private bool IsClosedRoom = false;
	
	public Sprite manSprite;
	public Sprite womanSprite;
	public Text name;
	public Text level;
	public Text rankName;
	public RawImage Image;

	public GameObject maskPanel_1;
	public GameObject maskPanel_2;
	public GameObject maskPanel_4;



	// Use this for initialization
	void Start () 
	{
		base.Start();

		name.text = "<color=#fca22a>" + Variables.UserInfo.name + "</color>";
		level.text = "<color=#fca22a>" + Variables.UserInfo.levelDescription + "</color>";
		rankName.text = "<color=#fca22a>" + Variables.UserInfo.rankNum.ToString() + "</color>";

		// 头像
		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (Variables.UserInfo.headerURL, Image));
	}

	public void gotoTeamBattle()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamBattleExportChallengePage";
		StartPageAndFinishSelf(intent);
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			if (this.gameObject.activeSelf == true && ishaveShare == false)
			{
				Finish();
			}
		}
	}

	public void onMaskOneClicked()
	{
		RestTimeText.gameObject.SetActive(false);
		maskPanel_1.SetActive(false);
		maskPanel_2.SetActive(true);
	}

	public void OnReceiveAward()
	{
		AudioClickSound();
		AwardGoldCount = 100;
		maskPanel_2.SetActive(false);
		AudioTeamBattleReward();
		AwardAreaObject.SetActive(true);
		// string.Format treats the dollar sign as plain text, so this shows "$100".
		AwardGoldCountText.text = string.Format("${0}",AwardGoldCount);
		giveUpObject.SetActive(true);
		// The 5-second dismissal finishes only if this object stays active.
		StartCoroutine("AwardAreaDismiss");
	}

	IEnumerator AwardAreaDismiss()
	{
		yield return new WaitForSeconds(5f);
		giveUpObject.SetActive(false);
		AwardAreaObject.SetActive(false);
		maskPanel_4.SetActive(true);
	}
	
	
	public void OnBackClicked()
	{
		Finish();
	}

}
