/*
 * Runs the guided topic-selection screen. A highlight sweeps over six topic buttons, first on a
 * schedule that speeds up and then slows down, driven by a coroutine that restarts itself; after
 * that, Update moves it on at a fixed 0.4-second step. Clicking a topic makes it pending and opens
 * a purchase panel that charges money or cards. Confirming stops the sweep, plays the chosen
 * button's animation, moves the heart marker and starts a 2.5-second countdown; when it runs out,
 * the GameGuide page loads. The guide handlers turn on the tutorial mask panels one after another.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class selectGuide : BaseLevelBehaviour {
	public SelectThemeHeartController mHeartController = null;

	public GameObject[] mHeadGameObject=null;
	public GameObject[] mEndGameObject=null;

	/// <summary>
	/// Order in which the sweep visits button indices, so the highlight runs 0, 1, 2, then 5, 4, 3,
	/// and wraps; chooseTopicPosition indexes this array, not the buttons.
	/// </summary>
	private int[] ButtonRecycleIndex = {0, 1, 2, 5, 4, 3};

	//题库右上角的剩余题目数量文本
	public Text txtRoundInfo;

	//选题界面中央的全国头流数量条
	public Image sliderImage;
	public Image sliderImageInside;

	//自己购买题目界面
	public GameObject enterPnl;
	public GameObject propsInfoPnl;

	//退出界面
	public GameObject ExitPanel;

	//6个题目按键和对应的text
	public Button[] TopicButtons;
	//立即开始比赛键
	public Button selectButton;

	//自己的头像以及选手1的头像图片
	public RawImage myHeadImage;
	public Image mySex;

	public RawImage opponentHeadImage;
	public Image opponentSex;

	//贴吧表情模块（右边）
	public GameObject FacePanel;

	public GameObject ExitPanel_ForEsc;
	public Sprite manSprite;
	public Sprite womanSprite;

	public Text myMoneyTxt;
	public Text moneyForTopicTxt;

	public Sprite ActivitedTopicBg;
	public Sprite DefaultTopicBg;
	public Sprite NewActivitedBg;
	private Animator[] TopicSelectAnimators;
	private Image[] TopicButtonGbs;
	private Text[] TopicButtonText;
	private Text[] TopTopicButtonText;

	public bool isStartSilder = false;


	public int PressHomeStatus;
	private float fSelectThemeTime = -1;
	private float fSelectThemeEndTime = -1;
	/// <summary>
	/// Remaining countdown fraction, never below 0.001; at 0.001 time is up, and the sweep keeps
	/// the pending topic lit only while the value is above it.
	/// </summary>
	private float fSliderValue = -1;
	private int TopicIndexChoosed = -1;
	/// <summary>
	/// Topic clicked but not yet confirmed; SureToBuyTopic copies it into TopicIndexChoosed.
	/// </summary>
	private int TopicIndexWaitForSure = -1;
	private bool isReconnectionSuccess = true;
	private bool isTimeOver = true;
	private int roundCount = 1;
	private bool isQuestionGeted=false;
	private bool isAllowTopicChoose = true;

	private bool ReconnectionControll = false;

	//本地索引
	int LocalIndex = 0;

	private bool SendFace = false;
	private bool NormalDestory = false;

	private float exitSpanTime = 0f;

	private int chooseTopicPosition = 0;
	private int timeSpanIndex = 0;
	private int MaxCount = 0;
	private double[] timeSpan;

	private bool isStopRecycle = false;
	private bool isStartSameSpeedAnimation = false;
	private bool chooseByHuman = false;
	private int passedRound = 0;

	public void setFaceFromRight(int faceIndex)
	{
		FacePanel.SendMessage("SelectSpriteToShowFromRight", faceIndex);
	}

	/// <summary>
	/// Builds roundCount*3 shrinking delays that add up to 2.5 s; after k steps the elapsed time is
	/// sqrt(k/AnimationOneTimeSpan). With roundCount 6, AnimationOneTimeSpan is 36/12.5 = 2.88, the
	/// first delay is sqrt(1/2.88) ≈ 0.589 s and each middle delay is sqrt((i+1)/2.88) -
	/// sqrt(i/2.88). The last delay, 2.5 - sqrt(17/2.88) ≈ 0.070 s, brings the total to exactly 2.5
	/// s.
	/// </summary>
	private void timeSpanGeneration(int roundCount)
	{
		MaxCount = roundCount;
		float AnimationOneTimeSpan = (float)(1f*(roundCount*6)/12.5);

		int timeSpanLength = roundCount*3;
		timeSpan = new double[timeSpanLength];

		timeSpan[0] = Math.Sqrt(1f/AnimationOneTimeSpan);
		for(int i=1;i<timeSpanLength-1;++i)
		{
			timeSpan[i] = Math.Sqrt((i+1f)/AnimationOneTimeSpan)-Math.Sqrt((i*1f)/AnimationOneTimeSpan);
		}
		timeSpan[timeSpanLength-1] = (2.5f-Math.Sqrt((timeSpanLength-1f)/AnimationOneTimeSpan));
	}
	private void Awake()
	{
		// Sized here so Start can fill them; the loops below and ButtonRecycleIndex assume exactly
		// six buttons.
		TopicSelectAnimators = new Animator[TopicButtons.Length];
		TopicButtonGbs = new Image[TopicButtons.Length];
		TopicButtonText = new Text[TopicButtons.Length];
		TopTopicButtonText = new Text[TopicButtons.Length];

	}

	//转到新场景
	public void GotoNewPage()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "GameGuide";
		StartPageAndFinishSelf(intent);
	}
	
	/// <summary>
	/// Each run is one sweep step: it waits its delay, sets the lit button back to its resting
	/// sprite, lights the next one and starts itself again by name. Steps 0 to 17 read timeSpan
	/// forward and steps 18 to 35 read timeSpan[35 - index]. With MaxCount 6, the sweep therefore
	/// speeds up for 2.5 s and slows down for 2.5 s; after step 35 it sets
	/// isStartSameSpeedAnimation so Update can switch to the fixed-rate loop.
	/// </summary>
	private IEnumerator RecycleTheAnimation()
	{
		if(isStopRecycle)
		{
			StopCoroutine("RecycleTheAnimation");
		}
		yield return new WaitForSeconds((float)timeSpan[timeSpanIndex<=MaxCount*3-1?timeSpanIndex:MaxCount*6-1-timeSpanIndex]);
		++timeSpanIndex;
		if(ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue > 0.001f)
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
		}
		else
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = DefaultTopicBg;
		}
		chooseTopicPosition=(chooseTopicPosition+1)%6;
		if(timeSpanIndex<=MaxCount*6-1 && !isStopRecycle)
		{
			if(ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue > 0.001f)
			{
				TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
			}
			else
			{
				TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
			}
			// Started by string name so that StopCoroutine("RecycleTheAnimation") in the purchase
			// handlers can end the chain.
			StartCoroutine("RecycleTheAnimation");
		}
		else if(timeSpanIndex > MaxCount*6-1)
		{
			isStartSameSpeedAnimation = true;
		}
		else if(isStopRecycle)
		{
			StopCoroutine("RecycleTheAnimation");

		}

	}

	/// <summary>
	/// Button index where the fixed-rate loop stops; while it is -1, the loop runs until a purchase
	/// cancels it.
	/// </summary>
	private int targetTopicIndex = -1;
	/// <summary>
	/// InvokeRepeating calls this every 0.4 s. It moves the highlight like one coroutine step, and
	/// when the newly lit button equals targetTopicIndex it plays that button's selected animation
	/// and cancels its own repetition.
	/// </summary>
	private void RecycleTheAnimationInSameSpeed()
	{
		if(ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue > 0.001f)
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
		}
		else
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = DefaultTopicBg;
		}

		chooseTopicPosition=(chooseTopicPosition+1)%6;
		if(ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue > 0.001f)
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
		}
		else
		{
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
		}
		if(targetTopicIndex >= 0 && targetTopicIndex == ButtonRecycleIndex[chooseTopicPosition])
		{
			TopicSelectAnimators[targetTopicIndex].enabled = true;
			TopicSelectAnimators[targetTopicIndex].SetBool("hasSelected",true);
			NormalDestory = true;
			CancelInvoke("RecycleTheAnimationInSameSpeed");
		}

	}

	void OnEnable()
	{
		Variables.IsPlayingGame = true;
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
	}	


	void Start () 
	{
		base.Start();
		timeSpanGeneration (6);
		// Both timing fields are still -1 here, so the value is (-1 - t)/-1 = 1 + t. That is well
		// above the floor, so Update does not treat time as expired before a purchase turns on the
		// slider.
		fSliderValue = Mathf.Max((fSelectThemeEndTime-Time.timeSinceLevelLoad-exitSpanTime)/fSelectThemeTime,0.001f);
		for(int i=0;i<TopicButtons.Length;i++)
		{
			TopicSelectAnimators[i] = TopicButtons[i].GetComponent<Animator>();
			TopicSelectAnimators[i].enabled = false;
			TopicButtonGbs[i] = TopicButtons[i].GetComponent<Image>();

			Text[] textTemp= TopicButtons[i].GetComponentsInChildren<Text>();
			TopicButtonText[i]=textTemp[0];
			TopTopicButtonText[i]=textTemp[1];

		}

		fSelectThemeTime = 5f;
		fSelectThemeEndTime = Time.timeSinceLevelLoad+fSelectThemeTime;
		// Half-filled to match the 0.5 starting value that initThemeTime produces.
		sliderImage.fillAmount = 0.5f;
		sliderImageInside.fillAmount = 0.5f;
		SetUserAndRoundInfo();
		TopicButtonGbs[chooseTopicPosition].sprite = NewActivitedBg;
		StartCoroutine("RecycleTheAnimation");

	}

	private void SetUserAndRoundInfo()
	{
		//左边头像信息
		if(Variables.UserInfo.gender == PublicDataType.Man)
		{
			mySex.sprite = manSprite;
		}
		else
		{
			mySex.sprite = womanSprite;
		}

		//头像
		StartCoroutine (AsyncImageDownload.SetAsyncImageWithRawImage (Variables.UserInfo.headerURL, myHeadImage));
	}

	public void OnexitThisGame ()
	{
		AudioPageChange ();
		StopGame();
		gameOver();
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			OnexitThisGame();
		}
		// One-time switch: turns off all six topic buttons, then repeats the fixed-rate step every
		// 0.4 s after a first 0.4 s delay.
		if(isStartSameSpeedAnimation)
		{
			isStartSameSpeedAnimation = false;
			isAllowTopicChoose = false;
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
			for(int i=0;i<6;++i)
			{
				TopicButtons[i].interactable=false;
			}
			InvokeRepeating("RecycleTheAnimationInSameSpeed",0.4f,0.4f);
		}
		if(fSelectThemeTime > 0 && isStartSilder)
		{
			// Example: 1.25 s after initThemeTime, the value is (2.5 - 1.25 - 0)/5 = 0.25, so the
			// fill is 0.75; the value reaches the 0.001 floor after 2.5 s.
			fSliderValue = Mathf.Max((fSelectThemeEndTime-Time.timeSinceLevelLoad-exitSpanTime)/fSelectThemeTime,0.001f);
		
			sliderImage.fillAmount = 1 - fSliderValue;
		}

		if (fSliderValue <= 0.001f) 
		{
			selectButton.interactable = false;
			if(isTimeOver)
			{
				isTimeOver = false;
				GotoNewPage();
			}
		}
	}


	public void gameOver()
	{
		this.gameObject.GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
		Finish ();
	}

	/// <summary>
	/// Puts the countdown end half of fSelectThemeTime from now, which is 2.5 s with the 5 s set in
	/// Start, so the value starts at 0.5.
	/// </summary>
	public void initThemeTime()
	{
		fSelectThemeEndTime = Time.timeSinceLevelLoad+fSelectThemeTime/2f-0f;
	}

	//点击购买题目之后出现的按钮界面
	public Image bigIcon;
	public Sprite chooseCard;
	public Sprite Money;
	public GameObject Moneyplane;
	public GameObject Cardplane;
	public Text OwnerCardCount;
	public bool ischooseByCard;
	public int viralMoney = 1000;
	public int viralCard = 0;
	/// <summary>
	/// Number of confirmed purchases; each one raises the cost of the next.
	/// </summary>
	public int clickCount = 0;
	/// <summary>
	/// Money is used when viralCard is below clickCount + 1, otherwise cards. The money price is 20
	/// × (clickCount + 1), so the first purchase shows "X 20" and the second "X 40"; the card cost
	/// shown is clickCount + 1.
	/// </summary>
	public void ShowEnterPnl()
	{
		AudioShowDialog();
		if(viralCard<clickCount+1)
		{
			ischooseByCard=false;
			Moneyplane.SetActive (true);
			Cardplane.SetActive (false);
			bigIcon.sprite=Money;
			myMoneyTxt.GetComponent<Text>().text = viralMoney.ToString();
			moneyForTopicTxt.GetComponent<Text>().text = "X "+(20 * (clickCount+1));


			enterPnl.SetActive(true);
			//判断能否购买题目
			if(viralMoney < 20 * (ArenaRecord.GoldSelectCount+1))
			{
				selectButton.interactable = false;
			}
			else
			{
				selectButton.interactable = false;
			}

		}
		else{
			ischooseByCard=true;
			Moneyplane.SetActive (false);
			Cardplane.SetActive (true);
			OwnerCardCount.text=viralCard.ToString();

			bigIcon.sprite=chooseCard;
			moneyForTopicTxt.text = "X "+(clickCount+1);
			enterPnl.SetActive(true);
		
		}
	}
	
	//点击购买题目之后，隐藏的按钮界面
	public void HideEnterPnl()
	{
		enterPnl.SetActive(false);
	}

	//购买题目时候的提示界面（说明表情和回音的价值）
	public void ShowPropsInfo()
	{
		propsInfoPnl.SetActive(true);
	}
	
	public void HidePropsInfo()
	{
		propsInfoPnl.SetActive(false);
	}

	//处理topic被点击的行为，按键时候的翻转动画
	public void TopicClicked(int index)
	{
		AudioClickSound();
		TopicIndexWaitForSure = index;
		TopicButtonGbs[TopicIndexWaitForSure].sprite = ActivitedTopicBg;
		ShowEnterPnl();
		HidePropsInfo();

	}

	public GameObject maskPanel_1;
	public GameObject maskPanel_2;
	public GameObject maskPanel_3;
	public GameObject maskPanel_4;
	public GameObject maskPanel_5;
	public GameObject maskPanel_6;

	/// <summary>
	/// Tutorial version of TopicClicked: it always picks button 2 and moves the guide from mask 4
	/// to mask 5.
	/// </summary>
	public void TopicGuideClicked()
	{
		AudioClickSound();
		TopicIndexWaitForSure = 2;
		TopicButtonGbs[TopicIndexWaitForSure].sprite = ActivitedTopicBg;
		ShowEnterPnl();
		HidePropsInfo();
		maskPanel_4.SetActive(false);
		maskPanel_5.SetActive(true);
		
	}

	/// <summary>
	/// Closes the purchase panel but keeps the pending topic.
	/// </summary>
	public void OnCloseClick()
	{
		AudioClickSound();
		HideEnterPnl();
		ShowPropsInfo();
	}
	
	//确定购买题目
	public void SureToBuyTopic()
	{
		AudioClickSound();

		// isStopRecycle stops a sweep step that is already waiting from lighting a button or
		// restarting, and the stop and cancel calls below end both sweep modes.
		isStopRecycle = true;
		initThemeTime ();										// 定义倒计时按键的时间
		isStartSilder = true;
		StopCoroutine ("RecycleTheAnimation");					//定义题库滚动动画
		if (IsInvoking ("RecycleTheAnimationInSameSpeed")) 
		{
			CancelInvoke("RecycleTheAnimationInSameSpeed");
		}
		TopicIndexChoosed = TopicIndexWaitForSure;				//定义被选中的题

		//把其他的播放动画都关了		定义各个topic按键
		for(int i=0;i<6;i++)
		{ 
			TopicSelectAnimators[i].enabled = false;
			TopicSelectAnimators[i].SetBool("hasSelected",false);
			TopicButtonGbs[i].sprite = DefaultTopicBg;
			TopicButtonText[i].color = new Color(50f/255f,50f/255f,50f/255f);
		}
		if(TopicIndexWaitForSure != -1)
		{
			TopicSelectAnimators[TopicIndexWaitForSure].enabled = true;			//定义被选中的题动画播放
			TopicSelectAnimators[TopicIndexWaitForSure].SetBool("hasSelected",true);	
			TopicButtons[TopicIndexWaitForSure].enabled = false;

			// mEndGameObject is indexed by button index, so it needs an entry for each of the six
			// topics.
			mHeartController.move (mHeadGameObject [1].transform.position, mEndGameObject [TopicIndexChoosed].transform.position);
		}
		for(int i=0;i<6;i++)				//定义按键状态
		{ 
			if(i!=TopicIndexChoosed)
			{
				TopicButtons[i].enabled = true;
			}
		}
		
		TopicButtons[TopicIndexWaitForSure].enabled = false;
		
		HideEnterPnl();												//隐藏那个显示道具的表情panel
		
		ShowPropsInfo();											//显示import props panel	
		clickCount += 1;
	}

	/// <summary>
	/// Same confirmation as SureToBuyTopic, with the tutorial moving from mask 5 to mask 6.
	/// </summary>
	public void SureToBuyGuiderTopic()
	{
		AudioClickSound();
		maskPanel_5.SetActive(false);
		maskPanel_6.SetActive(true);

		isStopRecycle = true;
		initThemeTime ();										// 定义倒计时按键的时间
		isStartSilder = true;
		StopCoroutine ("RecycleTheAnimation");					//定义题库滚动动画
		CancelInvoke("RecycleTheAnimationInSameSpeed");
		
		TopicIndexChoosed = TopicIndexWaitForSure;				//定义被选中的题
		
		//把其他的播放动画都关了		定义各个topic按键
		for(int i=0;i<6;i++)
		{ 
			TopicSelectAnimators[i].enabled = false;
			TopicSelectAnimators[i].SetBool("hasSelected",false);
			TopicButtonGbs[i].sprite = DefaultTopicBg;
			TopicButtonText[i].color = new Color(50f/255f,50f/255f,50f/255f);
		}
		if(TopicIndexWaitForSure != -1)
		{
			TopicSelectAnimators[TopicIndexWaitForSure].enabled = true;			//定义被选中的题动画播放
			TopicSelectAnimators[TopicIndexWaitForSure].SetBool("hasSelected",true);	
			TopicButtons[TopicIndexWaitForSure].enabled = false;
			
			mHeartController.move (mHeadGameObject [1].transform.position, mEndGameObject [TopicIndexChoosed].transform.position);
		}
		for(int i=0;i<6;i++)				//定义按键状态
		{ 
			if(i!=TopicIndexChoosed)
			{
				TopicButtons[i].enabled = true;
			}
		}
		
		TopicButtons[TopicIndexWaitForSure].enabled = false;
		
		HideEnterPnl();												//隐藏那个显示道具的表情panel
		
		ShowPropsInfo();											//显示import props panel	
		clickCount += 1;
	}

	/// <summary>
	/// Masks advance in order: 1 to 2 here, 2 to 3 through disableMask_2's delayed coroutines, 3 to
	/// 4 below, 4 to 5 in TopicGuideClicked and 5 to 6 in SureToBuyGuiderTopic.
	/// </summary>
	public void disableMask_1()
	{
		maskPanel_1.SetActive(false);
		maskPanel_2.SetActive(true);
	}

	public void disableMask_2()
	{
		maskPanel_2.SetActive(false);
		StartCoroutine("startOtherSide");
	}

	public void disableMask_3()
	{
		maskPanel_3.SetActive(false);
		maskPanel_4.SetActive(true);
	}

	/// <summary>
	/// 0.5 s after mask 2 closes, asks FacePanel to show the guide face; startTirdMask then shows
	/// mask 3 0.8 s later.
	/// </summary>
	IEnumerator startOtherSide()
	{
		yield return new WaitForSeconds(0.5f);
		FacePanel.SendMessage("SelectGuideSpriteToShowFromRight");
		StartCoroutine("startTirdMask");
	}

	IEnumerator startTirdMask()
	{
		yield return new WaitForSeconds(0.8f);
		maskPanel_3.SetActive(true);
	}

}
