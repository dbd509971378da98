/*
 * Fills a promotion window from a UserBean with the current and next level's text and sprites, the
 * gold reward for reaching the next level, and coloured progress labels for experience and each
 * score. Start takes the parent StartSceneController, which the share button needs: sharing hides
 * the ad banner, and onShareClosed brings it back.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PromotionInfoWinController : MonoBehaviour
{
	public Text[] txtScores;

	public Text curLevelDescript;
	public Text nextLevelDescript;
	public Image curLevelImage;
	public Image nextLevelImage;
	public Text txtAwardInfo;
	public Sprite[] SpriteLevel;
	public Sprite[] SpriteNextLevel;
	/// <summary>
	/// These are the levels whose next-level picture comes from SpriteNextLevel rather than
	/// SpriteLevel. Awake fills the list so it exists before fillPromotionInfoWin runs.
	/// </summary>
	public System.Collections.ArrayList changedLevel;
	
	private StartSceneController mParentController;
	public static string homeShareText;

	// Use this for initialization
	void Awake()
	{
		changedLevel = new ArrayList ();
		changedLevel.Add (1);
		changedLevel.Add (6);
		changedLevel.Add (9);
		changedLevel.Add (12);
		changedLevel.Add (16);
		changedLevel.Add (17);
		changedLevel.Add (18);
		changedLevel.Add (19);
	}

	// Use this for initialization
	void Start ()
	{
		Debug.Log ("promotion info window start");
		mParentController = transform.parent.GetComponent<StartSceneController>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public bool fillPromotionInfoWin(UserBean user)
	{
		curLevelDescript.text = user.levelDescription;
		curLevelImage.sprite = SpriteLevel [user.level];

		if (user.level < PublicDataType.MaxLevel) {
			nextLevelDescript.text = PublicDataType.getLevelById [user.level + 1];
			if (changedLevel.Contains ((user.level))) {
				nextLevelImage.sprite = SpriteNextLevel [Methods.GetNextLevelImgIndex (user.level)];
			} else {
				nextLevelImage.sprite = SpriteLevel [user.level + 1];
			}

		} else {
			nextLevelDescript.text = PublicDataType.getLevelById [user.level];
			nextLevelImage.sprite = SpriteLevel [user.level];
		}

		int awardGold = Methods.getAwardForUpgrade (user.level+1);

		// A result of -1 means there is no reward, and the label is hidden.
		if (awardGold != -1) {
			txtAwardInfo.enabled = true;
			txtAwardInfo.text = "升级到下一级奖励" + awardGold + "金币";
		} else {
			txtAwardInfo.enabled = false;
		}

		setScoreText (txtScores [0], user.EXP, user.upEXP);

		// Label 0 shows experience, and label i shows score pair i-1. Both score arrays therefore
		// need at least txtScores.Length-1 entries.
		for (int i = 1; i < txtScores.Length; i++) {
			setScoreText (txtScores [i], user.rightCurrentScores [i - 1], user.upperScores[i-1]);
		}

		return true;
	}

	private void setScoreText(Text txt, long cur, long upper)
	{
		// The text is green once the target is reached and red before that, so 120/100 shows green
		// and 80/100 shows red.
		if (cur >= upper) {
			txt.color = new Color32(108, 224, 14, 255);
		} else {
			txt.color = new Color32(207, 44, 44, 255);
		}
		txt.text = cur + "/" + upper;
	}
	
	public void onBtnShareClicked()
	{
		mParentController.mAdvertController.HideBanner();

		StartCoroutine (ServiceProvider.EmptyShortConnection (PublicDataType.emptyDealFunc));

		ShareDialog.show(gameObject, StartSceneController.homeShareText, mParentController,
		                 string.Format("{0}/{1}",Application.persistentDataPath, "home_screencap.png"),true);

		ShareDialog.setCancelDelegate (onShareClosed);

		transform.parent.GetComponentInParent<AudioController> ().AudioClickSound();
		Umeng.Analytics.Event ("shareBtnInLevelQuestPage");
	}

	public void onShareClosed()
	{
		// The banner is restored only if the user has not closed it on the parent controller.
		if(!mParentController.isBannerClosed)
		{
			mParentController.mAdvertController.ShowBanner();
		}
	}
}
