/*
 * Shows the weekly rank panel: last and current rank badges from the parent's SegementLevel
 * sprites and last week's rank. When gold is above zero it also shows a reward message with a
 * claim button; otherwise it shows only a cancel button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankAttentionController : MonoBehaviour 
{
	public Text LastWeekRank;
	public Text thisLevelAward;
	public bool isUpdateLevel;

	public Image lastLevelImage;
	public Image curLevelImage;
	public Text txtAwardInfo;
	public Button getRewardBtn;
	public Button cancelRewardBtn;
	public StartSceneController mParentController;
	// Use this for initialization
	void Awake () 
	{
	
	}

	void Start()
	{
		mParentController = transform.parent.GetComponent<StartSceneController>();
	}

	public bool filltheRankAttention (int curRank_ID, int lastRank_ID, int lastRank, int gold)
	{
		// Rank IDs start at 1, so an ID of 3 uses SegementLevel[2].
		lastLevelImage.sprite = mParentController.SegementLevel [lastRank_ID - 1];
		curLevelImage.sprite = mParentController.SegementLevel [curRank_ID - 1];
		if (gold > 0) 
		{
			getRewardBtn.gameObject.SetActive(true);
			cancelRewardBtn.gameObject.SetActive(false);
			thisLevelAward.gameObject.SetActive (true);

			thisLevelAward.text = "恭喜你获得" + gold + "金币奖励";
		}
		else 
		{
			thisLevelAward.gameObject.SetActive(false);
			getRewardBtn.gameObject.SetActive(false);
			cancelRewardBtn.gameObject.SetActive(true);
		}

		LastWeekRank.text = "上周排名：" + lastRank;

		return false;
	}

}
