/*
 * Guided answer round with a fixed right answer (index 2 by default), scoring +20 for a right pick
 * and -5 for a wrong one. Each score change shows a coloured delta that slides up into place.
 * After 0.5 s the score text updates and the self share goes to the ratio bar. Start switches the
 * parent canvas to ScreenSpaceOverlay and OnDestroy restores the saved mode. Clicking the outlined
 * option moves from mask 1 to mask 2, and mask 2 leads to TeamResultGuider.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class teamGameGuider : BaseLevelBehaviour {

	public Text selfScoreText;
	public RawImage myHeadImage;
	public Image mySex;
	public Sprite manSprite;
	public Sprite womanSprite;
	public Text selfScoreAdded;
	public Text opponentScoreAdded;
	public GameObject scoreRatioObject;
	
	private Canvas mCanvas;
	public RenderMode CurrentMode;

	private int mSelfScore;
	private int mOpponentScore;

	float mStartPosY;
	float mSelfPosX;
	float mOpponentPosX;

	//显示numico
	public int varialmoney = 1000;
	public Text Txt_myMoneyNum;

	
	public int rightAnswerIndex = 2;
	public Button[] answerBtns;
	public Button[] propBtns;
	public Text[] propTexts;
	Text[] answerBtnTexts;
	public Button answerBtnOutSide;
	public Text answerTextOutSide;
	
	public Sprite rightAnswerSprite;
	public Sprite wrongAnswerSprite;
	public Sprite normalAnswerSprite;

	public GameObject MaskPlane_1;
	public GameObject MaskPlane_2;
	public GameObject MaskPlane_3;

	void setAnswerClickable(bool clickable)
	{
		for(int i=0; i<4; ++i)
		{
			answerBtns[i].enabled = clickable;
		}
	}
	
	void showRightAnswer()
	{
		answerBtns[rightAnswerIndex].image.sprite = rightAnswerSprite;
		answerBtnOutSide.image.sprite = rightAnswerSprite;
		answerBtnTexts[rightAnswerIndex].color = new Color(1f, 1f, 1f);
		answerTextOutSide.color = new Color(1f, 1f, 1f);
	}

	public void gotoMatch()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "TeamResultGuider";
		StartPageAndFinishSelf(intent);
	}

	/// <summary>
	/// A wrong click paints the clicked button wrong and the right one right, leaves the others
	/// normal, costs 5 points and keeps the buttons clickable.
	/// </summary>
	public void onAnswerClicked(int index)
	{
		if(index == rightAnswerIndex)
		{
			AudioAnswerRight();
			setAnswerClickable(false);
			showRightAnswer();
			
			updateSelfScore(20);
			
		}

		else
		{
			AudioAnswerWrong();
			for(int i=0; i<4; ++i)
			{
				if(i == index)
				{
					answerBtns[i].image.sprite = wrongAnswerSprite;
					answerBtnTexts[i].color = new Color(1.0f, 1.0f, 1.0f);
				}
				else if(i == rightAnswerIndex)
				{
					answerBtns[i].image.sprite = rightAnswerSprite;
					answerBtnTexts[i].color = new Color(1.0f, 1.0f, 1.0f);
				}
			}
			
			updateSelfScore (-5);
		}
	}

	///点击选项的外框，显示正确与否
	public void onOutSideAnswerClicked()
	{
		
		AudioAnswerRight();
		setAnswerClickable(false);
		showRightAnswer();
		
		updateSelfScore(20);
		
		MaskPlane_1.SetActive(false);
		MaskPlane_2.SetActive(true);
	}

	public void onMask2Clicked()
	{
		MaskPlane_2.SetActive(false);
		gotoMatch();

	}

	public void OnexitThisGame ()
	{
		AudioPageChange ();
		StopGame();
		Finish();
	}

	/// <summary>
	/// Restores the mode saved in Start, which also sets mCanvas.
	/// </summary>
	void OnDestroy()
	{
		if(this.gameObject != null)
		{
			mCanvas.renderMode = CurrentMode;
		}
	}
	
	//Escape
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			OnexitThisGame();
		}

	}

	// Use this for initialization
	void Start () {
		
		mSelfScore = 0;
		mOpponentScore = 0;
		mSelfPosX = selfScoreAdded.GetComponent<RectTransform>().position.x;
		mOpponentPosX = opponentScoreAdded.GetComponent<RectTransform>().position.x;
		// The delta starts 40 units below where it rests, so MoveFrom slides it upward into place.
		mStartPosY = selfScoreAdded.GetComponent<RectTransform>().position.y - 40f;
		
		mCanvas = this.GetComponentInParent<Canvas>();
		CurrentMode = mCanvas.renderMode;
		mCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

		Txt_myMoneyNum.text = Methods.FormatMoneyTextToShort (varialmoney);

		if (Variables.UserInfo.gender == PublicDataType.Man) {
			//男
			mySex.sprite = manSprite;
		} else {
			//女
			mySex.sprite = womanSprite;
		}

		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (Variables.UserInfo.headerURL, myHeadImage));

		answerBtnTexts = new Text[4];
		for(int j=0; j<4; ++j)
		{
			// The first Text child of each answer button is the label turned white on reveal.
			answerBtnTexts[j] = answerBtns[j].GetComponentsInChildren<Text>()[0];
		}
	}

	//更新分数
	public void updateSelfScore(int score)
	{
		mSelfScore += score;
		// The total is clamped at 0 but the shown delta keeps its sign: from 0, a -5 shows "-5"
		// and the score stays 0.
		mSelfScore = mSelfScore < 0 ? 0 : mSelfScore;
		string scoreText = "";
		float color_red = 0;
		float color_green = 0;
		float color_blue = 0;
		if(score > 0)
		{
			scoreText = "+"+ score;
			color_red = 0.654902f;
			color_green = 0.98039216f;
			color_blue = 0.45490196f;
		}
		else { 
			color_red = 1f;
			color_green = 0.24705882f;
			color_blue = 0.24313726f;
			scoreText = score.ToString();
		}
		selfScoreAdded.color = new Color(color_red,color_green,color_blue);
		selfScoreAdded.text = scoreText;
		selfScoreAdded.gameObject.SetActive(true);
		
		Vector3 from = new Vector3(mSelfPosX, mStartPosY, 0f);
		iTween.MoveFrom(selfScoreAdded.gameObject, from, 0.5f);
		// The delta is hidden and the score text and ratio bar update after 0.5 s, matching the
		// tween length.
		StartCoroutine(updateSelfScoreDelay());
	}
	
	IEnumerator updateSelfScoreDelay()
	{
		yield return new WaitForSeconds(0.5f);
		selfScoreAdded.gameObject.SetActive(false);
		selfScoreText.text = mSelfScore.ToString();
		updateRatioBar();
	}

	/// <summary>
	/// Sends the self share of the combined score to the ratio bar. Example: 20 against 30 gives
	/// 0.4, 20 against 0 gives 1, and 0 against 0 gives 0.5.
	/// </summary>
	private void updateRatioBar()
	{
		float ratio = 0f;
		if(mSelfScore < 0)
		{
			if(mOpponentScore >= 0)
			{
				ratio = 0f;
			}
			else
			{
				ratio = 1f - (float) mSelfScore / (float)(mOpponentScore + mSelfScore);
			}
		}
		else if(mSelfScore == 0)
		{
			if(mOpponentScore > 0)
			{
				ratio = 0f;
			}
			else if(mOpponentScore == 0)
			{
				ratio = 0.5f; 
			}
			else
			{
				ratio = 1f;
			}
		}
		else
		{
			if(mOpponentScore > 0)
			{
					ratio = (float) mSelfScore / (float)(mSelfScore + mOpponentScore); 
			}
			else
			{
					ratio = 1f; 
			}
		}

		scoreRatioObject.SendMessage("updateRatioBar", ratio);
	}
	
}
