/*
 * Runs the theme-selection screen of a ladder battle round. Six topic buttons are filled from this
 * round's slice of ArenaRecord.BattleTopics, and a highlight circles them while a five-second
 * countdown runs; before time runs out the player may pay gold or cards to pick a topic. Handlers
 * registered with LongConnectionManager only store each reply and raise a flag under a lock, and
 * Update applies that reply to the UI. When the countdown ends, the side with
 * Variables.IsFatherUser sends the topic request at once, and the other side sends it after eight
 * seconds. The question reply fills ArenaRecord.RoundQuestionList and names the target button, and
 * the answer page opens either at once or when the highlight reaches that button. Leaving by
 * Escape, a network failure or a long pause records empty rounds and opens the result page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LitJson;


/// <summary>
/// Derives from BaseLevelBehaviour, whose Start, StartPageAndFinishSelf, StopGame and audio helpers
/// it calls.
/// </summary>
public class SelectThemeBehaviourScript : BaseLevelBehaviour {
    

    //飞行心状态控制器
    public SelectThemeHeartController mHeartController;
    //头像gameObject
    public GameObject[] mHeadGameObject;

    //尽头gameObject
    public GameObject[] mEndGameObject;

#region 语言脚本
    //以下是需要根据游戏中文本更改语言的地方
    //显示回合数的text
    public Text txtRoundInfo;
    //主题选择时显示时间的图片
    public Image sliderImage;

    //点击主题后弹出的面板
    public GameObject enterPnl;
    //道具信息面板
    public GameObject propsInfoPnl;

    //主题按钮
    public Button[] TopicButtons;

    //主题选择按钮
    public Button selectButton;



    //个人头像
    public RawImage myHeadImage;
    //个人性别
    public Image mySex;


    //对手头像
    public RawImage opponentHeadImage;
    //对手性别
    public Image opponentSex;


    /// <summary>
    /// Receives SelectSpriteToShowFromRight messages carrying a face index, both from the robot
    /// face timer and from opponent face replies.
    /// </summary>
    public GameObject FacePanel;

#endregion

    /// <summary>
    /// Gender icons chosen in SetUserAndRoundInfo from PublicDataType.Man, with every other value
    /// falling to womanSprite.
    /// </summary>
    public Sprite manSprite;
    public Sprite womanSprite;





    public GameObject ExitPanel;

    //退出自身
    public GameObject ExitPanel_ForEsc;


    
    
    
    //倒计时部分 **********************************开始******************************
    //记录剩余时间
    private float fSelectThemeTime = -1;
    /// <summary>
    /// Level-time moment at which the countdown reaches zero; it is set in Start and pushed forward
    /// again by initThemeTime.
    /// </summary>
    private float fSelectThemeEndTime = -1;
    /// <summary>
    /// Remaining fraction of the countdown, floored at 0.001 by Update, which treats that floor as
    /// time up. It is -1 until the first Update computes it.
    /// </summary>
    float fSliderValue = -1;
    //倒计时部分 **********************************结束******************************
    
    private Animator[] TopicSelectAnimators;


    /// <summary>
    /// Background images of the topic buttons; the highlight loops repaint them with the three
    /// sprites below.
    /// </summary>
    private UnityEngine.UI.Image[] TopicButtonGbs;

    /// <summary>
    /// Sprite roles: DefaultTopicBg for an idle button, NewActivitedBg for the button under the
    /// moving highlight, and ActivitedTopicBg for the button awaiting purchase confirmation while
    /// the countdown still runs.
    /// </summary>
    public Sprite ActivitedTopicBg;
    public Sprite DefaultTopicBg;
    public Sprite NewActivitedBg;



    /// <summary>
    /// Order in which the highlight visits button indices: 0, 1, 2, then 5, 4, 3, then back to 0.
    /// chooseTopicPosition indexes this array, not the buttons directly.
    /// </summary>
    private int[] ButtonRecycleIndex = new int[] { 0, 1, 2, 5, 4, 3 };





    /// <summary>
    /// First and second child Text of each button, filled with the topic name and the parent theme
    /// name.
    /// </summary>
    private Text[] TopicButtonText;
    private Text[] TopTopicButtonText;




    //我的钱
    public Text myMoneyTxt;
    //此题金币
    public Text moneyForTopicTxt;
    /// <summary>
    /// Reply to a gold or card pick, handed from OnSlectTopicWithMoneyReplay to Update under
    /// LockObject.
    /// </summary>
    private JsonData TopicGoldResponseData;
    private bool isTopicGoldResponse = false;


    /// <summary>
    /// TopicIndexChoosed is the confirmed pick from either side (-1 for none).
    /// TopicIndexWaitForSure is the button whose purchase panel is open.
    /// </summary>
    private int TopicIndexChoosed = -1;
    private int TopicIndexWaitForSure = -1;
    public bool isPressEsc = false;
    public bool setDialog = false;

    //防止按主页键后返回不显示错误界面的情况。
    public int PressHomeStatus = 0;

    //设置按钮的激活状态必须使用的对象锁
    private object LockObject = new object();
    //设置全局Json数据用到的对象锁
    private object LockGoAnswer = new object();
    //表情反馈的对象锁
    private object LockFaced = new object();
    //按ESC返回的对象锁
    private object LockEscPress = new object();
    //停止动画的对象锁
    private object LockStopReycle = new object();


    /// <summary>
    /// Question reply handed from OnSelectTopicReply to Update under LockGoAnswer.
    /// </summary>
    private JsonData TopicAnswerResponseData;
    private bool isQuestionGeted = false;
    private bool isReconnectionSuccess = true;
    //判断网络是否已经断开的标记
    private bool EnableNetWorkStatus = true;
    //是否允许选择按钮
    private bool isAllowTopicChoose = true;
    /// <summary>
    /// Button the server's question group belongs to; the same-speed highlight stops only once it
    /// lands here.
    /// </summary>
    private int targetTopicIndex = -1;
    /// <summary>
    /// One-shot guard so the time-up branch in Update sends or schedules the topic request once per
    /// countdown. initThemeTime re-arms it.
    /// </summary>
    private bool isTimeOver = true;
    //连接管理对象
    private bool ReconnectionControll = false;
    /// <summary>
    /// Connection singleton fetched in Awake; its handlers are registered before OnEnable and Start
    /// use it.
    /// </summary>
    LongConnectionManager ConnectManager;
    //需要请求数据的次数
    private int ReQuestNum = 0;
    /// <summary>
    /// Parent topic and topic index of the last random pick, kept so a retry can avoid repeating
    /// that index.
    /// </summary>
    private int ParenttopicId = 0;
    //重连不成功做的标识
    private int ReQuestTopicId = -1;
    /// <summary>
    /// Face index from an opponent face reply, shown by Update when SendFace is raised under
    /// LockFaced.
    /// </summary>
    private bool SendFace = false;
    private int LocalIndex = 0;
    /// <summary>
    /// Set before every planned page change so OnDestroy does not send the battle-finish message.
    /// </summary>
    private bool NormalDestory = false;
    private int currentRound = 1;
    /// <summary>
    /// Pause bookkeeping: time of pausing, seconds spent away, and countdown seconds left when
    /// paused. outTimeFlag blocks the time-up branch once the exit dialog has been raised.
    /// </summary>
    private DateTime exitTime;
    private float exitSpanTime = 0;
    private float endingTimeRecord = 0;
    private bool outTimeFlag = false;
    private int roundCount = 1;
    //当前回合主题
    private System.Collections.ArrayList CurrentRoundTopicList = null;
    /// <summary>
    /// Current slot in ButtonRecycleIndex, advanced modulo 6 by both highlight loops.
    /// </summary>
    private int chooseTopicPosition = 0;
    /// <summary>
    /// timeSpanIndex counts accelerating-highlight steps, and MaxCount, set by timeSpanGeneration,
    /// bounds them at MaxCount*6.
    /// </summary>
    private int timeSpanIndex = 0;
    private int MaxCount;
    private double[] timeSpan;
    /// <summary>
    /// isStopRecycle ends the accelerating loop at its next step. isStartSameSpeedAnimation tells
    /// Update to start the fixed-pace loop.
    /// </summary>
    private bool isStopRecycle = false;
	private bool  isStartSameSpeedAnimation = false;
    /// <summary>
    /// Raised by any gold-pick reply; when set, questions lead straight to the answer page instead
    /// of waiting for the highlight to land.
    /// </summary>
    private bool chooseByHuman = false;
    //已经完成了的回合数
    private int passedRound = 0;
    

    /// <summary>
    /// Shows a face on the right side of FacePanel by message.
    /// </summary>
    public void setFaceFromRight(int faceIndex){
        FacePanel.SendMessage ("SelectSpriteToShowFromRight", faceIndex);
    }

    /// <summary>
    /// Plays one to five robot faces (Random.Range excludes 6) inside a two-second window that
    /// starts after a two-second wait. Each face gets a slot of 2/faceCount seconds and a random
    /// offset of 0.1 to 0.9 of a slot. Example: with 4 faces the slot is 0.5 s, and i=2 with a draw
    /// of 3 fires at 0.5*2.3 = 1.15 s.
    /// </summary>
    IEnumerator setRobotFace(){
        int faceCount = UnityEngine.Random.Range(1, 6);
        float sperate = 2.0f / faceCount;
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < faceCount; i++) {
            float invokeTime = sperate * (i + UnityEngine.Random.Range(1, 10) * 0.1f);
            Invoke ("InvokedRobortFaceSend", invokeTime);
        }

    }


    /// <summary>
    /// randomValue is one of the ten steps 0, 0.1 ... 0.9, and each threshold picks a face from the
    /// band it falls in. In the first round, or when the last score is neither -1 nor 1, low values
    /// give face 0 most of the time. A last score of -1 or 1 uses its own spread of faces.
    /// </summary>
    void InvokedRobortFaceSend(){
        float randomValue = 0.1f * UnityEngine.Random.Range(0, 10);
        if (passedRound==0) {
            if (randomValue < 0.8) {
                setFaceFromRight(0);
            } else if (randomValue < 0.9) {
                setFaceFromRight(4);
            } else {
                setFaceFromRight(7);
            }
        }else if(FightResult.getLastRoundScore()==-1){
            if (randomValue < 0.3) {
                setFaceFromRight(0);
            } else if (randomValue < 0.4) {
                setFaceFromRight(2);
            } else if (randomValue < 0.7) {
                setFaceFromRight(4);
            } else if (randomValue < 0.9) {
                setFaceFromRight(7);
            } else {
                setFaceFromRight(8);
            }
        }else if(FightResult.getLastRoundScore()==1){
            if (randomValue < 0.1) {
                setFaceFromRight(1);
            } else if (randomValue < 0.2) {
                setFaceFromRight(2);
            } else if (randomValue < 0.4) {
                setFaceFromRight(3);
            } else if (randomValue < 0.6) {
                setFaceFromRight(5);
            } else if (randomValue < 0.7) {
                setFaceFromRight(6);
            } else if (randomValue < 0.8) {
                setFaceFromRight(8);
            } else {
                setFaceFromRight(9);
            }
        }else{
            if (randomValue < 0.8) {
                setFaceFromRight(0);
            } else if (randomValue < 0.9) {
                setFaceFromRight(4);
            } else {
                setFaceFromRight(7);
            }
        }
    }


    /// <summary>
    /// Builds 3*roundCount step delays for a highlight that speeds up as if under constant
    /// acceleration from rest. Step i lasts sqrt((i+1)/a) - sqrt(i/a), and the last step is trimmed
    /// so all steps sum to 2.5 s. Example with roundCount 6: a = 36/12.5 = 2.88 and there are 18
    /// steps. The first delay is sqrt(1/2.88) ≈ 0.59 s, and the last is 2.5 - sqrt(17/2.88) ≈ 0.07
    /// s.
    /// </summary>
    private void timeSpanGeneration(int roundCount){
        MaxCount = roundCount;
        float acceleration = 1.0F * roundCount * 6 / 12.5f;
        int spanCount = roundCount * 3;
        timeSpan = new double[spanCount];
        timeSpan[0] = System.Math.Sqrt(1.0F / acceleration);
        for (int i = 1; i < spanCount - 1; i++){
            timeSpan[i] = (System.Math.Sqrt((double)(1.0F * (i + 1) / acceleration)) - System.Math.Sqrt((double)(1.0F * i / acceleration)));
        }
        timeSpan[spanCount - 1] = 2.5 - System.Math.Sqrt((double)(1.0F * (spanCount-1) / acceleration));
    }

    //home键的处理 
    void OnApplicationPause(bool paused) { //OnApplicationPause
        // On pause, stores the wall-clock time and the countdown seconds still left.
        if (paused) {
            exitTime = DateTime.Now;
            endingTimeRecord = (fSelectThemeEndTime - Time.timeSinceLevelLoad);
        } else {
            // On resume, compares the time spent away with what was left. Example: 3 s left and 4
            // s away raises the exit dialog, while 1 s away continues with the countdown 1 s
            // shorter, because Update subtracts exitSpanTime.
            exitSpanTime = (float)(DateTime.Now - exitTime).TotalSeconds;
            if (exitSpanTime > endingTimeRecord) {
                outTimeFlag = true;
                StopAllCoroutines();
                Dialog.Create(this).SetContent("由于您中途离开了对战, 即将进入结算页").SetPositiveText("确定").SetPositiveAction(
                    delegate() {
                        OnexitThisGame();
                    }).Show();
            } else {
                outTimeFlag = false;
            }
        }
    }

    //增 20150619
    void Awake() {
        // Routes replies from the connection to this screen's handlers. The arrays are sized from
        // TopicButtons, while later loops and ButtonRecycleIndex assume six buttons.
        ConnectManager = LongConnectionManager.GetInstance();
        ConnectManager.AddHandler(210, OnSelectTopicReply);
        ConnectManager.AddHandler(214, OnSlectTopicWithMoneyReplay);
        ConnectManager.AddHandler(212, OnFaceReply);
        ConnectManager.AddHandler(808, OnKeepAlive);
        TopicSelectAnimators = new Animator[TopicButtons.Length];

        TopicButtonGbs = new UnityEngine.UI.Image[TopicButtons.Length];

        TopicButtonText = new Text[TopicButtons.Length];
        TopTopicButtonText = new Text[TopicButtons.Length];
        CurrentRoundTopicList = new System.Collections.ArrayList(TopicButtons.Length);

    }


    //延时跳转
    IEnumerator WaitForNewPage() {
        // Locks the buttons, waits one second, then opens the answer page.
        for (int i = 0; i < 6; i++) {
            TopicButtons[i].interactable = false;
        }
        yield return new WaitForSeconds(1.0f);
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "HighLadderAnswerPage";
        StartPageAndFinishSelf(intent);
    }

    /// <summary>
    /// Started after every topic request and stopped when a good question reply or a purchase
    /// arrives. If it is not stopped within six seconds it raises the exit dialog.
    /// </summary>
    IEnumerator WaitForNetWordExit() {
        yield return new WaitForSeconds(6.0f);
        Dialog.Create(this).SetContent("由于网络错误, 即将进入结算页").SetPositiveAction(delegate() { OnexitThisGame(); }).Show();
    }

    /// <summary>
    /// Path for the side without Variables.IsFatherUser: after eight seconds it sends the request
    /// itself if the network is up.
    /// </summary>
    IEnumerator WaitForOtherSideNetWork() {
        yield return new WaitForSeconds(8.0f);
        if (DeviceUtils.IsNetworkAvailable()) {
            SendSelectTopicRequest();
        } else {
            NetWorkAttention.Create().Show();
        }
    }


    //InvokeRepeat调用此方法
    private void GetNetWorkStatusByTimeSpan() {
        // Shows the warning only when the network goes from available to unavailable. It does this
        // by comparing with the state recorded on the previous tick.
        if (!DeviceUtils.IsNetworkAvailable() && EnableNetWorkStatus) {
            NetWorkAttention.Create().Show();
            isReconnectionSuccess = false;
        }
        //重新记录网络状态
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
    }

    /// <summary>
    /// Sends once the network is back, then cancels its own repeating invoke so only one request
    /// goes out.
    /// </summary>
    private void ReSendSelectTopicRequest() {
        if (DeviceUtils.IsNetworkAvailable()) {
            SendSelectTopicRequest();
            CancelInvoke("ReSendSelectTopicRequest");
        }
    }

    IEnumerator RecycleTheAnimation() {
        // Uses the delays forwards for steps 0-17 and mirrored (35 - index) for steps 18-35, so
        // the highlight speeds up and then slows down over 36 steps. That is six laps taking 2 ×
        // 2.5 s, matching the five-second countdown.
        yield return new WaitForSeconds((float)timeSpan[timeSpanIndex <= MaxCount * 3 - 1 ? timeSpanIndex : MaxCount * 6 - 1 - timeSpanIndex]);
        timeSpanIndex++;
        // Repaints the slot being left: it keeps the confirmation sprite if it is the pending
        // purchase and time remains, and otherwise goes back to the idle sprite.
        if (ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue>0.001f) {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
        } else {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = DefaultTopicBg;
        }
        chooseTopicPosition = (chooseTopicPosition + 1) % 6;
        lock (LockStopReycle) {
            // After step 35 the flag hands over to the fixed-pace loop started in Update, and a
            // stop request ends the chain instead.
            if (timeSpanIndex <= MaxCount * 6 - 1 && !isStopRecycle) {
                if (ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue>0.001f) {
                    TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
                } else {
                    TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
                }
                StartCoroutine("RecycleTheAnimation");
            } else if (timeSpanIndex > MaxCount * 6 - 1) {
				isStartSameSpeedAnimation = true;
			} else if (isStopRecycle) {
                StopCoroutine("RecycleTheAnimation");
            }
        }
    }


	/// <summary>
	/// Called every 0.4 s after the accelerating loop ends. It moves the highlight one slot and, on
	/// landing on targetTopicIndex, plays the selected animation and opens the answer page.
	/// </summary>
	private void RecycleTheAnimationInSameSpeed() {
        //动画下标变化
        if (ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue>0.001f) {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
        } else {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = DefaultTopicBg;
        }
        chooseTopicPosition = (chooseTopicPosition + 1) % 6;

        //动画处理
        if (ButtonRecycleIndex[chooseTopicPosition] == TopicIndexWaitForSure && fSliderValue>0.001f) {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = ActivitedTopicBg;
        } else {
            TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
        }

        if (targetTopicIndex >= 0 && targetTopicIndex == ButtonRecycleIndex[chooseTopicPosition]) {
            TopicSelectAnimators[targetTopicIndex].enabled = true;
            TopicSelectAnimators[targetTopicIndex].SetBool("hasSelected", true);
            NormalDestory = true;
            StartCoroutine(WaitForNewPage());
            CancelInvoke("RecycleTheAnimationInSameSpeed");
        }
    }


    /// <summary>
    /// ReconnectionControll is only set here.
    /// </summary>
    public void OnKeepAlive(JsonData jsonData) {
        Toast.Show("Reconnection Success");
        ReconnectionControll = true;
    }


    /// <summary>
    /// Marks a game as running. If the network or connection is down it shows the warning and stops
    /// polling; otherwise it starts the one-second network poll once.
    /// </summary>
    void OnEnable() {
        Variables.IsPlayingGame = true;
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
        if (!EnableNetWorkStatus || !ConnectManager.isConnected()) {//连接状态为假
            NetWorkAttention.Create().Show();
            isReconnectionSuccess = false;
            CancelInvoke("GetNetWorkStatusByTimeSpan");
        } else if (!IsInvoking("GetNetWorkStatusByTimeSpan")) {
            InvokeRepeating("GetNetWorkStatusByTimeSpan", 0.5f, 1.0f);
        }
    }


    /// <summary>
    /// Reset on every exit. The battle-finish message and IsPlayingGame=false are sent only when no
    /// planned page change set NormalDestory.
    /// </summary>
    void OnDestroy() {
        ArenaRecord.CardSelectCount = 0;
        if (IsInvoking("GetNetWorkStatusByTimeSpan")) {
            CancelInvoke("GetNetWorkStatusByTimeSpan");
        }
        if (!NormalDestory) {
            string exitMessage = LongConnectionParamsUtils.BuildBattleFinishParam(ArenaRecord.Cid, Variables.UserInfo.userId, Variables.UserInfo.name);
            ConnectManager.Send(exitMessage);
            Variables.IsPlayingGame = false;
        }
        if (IsInvoking("InvokedRobortFaceSend"))
        {
            CancelInvoke("InvokedRobortFaceSend");
        }
        StopAllCoroutines();
    }


    /// <summary>
    /// The round count starts at 1, so passedRound is 0 in the first round. The robot faces run in
    /// robot mode on nine Range(0,10) draws out of ten.
    /// </summary>
    void Start() {
          
        base.Start();
        passedRound = RoundRecord.getRoundCount()-1;

        if (ArenaRecord.IsRobotMode && UnityEngine.Random.Range(0, 10) != 0) {
            StartCoroutine(setRobotFace());
        }

        //显示当前回合主题
        CurrentRoundTopicList.Clear();
        // Builds the 18 delays used by RecycleTheAnimation.
        timeSpanGeneration(6);
        //初始化主题
        for (int index = 0; index < 6; index++) {
            // Each round owns six consecutive entries of BattleTopics; round 2 takes indices 6 to
            // 11.
            int currentIndex = 6 * (RoundRecord.getRoundCount() - 1) + index;
            CurrentRoundTopicList.Add(ArenaRecord.BattleTopics[currentIndex]);
        }



        for (int i = 0; i < TopicButtons.Length; i++) {
            //动画的初始化

            TopicSelectAnimators[i] = TopicButtons[i].GetComponent<Animator>();
            // Animators stay off until a topic is selected, so the selection animation does not
            // play on load.
            TopicSelectAnimators[i].enabled = false;
            TopicButtonGbs[i] = TopicButtons[i].GetComponent<Image>();

            //初始化相关函数
            var buttonTexts = TopicButtons[i].GetComponentsInChildren<Text>();  
            TopicButtonText[i] = buttonTexts[0];
            TopTopicButtonText[i] = buttonTexts[1];
        }



        //启动倒计时等待
        fSelectThemeTime = 5.0f;
        // Starts the five-second countdown measured from level load.
        fSelectThemeEndTime = Time.timeSinceLevelLoad + fSelectThemeTime;
        //进度条归零，注意这个不要放在OnEnable里面，否则页面跳转时会回到起始位置

        sliderImage.fillAmount = 0;
        SetUserAndRoundInfo();
        //本轮主题
        SetRoundTopic();
        // Lights the first slot before the accelerating loop starts moving it.
        TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
        StartCoroutine("RecycleTheAnimation");
    }



    /// <summary>
    /// Fills the round number, both gender icons and both avatars, with avatars downloaded by
    /// coroutines.
    /// </summary>
    private void SetUserAndRoundInfo() {
        //回合数
        txtRoundInfo.text = RoundRecord.getRoundCount().ToString();


        if (Variables.UserInfo.gender == PublicDataType.Man) {
            mySex.sprite = manSprite;
        } else {
            mySex.sprite = womanSprite;
        }

        if (ArenaRecord.OpponentInfo.gender == PublicDataType.Man) {
            opponentSex.sprite = manSprite;
        } else {
            opponentSex.sprite = womanSprite;
        }

       

        StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(Variables.UserInfo.headerURL, myHeadImage));
        StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(ArenaRecord.OpponentInfo.headerURL, opponentHeadImage));

    }

    //主题名字
    private void SetRoundTopic() {
        //显示当前回合主题
        for (int index = 0; index < TopicButtonText.Length; index++) {
            // The second text shows the parent theme name looked up by ParentTopicId.
            TopicButtonText[index].text = ((TopicInfo)CurrentRoundTopicList[index]).TopicName;
            TopTopicButtonText[index].text =
                PublicDataType.getThemeById[((TopicInfo)CurrentRoundTopicList[index]).ParentTopicId];
        }
    }



    /// <summary>
    /// Exit path used by the dialogs. isPressEsc freezes the countdown in Update before gameOver
    /// switches pages.
    /// </summary>
    public void OnexitThisGame() {
        AudioPageChange();
        StopGame();
        isPressEsc = true;
        Variables.isNormalToLabberResult = false;
        gameOver();
    }




    //在view 没有出现的情况下，connectManager。要避免这种现象。
    void Update() {

        // Escape alternates between opening the leave dialog and dismissing it, with setDialog
        // recording which one is due.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (setDialog) {
                Dialog.Create(this).Dismiss();
                setDialog = false;
            }
            else {
                Dialog.Create(this).setDialogActionType(true).SetContent("是否中途离开游戏？").SetPositiveText("确定").
                    SetNegativeText("取消").SetPositiveAction(delegate () {
                        OnexitThisGame();
                    }
                ).Show();
                setDialog = true;
            }
        }

		// Starts the fixed-pace loop once, locks all buttons and stops any further gold purchase
		// by clearing isAllowTopicChoose.
		if (isStartSameSpeedAnimation) {
			isStartSameSpeedAnimation = false;
            isAllowTopicChoose = false;
			TopicButtonGbs[ButtonRecycleIndex[chooseTopicPosition]].sprite = NewActivitedBg;
			for(int i = 0; i < 6; i++) {
				TopicButtons[i].interactable = false;
			}
           
            
			InvokeRepeating("RecycleTheAnimationInSameSpeed", 0.4f, 0.4f);
		}


        //倒计时更新
        if (fSelectThemeTime > 0 && !isPressEsc) {
            // Remaining fraction = (seconds left - seconds spent paused) / 5. Example: 2 s after
            // the start with no pause gives 3/5 = 0.6 and a bar fill of 0.4.
            fSliderValue = Mathf.Max((((fSelectThemeEndTime - Time.timeSinceLevelLoad)) - exitSpanTime) / fSelectThemeTime,0.001f);
            sliderImage.fillAmount = 1.0f - fSliderValue;
        }
        // Time up: the purchase button is disabled. The isTimeOver guard lets only the first frame
        // past zero send or schedule the request.
        if (fSliderValue <= 0.001f && !outTimeFlag) {
            selectButton.interactable = false;
            if (isTimeOver) {
                isTimeOver = false;
                if (Variables.IsFatherUser) {
                    if (DeviceUtils.IsNetworkAvailable() && ConnectManager.isConnected()) {
                        SendSelectTopicRequest();
                    } else {
                        NetWorkAttention.Create().Show();
                        if (IsInvoking("GetNetWorkStatusByTimeSpan")) {
                            CancelInvoke("GetNetWorkStatusByTimeSpan");
                        }
                        StartCoroutine("WaitForNetWordExit");
                    }
                } else {
                    StartCoroutine(WaitForOtherSideNetWork());
                }
            }
        }
        // Applies replies stored by the network handlers, clearing each flag before use so a reply
        // is handled once.
        lock (LockObject) {
            if (isTopicGoldResponse) {
                isTopicGoldResponse = false;
                SetSelectTopicByReponse();
            }
        }
        lock (LockGoAnswer) {
            if (isQuestionGeted) {
                isQuestionGeted = false;
                OnGetRoundQuesions();
            }
        }

        lock (LockFaced) {
            if (SendFace) {
                SendFace = false;
                FacePanel.SendMessage("SelectSpriteToShowFromRight", LocalIndex);
            }
        }
    }


    /// <summary>
    /// Records RestRound rounds with zero scores and the default subject, each with a matching
    /// topic record holding an empty name.
    /// </summary>
    private void saveFightResultWithWrongDestory(int RestRound) {
        for (int i = 0; i < RestRound; i++) {
            FightResult.RoundScore roundScore;
            roundScore = new FightResult.RoundScore();
            roundScore.ownSideScore = 0;
            roundScore.opponentScore = 0;
            roundScore.selectQuesType = QuestionType.defaultSubject;
            FightResult.addRoundScore(roundScore);

            TopicRecordInfo currentTopicInfo = new TopicRecordInfo();
            currentTopicInfo.ParentTopicId = (int)roundScore.selectQuesType;
            currentTopicInfo.TopicName = string.Empty;
            Variables.topicRecord.Add(currentTopicInfo);
        }
    }

    private void gameOver() {
        #region 需要完整同步的分数
        NormalDestory = false;
        // Fills the current round plus every later one. For instance, on round 2 of a total of 3,
        // RestRound is 1 and two empty rounds are saved.
        int RestRound = RoundRecord.ROUND_TOTAL_COUNT - RoundRecord.getRoundCount();
        //判断进入该模块的回合数。
        int currentRound = RoundRecord.getRoundCount() - 1;

        //以前返回下一轮的标记
        if (currentRound == 0) {
            FightResult.clearRecord();
        }
        saveFightResultWithWrongDestory(RestRound + 1);
        RoundRecord.resetRoundCount();
        // NormalDestory is set true before the page change so OnDestroy skips the battle-finish
        // message.
        this.gameObject.GetComponentInParent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        NormalDestory = true;
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "HighLadderResultPage";
        intent.AddParams("isFinishBattle", false);
        intent.AddParams("CurrentRound", currentRound);
        StartPageAndFinishSelf(intent);
        #endregion
    }

    /// <summary>
    /// 发送选择题目请求
    /// </summary>
    private void SendSelectTopicRequest() {
        // Without a confirmed pick, keeps drawing random indices until one is not in
        // StaticInfo.TopicHadChosed.
        int topicNum = 0;
        string opponentCid = ArenaRecord.IsRobotMode ? "-1" : ArenaRecord.OpponentInfo.cid;
        if (TopicIndexChoosed == -1) {

            int ChoosedIndex = UnityEngine.Random.Range(0, 6);
            while (StaticInfo.TopicHadChosed.Contains(ChoosedIndex)) {
                ChoosedIndex = UnityEngine.Random.Range(0, 6);
            }
            // The first request remembers its index in ReQuestTopicId, and records it as used only
            // in robot mode.
            if (ReQuestNum == 0) {
                ParenttopicId = ((TopicInfo)CurrentRoundTopicList[ChoosedIndex]).ParentTopicId;
                topicNum = ((TopicInfo)CurrentRoundTopicList[ChoosedIndex]).TopicId;
                if (ArenaRecord.IsRobotMode) {
                    StaticInfo.TopicHadChosed.Add(ChoosedIndex);
                }
                ReQuestTopicId = ChoosedIndex;
            } else {
                // A retry first removes the index the previous attempt recorded. In robot mode the
                // first attempt recorded one, and in other modes only retries record, so removal
                // starts at the second retry. It then draws an index that is neither used nor the
                // first attempt's.
                if (ArenaRecord.IsRobotMode || ReQuestNum > 1) {
                    StaticInfo.TopicHadChosed.RemoveAt(StaticInfo.TopicHadChosed.Count - 1);
                }
                while (StaticInfo.TopicHadChosed.Contains(ChoosedIndex) || ChoosedIndex == ReQuestTopicId) {
                    ChoosedIndex = UnityEngine.Random.Range(0, 6);
                }
                if (ReQuestTopicId != -1) {
                    ParenttopicId = ((TopicInfo)CurrentRoundTopicList[ChoosedIndex]).ParentTopicId;
                    topicNum = ((TopicInfo)CurrentRoundTopicList[ChoosedIndex]).TopicId;
                    StaticInfo.TopicHadChosed.Add(ChoosedIndex);
                }
            }


        } else {
            // With a confirmed gold or card pick, the request carries that topic and records it as
            // used.
            ParenttopicId = ((TopicInfo)CurrentRoundTopicList[TopicIndexChoosed]).ParentTopicId;
            topicNum = ((TopicInfo)CurrentRoundTopicList[TopicIndexChoosed]).TopicId;
            StaticInfo.TopicHadChosed.Add(TopicIndexChoosed);
        }

        #region LongConnection
        // The opponent id is "-1" in robot mode. The six-second exit timer starts after every
        // send.
        string param = LongConnectionParamsUtils.BuildTopicSelectParam(ParenttopicId, topicNum, opponentCid);
        ConnectManager.Send(param);
        StartCoroutine("WaitForNetWordExit");
        if (!DeviceUtils.IsNetworkAvailable()) {
            NetWorkAttention.Create().Show();
        }
        #endregion
    }


    /// <summary>
    /// Restarts the five-second countdown and re-arms the one-shot time-up branch. The pause offset
    /// in exitSpanTime is still subtracted afterwards.
    /// </summary>
    public void initThemeTime() {
        fSelectThemeEndTime = Time.timeSinceLevelLoad + fSelectThemeTime;
        isTimeOver = true;
    }

    /// <summary>
    /// 显示主题详情面板
    /// </summary>
    public void ShowEnterPnl() {

        AudioShowDialog();

        // Cards are used only if the player owns at least CardSelectCount+1 of them, and gold
        // otherwise.
        if (Variables.chooseCardCount < ArenaRecord.CardSelectCount + 1) {
            ischooseByCard = false;
            Moneyplane.SetActive(true);
            Cardplane.SetActive(false);
            bigIcon.sprite = Money;
            //入场门票数
            myMoneyTxt.GetComponent<Text>().text = Variables.UserInfo.money.ToString();
            //消耗金币数量
            moneyForTopicTxt.GetComponent<Text>().text = "X " + 20 * (ArenaRecord.GoldSelectCount + 1);
            enterPnl.SetActive(true);

            // The gold price rises with each paid pick: 20 × (GoldSelectCount+1), so 20, then 40,
            // then 60.
            if (Variables.UserInfo.money < 20 * (ArenaRecord.GoldSelectCount + 1)) {
                selectButton.interactable = false;
            } else {
               
                if (!DeviceUtils.IsNetworkAvailable()) {//连接状态为假
                    selectButton.interactable = false;
                    NetWorkAttention.Create().Show();
                } else {
                    selectButton.interactable = true;
                }

            }
        } else {
            // Card path: the panel shows owned cards and a cost of CardSelectCount+1. The button
            // is only disabled here, when offline.
            ischooseByCard = true;
            Moneyplane.SetActive(false);
            Cardplane.SetActive(true);
            OwnerCardCount.text = Variables.chooseCardCount.ToString();
            bigIcon.sprite = chooseCard;
            moneyForTopicTxt.text = "X " + (ArenaRecord.CardSelectCount+1);
            enterPnl.SetActive(true);
            if (!DeviceUtils.IsNetworkAvailable()) {
                selectButton.interactable = false;
                NetWorkAttention.Create().Show();
            }
        }
    }

    /// <summary>
    /// 隐藏主题详情面板
    /// </summary>
    public void HideEnterPnl() {
        enterPnl.SetActive(false);
    }

    public void ShowPropsInfo() {
        propsInfoPnl.SetActive(true);
    }

    public void HidePropsInfo() {
        propsInfoPnl.SetActive(false);
    }

    /// <summary>
    /// Opens the purchase panel for the clicked button and marks that button with the confirmation
    /// sprite.
    /// </summary>
    public void TopicClicked(int index) {
        AudioClickSound();
        TopicIndexWaitForSure = index;
        TopicButtonGbs[TopicIndexWaitForSure].sprite = ActivitedTopicBg;
        ShowEnterPnl();
        HidePropsInfo();
       
        Umeng.Analytics.Event("TopicButtonTapped");
    }

    public void SendSelectTopicRequestWithMoney() {
        string opponentCid = ArenaRecord.IsRobotMode ? "-1" : ArenaRecord.OpponentInfo.cid;


        // Sends the current GoldSelectCount with the topic. The counter is only advanced when the
        // reply is applied.
        string param = LongConnectionParamsUtils.BuildTopicSelectGoldParam(((TopicInfo)CurrentRoundTopicList[TopicIndexWaitForSure]).TopicId, ((TopicInfo)CurrentRoundTopicList[TopicIndexWaitForSure]).ParentTopicId, opponentCid, ArenaRecord.GoldSelectCount);
        LongConnectionManager.GetInstance().Send(param);
    }

    /// <summary>
    /// Cancels the pending purchase and restores the button's idle sprite; this expects
    /// TopicIndexWaitForSure to be set by TopicClicked.
    /// </summary>
    public void OnCloseClick() {
        AudioClickSound();
        TopicButtonGbs[TopicIndexWaitForSure].sprite = DefaultTopicBg;
        TopicIndexWaitForSure = -1;
        HideEnterPnl();
        ShowPropsInfo();
    }

    public void SureToBuyTopic() {
        AudioClickSound();

        // Stops the accelerating highlight and the six-second exit timer before the purchase
        // request goes out.
        lock (LockStopReycle) {
            isStopRecycle = true;
        } 
        StopCoroutine("WaitForNetWordExit");
        //关闭已经选择的题目
        for (int i = 0; i < 6; i++) {
            TopicSelectAnimators[i].enabled = false;
            TopicSelectAnimators[i].SetBool("hasSelected", false);
            TopicButtonGbs[i].sprite = DefaultTopicBg;
            TopicButtonText[i].color = new Color(0.19607843137254901f, 0.19607843137254901f, 0.19607843137254901f);
        }
        // Resets every button and re-enables all of them, then disables only the button being
        // bought.
        if (TopicIndexChoosed != -1) {
            TopicSelectAnimators[TopicIndexChoosed].enabled = false;
            TopicButtonGbs[TopicIndexChoosed].sprite = DefaultTopicBg;
            TopicButtons[TopicIndexChoosed].enabled = true;
        }
        for (int i = 0; i < 6; i++) {
            if (i != TopicIndexChoosed) {
                TopicButtons[i].enabled = true;
            }
        }
        TopicButtons[TopicIndexWaitForSure].enabled = false;
        // Once the fixed-pace phase has begun, no purchase request is sent.
        if (isAllowTopicChoose) {
            SendSelectTopicRequestWithMoney();
        }
        HideEnterPnl();
        ShowPropsInfo();
        Umeng.Analytics.Event("SureToBuyTopicButtonTapped");
    }


    /// <summary>
    /// Only replies with errorCode 0 and direction 1 are shown. The index is passed to Update under
    /// LockFaced.
    /// </summary>
    public void OnFaceReply(JsonData jsonData) {
        int errorCode = (int)jsonData["errorCode"];
        if (errorCode == 0) {
            int direction = (int)jsonData["direction"];
            if (direction == 1) {
                int index = (int)jsonData["index"];
                lock (LockFaced) {
                    LocalIndex = index;
                    SendFace = true;
                }
            }
        }
    }

    /// <summary>
    /// UI for the purchase panel. ischooseByCard, set by ShowEnterPnl, decides whether
    /// SetSelectTopicByReponse charges cards or gold.
    /// </summary>
    public Sprite chooseCard;
    public Sprite Money;
    public Image bigIcon;
    public GameObject Moneyplane;
    public GameObject Cardplane;
    public Text OwnerCardCount;
    public bool ischooseByCard = false;
    public int ChooseCardCount = 0;

    private void SetSelectTopicByReponse() {
        int errorCode = int.Parse(TopicGoldResponseData["errorCode"].ToString());
        if (errorCode == 0) {
            // A successful pick from either side restarts the five-second countdown.
            initThemeTime();
            int direction = int.Parse(TopicGoldResponseData["direction"].ToString());
            // Direction 0: this player's purchase. The heart flies from the first head to the
            // chosen topic.
            if (direction == 0) {
                Debug.Log("来自己方");
                //关闭已经选择的主题
                TopicIndexChoosed = TopicIndexWaitForSure;
                TopicSelectAnimators[TopicIndexChoosed].enabled = true;
                TopicSelectAnimators[TopicIndexChoosed].SetBool("hasSelected", true);
                mHeartController.move(mHeadGameObject[0].transform.position, mEndGameObject[TopicIndexChoosed].transform.position);
                if (!ischooseByCard) {
                    // ReduceMoney and the local deduction both read the counters before they are
                    // incremented, so both charge the same price. Moving the increments above them
                    // would overcharge.
                    ReduceMoney();
					Variables.UserInfo.money -= (ArenaRecord.GoldSelectCount + 1)*20 ;
                } else {
                    UseCard();
                    Variables.chooseCardCount -= ArenaRecord.CardSelectCount + 1;
                }
                ArenaRecord.GoldSelectCount++;
                ArenaRecord.CardSelectCount ++;
            } else if (direction == 1) {
                Debug.Log("来自对方");
                lock (LockStopReycle) {
                    isStopRecycle = true;
                    StopCoroutine("RecycleTheAnimation");
                    if (IsInvoking("RecycleTheAnimationInSameSpeed")) {
                        CancelInvoke("RecycleTheAnimationInSameSpeed");
                    }
                }

                //选中的动画恢复
                for (int i = 0; i < 6; i++) {
                    TopicSelectAnimators[i].enabled = false;
                    TopicSelectAnimators[i].SetBool("hasSelected", false);
                    TopicButtonGbs[i].sprite = DefaultTopicBg;
                    TopicButtonText[i].color = new Color(0.19607843137254901f, 0.19607843137254901f, 0.19607843137254901f);
                }
                if (TopicIndexChoosed != -1) {
                    TopicButtons[TopicIndexChoosed].enabled = false;
                }
				ArenaRecord.GoldSelectCount = ((int)TopicGoldResponseData["count"])+1;
                ArenaRecord.CardSelectCount = ArenaRecord.GoldSelectCount;
                int topicId = (int)TopicGoldResponseData["topicId"];
                Debug.Log("对方选中的题号是：" + topicId);
                // Marks the opponent's topic as chosen and locked, with the heart flying from the
                // second head. The previous pick and the other buttons are re-enabled.
                for (int i = 0; i < CurrentRoundTopicList.Count; i++) {
                    if (i == TopicIndexChoosed) {
                        TopicButtons[i].enabled = true;
                    } else {
                        TopicInfo topicInfo = (TopicInfo)CurrentRoundTopicList[i];
                        if (topicInfo.TopicId == topicId) {
                            TopicIndexChoosed = i;
                            TopicSelectAnimators[i].enabled = true;
                            TopicSelectAnimators[i].SetBool("hasSelected", true);
                            TopicButtons[i].enabled = false;
                            mHeartController.move(mHeadGameObject[1].transform.position, mEndGameObject[TopicIndexChoosed].transform.position);
                        } else {
                            TopicButtons[i].enabled = true;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Runs in the connection handler, so it only stores the reply, sets chooseByHuman and stops
    /// the accelerating loop. Update applies the reply.
    /// </summary>
    public void OnSlectTopicWithMoneyReplay(JsonData jsonData) {// 确定购买
        Debug.Log("OnSelectTopicWithMoneyReply!"+jsonData.ToJson ());
        lock (LockObject) {
            TopicGoldResponseData = jsonData;
            isTopicGoldResponse = true;
            chooseByHuman = true;
        }
        lock (LockStopReycle) {
            isStopRecycle = true;
        }
    }

    /// <summary>
    /// A question reply ends the round's paid picking, so the gold counter returns to 0 before the
    /// reply is queued for Update.
    /// </summary>
    public void OnSelectTopicReply(JsonData jsonData) {
		Debug.Log("OnSelectTopicReply"+jsonData.ToJson ());
        ArenaRecord.GoldSelectCount = 0;
        lock (LockGoAnswer) {
            TopicAnswerResponseData = jsonData;
            isQuestionGeted = true;
        }
    }

    private void OnGetRoundQuesions() {
        //选中的动画恢复
        for (int i = 0; i < 6; i++) {
            TopicButtonGbs[i].sprite = DefaultTopicBg;
        }
        // A reply with errorCode 0 cancels the six-second exit timer and rebuilds the round's
        // question list.
        if ((int)TopicAnswerResponseData["errorCode"] == 0) {
            StopCoroutine("WaitForNetWordExit");
            //这个判断最多也只有错误回合时，符合一次，避免重复使用该问题。
            //增，20150624
            if (ArenaRecord.RoundQuestionList == null) {
                ArenaRecord.RoundQuestionList = new System.Collections.ArrayList();
            } else {
                ArenaRecord.RoundQuestionList.Clear();
            }
            int parentId = int.Parse(TopicAnswerResponseData["parentId"].ToString());
            string topicName = string.Empty;
            // The topic name comes from the first question. With an empty group it stays empty,
            // and targetTopicIndex is only set if a button has that name.
            int topicArrayCount = TopicAnswerResponseData["subjectGroup"].Count;
            if (topicArrayCount > 0) {
                JsonData firstQuestion = TopicAnswerResponseData["subjectGroup"][0];
                topicName = (string)firstQuestion["topicName"];
            }
            for (int i = 0; i < 6; i++) {
                if (((TopicInfo)CurrentRoundTopicList[i]).TopicName == topicName) {
                    targetTopicIndex = i;
                    break;
                }
            }

            TopicRecordInfo currentTopicInfo = new TopicRecordInfo();
            currentTopicInfo.ParentTopicId = parentId;
            currentTopicInfo.TopicName = topicName;
            Variables.topicRecord.Add(currentTopicInfo);
            for (int j = 0; j < topicArrayCount; j++) {
                QuestionInfo questioninfo = new QuestionInfo();
                JsonData questionData = TopicAnswerResponseData["subjectGroup"][j];
                // Questions whose parent id is not in the theme map get the type "test".
                questioninfo.type = PublicDataType.getThemeById.ContainsKey(parentId) ? PublicDataType.getThemeById[parentId] : "test";
                questioninfo.sub_type = topicName;
                questioninfo.question = (string)questionData["title"];
                questioninfo.rightAnswerIndex = (int)questionData["answer"];

                // The optional fields contributerName, imageUrl and question_id fall back to null,
                // null and -1 when missing or null.
                if (questionData.Keys.Contains("contributerName") && questionData["contributerName"] != null) {
                    questioninfo.questionProvider = (string)questionData["contributerName"];
                } else {
                    questioninfo.questionProvider = null;
                }

                //由于判断图形是否会将题目类型设置为Image; 故增加imageUrl进行判断增加此行
                if (questionData.Keys.Contains("imageUrl") && questionData["imageUrl"] != null) {
                    questioninfo.imageUrl = (string)questionData["imageUrl"];
                } else {
                    questioninfo.imageUrl = null;
                }
                //海选赛举报需要题目ID。故增相关信息
                if (questionData.Keys.Contains("question_id") && questionData["question_id"] != null) {
                    questioninfo.questionId = Int64.Parse(questionData["question_id"].ToString());
                } else {
                    questioninfo.questionId = -1;
                }
                // A question counts as an image question only with a non-empty imageUrl.
                if (questioninfo.imageUrl == null || questioninfo.imageUrl.Length < 1) {
                    questioninfo.isImageType = false;
                } else {
                    questioninfo.isImageType = true;
                }
                JsonData optionArray = questionData["options"];
                // With no options, answers is not allocated and only a log is written; the copy
                // loop below then does nothing.
                if (optionArray.Count > 0) {
                    questioninfo.answers = new string[optionArray.Count];
                } else {
                    Debug.Log(questioninfo.question);
                    Debug.Log("题目解析出错，答案个数小于等于0");
                }
                for (int k = 0; k < optionArray.Count; k++) {
                    questioninfo.answers[k] = (string)optionArray[k];
                }
                ArenaRecord.RoundQuestionList.Add(questioninfo);
            }
            NormalDestory = true;
            // After a gold pick the answer page opens now. Otherwise it opens when the fixed-pace
            // highlight lands on targetTopicIndex.
            if(chooseByHuman) {
                StartCoroutine(WaitForNewPage());
            }
        } else if((int)TopicAnswerResponseData["errorCode"] == -1) {
            // errorCode -1 triggers a new random request, up to four resends, after which a toast
            // is shown and the count reset.
            ReQuestNum++;
            if(ReQuestNum < 5) {
                SendSelectTopicRequest();
                Debug.Log("OnSelectTopicReply ReQuest");
            } else {
                Toast.Show("Sever error");
                ReQuestNum = 0;
            }
        }
    }
    /// <summary>
    /// Callback for the money and item services; it only logs the reply and the local balance.
    /// </summary>
    public void onResponse (JsonData jsonData){
        Debug.Log(jsonData.ToJson());
        Debug.Log("金币余额："+Variables.UserInfo.money);
    }

    /// <summary>
    /// Charges 20 × (GoldSelectCount+1), reports the purchase and use to analytics, and asks the
    /// server to deduct the same amount.
    /// </summary>
    public void ReduceMoney() {
        long createMoney = (ArenaRecord.GoldSelectCount + 1) * 20;
        Umeng.GA.Buy("16", 1, createMoney);
        Umeng.GA.Use("16", 1, createMoney);
        StartCoroutine(ServiceProvider.ReduceMoney(createMoney, new OnReceiveJson(onResponse)));
    }

    /// <summary>
    /// Asks the server to consume CardSelectCount+1 topic-choice cards.
    /// </summary>
    public void UseCard() {
        long cardCount = ArenaRecord.CardSelectCount + 1;
        StartCoroutine(ServiceProvider.usePackgeItem(PublicDataType.chooseTopicId,(int)cardCount, new OnReceiveJson(onResponse)));
    }

}
