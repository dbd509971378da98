/*
 * Shows both players' avatars, gender icons and scores, and animates each score change. The
 * controller sends each change by SendMessage. The change label moves in from below for half a
 * second, then the total text and the score ratio bar are updated.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class UserInfoManager : MonoBehaviour {

	public Text selfScoreText;
	public RawImage myHeadImage;
	public Image mySex;
	public Sprite manSprite;
	public Sprite womanSprite;
		
	public Text opponentScoreText;
	public RawImage opponentHeadImage;
	public Image opponentSex;

	public Text selfScoreAdded;
	public Text opponentScoreAdded;

	/* 比分对比条 */
	public GameObject scoreRatioObject;

	private int mSelfScore;
	private int mOpponentScore;
	private float mStartPosY;
	private float mSelfPosX;
	private float mOpponentPosX;

	// Use this for initialization
	void Start () {

		mSelfScore = 0;
		mOpponentScore = 0;

		// Change labels end at these positions and move in from 40 units below the self label.
		mSelfPosX = selfScoreAdded.GetComponent<RectTransform> ().position.x;
		mOpponentPosX = opponentScoreAdded.GetComponent<RectTransform> ().position.x;

		mStartPosY = selfScoreAdded.GetComponent<RectTransform> ().position.y - 40;


		if (Variables.UserInfo.gender == PublicDataType.Man)
			mySex.sprite = manSprite;
		else
			mySex.sprite = womanSprite;

		if (ArenaRecord.OpponentInfo.gender == PublicDataType.Man)
			opponentSex.sprite = manSprite;
		else
			opponentSex.sprite = womanSprite;
		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (Variables.UserInfo.headerURL, myHeadImage));
		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (ArenaRecord.OpponentInfo.headerURL, opponentHeadImage));
	}
	/// <summary>
	/// 大厅和机器人，用自己的分数更新
	/// </summary>
	/// <param name="score">Score.</param>
	public void updateSelfScore(int score){
		mSelfScore += score;
		mSelfScore = mSelfScore < 0 ? 0 : mSelfScore;

		string scoreDeltaText;
		float r, g, b;
		// Gains show in green with a plus sign; zero and losses show in red as the plain number.
		if (score > 0) {
			scoreDeltaText = "+" + score;
			r = 167f / 255f;
			g = 250f / 255f;
			b = 116f / 255f;
		} else {
			r = 255f / 255f;
			g = 63f / 255f;
			b = 62f / 255f;
			scoreDeltaText = score.ToString();
		}
		selfScoreAdded.color = new Color (r, g, b);
		selfScoreAdded.text = scoreDeltaText;
		selfScoreAdded.gameObject.SetActive (true);

		Vector3 selfScoreDeltaBeginPoint = new Vector3 (mSelfPosX,mStartPosY,0);

		iTween.MoveFrom(selfScoreAdded.gameObject,selfScoreDeltaBeginPoint,0.5f);

		StartCoroutine (updateSelfScoreDelay ());
	}

	/// <summary>
	/// Runs after the half-second move, so the total text changes only once the change label is
	/// hidden.
	/// </summary>
	IEnumerator updateSelfScoreDelay() {
		yield return new WaitForSeconds (0.5f);
		selfScoreAdded.gameObject.SetActive (false);
		selfScoreText.text = mSelfScore.ToString ();

		updateRatioBar ();
	}

	/// <summary>
	/// 联网对战 对方的分数更新
	/// </summary>
	/// <param name="score">Score.</param>
	public void updateOpponentScore(int score){
		mOpponentScore += score;
		mOpponentScore = mOpponentScore < 0 ? 0 : mOpponentScore;

		string scoreDeltaText;
		float r, g, b;

		if (score > 0) {
			scoreDeltaText = "+" + score;
			r = 167f / 255f;
			g = 250f / 255f;
			b = 116f / 255f;
		} else {
			r = 255f / 255f;
			g = 63f / 255f;
			b = 62f / 255f;
			scoreDeltaText = score.ToString();
		}
		opponentScoreAdded.color = new Color (r, g, b);
		opponentScoreAdded.text = scoreDeltaText;

		// Without network the opponent total still changes, but its text and the ratio bar are not
		// refreshed until a later change is shown.
		if (DeviceUtils.IsNetworkAvailable ()) {
			opponentScoreAdded.gameObject.SetActive (true);

			Vector3 opponentScoreDeltaBeginPoint = new Vector3 (mOpponentPosX, mStartPosY, 0);

			iTween.MoveFrom(opponentScoreAdded.gameObject,opponentScoreDeltaBeginPoint,0.5f);
			StartCoroutine (updateOpponentScoreDelay ());
		}
	}

	IEnumerator updateOpponentScoreDelay() {
		yield return new WaitForSeconds (0.5f);
		opponentScoreAdded.gameObject.SetActive (false);
		opponentScoreText.text = mOpponentScore.ToString ();

		updateRatioBar ();
	}

	/// <summary>
	/// The bar gets the self share of the combined score: 30 against 10 gives 0.75, 0 against 0
	/// gives 0.5, and any positive self score against zero gives 1.
	/// </summary>
	private void updateRatioBar(){
		float scoreRatio=0;
		if (mSelfScore < 0) {
			if (mOpponentScore >= 0) {
				scoreRatio = 0;
			} else {
				scoreRatio = 1 - (float)mSelfScore / (mOpponentScore + mSelfScore);
			}
		} else if (mSelfScore == 0) {
			if (mOpponentScore > 0) {
				scoreRatio = 0;
			} else if (mOpponentScore == 0) {
				scoreRatio = 0.5f;
			} else {
				scoreRatio = 1;
			}
		} else {
			if (mOpponentScore > 0) {
				scoreRatio = (float)mSelfScore / (mSelfScore + mOpponentScore);
			} else {
				scoreRatio = 1;
			}
		}

		scoreRatioObject.SendMessage( "updateRatioBar", scoreRatio);
	}
}
