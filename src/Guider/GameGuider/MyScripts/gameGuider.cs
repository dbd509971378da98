/*
 * Runs a scripted tutorial question with four answer buttons, one outside answer button, a score
 * popup and a score-ratio bar. A correct pick disables the buttons, marks the right answer and
 * adds 20. A wrong pick marks the picked and the right buttons and subtracts 5. Each change shows
 * a coloured popup that slides in from 40 units below; after 0.5 s the popup hides, the total
 * updates and a ratio goes to scoreRatioObject. Mask panels 1 to 3 are stepped through in turn,
 * and the canvas render mode is switched in Start and restored in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 引导
/// </summary>

public class gameGuider : BaseLevelBehaviour
{
    public Button[] answerBtns;
	public Button[] propBtns;
	public Text[] propTexts;
	private Text[] answerBtnTexts;
	public Button answerBtnOutSide;
	public Text answerTextOutSide;
    public Text Txt_myMoneyNum;
    public Sprite rightAnswerSprite;
    public Sprite wrongAnswerSprite;
    public Sprite normalAnswerSprite;
	public GameObject MaskPlane_1;
	public GameObject MaskPlane_2;
	public GameObject MaskPlane_3;
	
	// solve the prblem of displaying not correctly in Editor
	private Canvas mCanvas;
	/// <summary>
	/// Holds the canvas render mode found in Start, which OnDestroy puts back.
	/// </summary>
	public RenderMode CurrentMode;
    private int _mSelfScore;
    /// <summary>
    /// Only set to 0 in Start and changed nowhere on this page, so the bar reflects the player's
    /// score alone.
    /// </summary>
    private int _mOpponentScore;

    public Text selfScoreText; //我的分数
    public RawImage myHeadImage;
    public Image mySex;
    //性别头像
    public Sprite manSprite;
    public Sprite womanSprite;
	//显示某玩家得分正值、负值
    public Text selfScoreAdded;
    public Text opponentScoreAdded;
    //终极进度条
    public GameObject scoreRatioObject;

    /// <summary>
    /// The popup's start point for the score animation, captured in Start from the popups'
    /// positions.
    /// </summary>
    private  float mStartPosY;
    private  float mSelfPosX;
    private  float mOpponentPosX;
	
	//变成元的数据
	public int varialmoney = 1000;  // 奖金部分的数据传入
	
	/// <summary>
	/// Index into answerBtns and answerBtnTexts, so it must be 0 to 3.
	/// </summary>
	public int rightAnswerIndex = 2; // 每道题的正确答案


    /// <summary>
    /// Set ClickAble
    /// </summary>
    /// <param name="clickable"></param>
    void setAnswerClickable(bool clickable)
    {
        // Loops over a fixed four buttons, so answerBtns needs at least four entries.
        for (int i = 0; i < 4; ++i)
        {
            answerBtns[i].enabled = clickable;
        }
    }
    /// <summary>
    /// 正确答案改变图片
    /// </summary>
    void showRightAnswer()
    {
        answerBtns[rightAnswerIndex].image.sprite = rightAnswerSprite;
		answerBtnOutSide.image.sprite = rightAnswerSprite;
		answerBtnTexts[rightAnswerIndex].color = new Color(1,1,1);
		answerTextOutSide.color = new Color(1,1,1);
    }
	//进入匹配界面
	public void gotoMatch()
	{
		Variables.isNormalToLabberResult = true;
		
		LevelIntent nextIntent = new LevelIntent();
		nextIntent.NewPageName = "HighLadderMatchPage";
		// Passed as a long literal, so the parameter carries a long value.
		nextIntent.AddParams("opponent_id",-1L);
		//进入匹配界面
		StartPageAndFinishSelf(nextIntent);
	}
    
	/// <summary>
	/// 按钮单击响应
	/// </summary>
	/// <param name="index"></param>
    public void onAnswerClicked(int index)
    {
       
            // A wrong pick leaves the buttons enabled, so each further wrong click subtracts 5
            // again. updateSelfScore keeps the total from going below 0.
            if (index == rightAnswerIndex)
            {
                AudioAnswerRight();
                setAnswerClickable(false);
                showRightAnswer();
                updateSelfScore(20);
            }
            else
            {
                AudioAnswerWrong();
                // Only the picked button and the right button change; the other two keep their
                // look.
                for (int i = 0; i < 4; ++i)
                {
                    if (i == index)
                    {
                        answerBtns[i].image.sprite = wrongAnswerSprite;
                        answerBtnTexts[i].color = new Color(1, 1, 1);
                    }
                    else if (i == rightAnswerIndex)
                    {
                        answerBtns[i].image.sprite = rightAnswerSprite;
                        answerBtnTexts[i].color = new Color(1, 1, 1);
                    }
                }
                updateSelfScore(-5);
            }
        
    }
    /// <summary>
    /// 点击全部紧随其后的文本按钮响应正确的点击
    /// </summary>
    public void onOutSideAnswerClicked()
    {
        AudioAnswerRight();
        setAnswerClickable(false);
        showRightAnswer();
        updateSelfScore(20);
		// Moves the tutorial from the first mask panel to the second; onMask2Clicked moves it on
		// to the third.
		MaskPlane_1.SetActive(false);
		MaskPlane_2.SetActive(true);
    }
	public void onMask2Clicked()
	{
		MaskPlane_2.SetActive(false);
		MaskPlane_3.SetActive(true);
	}
	//按钮退出
    public void OnexitThisGame()
    {
        AudioPageChange();
        StopGame();
        Finish();
    }

    void OnDestroy()
    {
        // Puts back the render mode saved in Start, undoing the overlay switch made there.
        if (gameObject != null)
        {
            mCanvas.renderMode = CurrentMode;
        }

    }

    void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnexitThisGame();
        }
        
    }
    

    void Start()
    {
		
        _mSelfScore = 0;
        _mOpponentScore = 0;
        mSelfPosX = selfScoreAdded.GetComponent<RectTransform>().position.x;
        mOpponentPosX = opponentScoreAdded.GetComponent<RectTransform>().position.x;
        // The popup animation starts 40 units below its resting height.
        mStartPosY = selfScoreAdded.GetComponent<RectTransform>().position.y - 40;


		mCanvas = GetComponentInParent<Canvas>();
		CurrentMode = mCanvas.renderMode;
		// Forces screen-space overlay while this page is up; the old mode is kept for OnDestroy.
		mCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
		Txt_myMoneyNum.text = Methods.FormatMoneyTextToShort(varialmoney);
		
        if (Variables.UserInfo.gender == PublicDataType.Man)
        {
            mySex.sprite = manSprite;
        }
        else
        {
            mySex.sprite = womanSprite;
        }

		StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(Variables.UserInfo.headerURL,myHeadImage));

        // Caches the first Text under each answer button. This must run before any answer click,
        // since the click handlers recolour these texts.
        answerBtnTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            answerBtnTexts[i] = answerBtns[i].GetComponentsInChildren<Text>()[0];
        }

    }


    /// <summary>
    /// 增加自己的分数并增加动画
    /// </summary>
    /// <param name="score"></param>
    public void updateSelfScore(int score)
    {
        // Example: a total of 0 and a score of -5 give -5, which is clamped to 0, while the popup
        // still shows "-5" in red.
        _mSelfScore += score;
        _mSelfScore= _mSelfScore<0?0:_mSelfScore;
        string scoreString;
        float red = 1.0f, green = 0, blue = 0;
        // A positive change shows "+n" in green; zero and negative changes show the plain number
        // in red.
        if (score > 0)
        {
            scoreString = "+" + score.ToString();
            red = 167.0f / 255.0f;
            green = 250.0f / 255.0f;
            blue = 116.0f / 255.0f;
        }
        else
        {
            red = 255.0f / 255.0f;
            green = 63.0f / 255.0f;
            blue = 62.0f / 255.0f;
            scoreString = score.ToString();
        }
        selfScoreAdded.color = new Color(red, green, blue);
        selfScoreAdded.text = scoreString;
        selfScoreAdded.gameObject.SetActive(true);
        Vector3 localPosition = new Vector3(mSelfPosX, mStartPosY, 0f);
        // MoveFrom animates from the lower point back to the popup's current position over 0.5 s,
        // which matches the delay before the popup is hidden.
        iTween.MoveFrom(this.selfScoreAdded.gameObject, localPosition, 0.5f);

        StartCoroutine(updateSelfScoreDelay());
    }
	/// <summary>
	/// 当改变答案后会出入的自身数据变化
	/// </summary>
    IEnumerator updateSelfScoreDelay()
    {
        yield return new WaitForSeconds(0.5f);
        selfScoreAdded.gameObject.SetActive(false);
        selfScoreText.text = _mSelfScore.ToString();
        updateRatioBar();
    }

    /// <summary>
    /// Computes the player's share of the bar, from 0 to 1. Both scores at zero give 0.5, and a
    /// positive own score against a non-positive opponent gives 1. Both positive gives
    /// self/(self+opponent), so 20 and 30 give 0.4. Both negative uses 1 - self/(self+opponent), so
    /// -10 and -30 give 0.75.
    /// </summary>
    private void updateRatioBar()
    {
        float len = 0;
        if (_mSelfScore < 0)
        {
			if(_mOpponentScore >= 0)
			{
				len = 0;
			}
			else
			{
				len =  1.0f - (float)_mSelfScore / (float)(_mOpponentScore + _mSelfScore);
			}
        }
        else if (_mSelfScore == 0)
        {
			if(_mOpponentScore > 0)
			{
				len = 0;
			}
            else if (_mOpponentScore == 0)
            {
                len = 0.5f;
            }
            else
            {
                len =1.0f;
            }
        }
        else
        {
            if (_mOpponentScore > 0)
            {
                len = (float)_mSelfScore / (float)(_mSelfScore + _mOpponentScore);
            }
            else
            {
                len = 1.0f;
            }
        }
		// SendMessage calls an updateRatioBar method on the components of scoreRatioObject with
		// len; if no component has that method, Unity logs an error.
		scoreRatioObject.SendMessage("updateRatioBar",len);
    }
}
