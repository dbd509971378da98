/*
 * Runs the matching screen shown before a team battle, over a long connection that is reopened in
 * Awake. Start sends the connection parameters. onConnectResponse stores Cid and then either
 * requests a room id for a friend challenge or registers. Registration leads to a start-battle
 * request, and a type 211 message ends matching. Connection handlers only set flags (isMatchOver,
 * isGoBackToChooseForSure, isRoomIdRequested), and Update acts on them by starting coroutines or
 * changing page. Meanwhile a row of texts jumps in turn through iTween, and a 30-second timer on
 * the cancel button asks the player whether to keep waiting.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class BattleMatchController : BaseLevelBehaviour
{
    public GameObject MatchingAnimation;
    public GameObject MatchOverAnimation;
    public Text MatchInfo;
    public GameObject textCollection;
    public Text[] txtWaitArray;

    private LongConnectionManager ConnectManager;
    private string Cid;
    private bool isMatchOver;
    private bool isFirstOne = false;
    private bool isRoomIdRequested = false;

    private int exam_type;
    private string exam_name;

    /// <summary>
    /// Used only for friend challenges. It is sent together with the room id once the room exists.
    /// </summary>
    private long[] friendId_list;
    /// <summary>
    /// Set when registration returns 2071. The next finish response then reconnects instead of
    /// ending the match.
    /// </summary>
    private bool ReconnectionFromRegister;
    /// <summary>
    /// True during the 0.5-second window after a back request. If a 211 message arrives in that
    /// window, the page goes back instead of starting the battle.
    /// </summary>
    private bool isGoBackToChoose = false;
    private bool isGoBackToChooseForSure = false;
    private int animationJumpNum;
    /// <summary>
    /// Jump height, added to and then subtracted from the text's y position.
    /// </summary>
    public static int amplitude = 5;
    /// <summary>
    /// One jump takes this long in total: half going up and half coming down. It is also the repeat
    /// interval between letters.
    /// </summary>
    public static float timeSpanDuringJumpAndBack = 0.15f;
    private Object lockGoBackToMain = new Object();

    private bool EnableNetWorkStatus = true;
    
     public Button btnCancel;
    
    private AlertTimer timer;

    private Text txtBtnCancel;

    /// <summary>
    /// True while the timeout dialog is open. Escape then dismisses it and restarts the timer
    /// instead of leaving.
    /// </summary>
    private bool isClear;

    private void GetParams()
    {
        if (mStartIntent == null)
        {
            return;
        }
        exam_type = (int)mStartIntent.GetParams("examine_status");
        exam_name = (string)mStartIntent.GetParams("examine_name");

        friendId_list = (long[])mStartIntent.GetParams("friendId_list");
    }

    //在线状态判断
    void GetNetWorkStatusByTimeSpan()
    {
        if (!DeviceUtils.IsNetworkAvailable() && EnableNetWorkStatus)
        {
            EnableNetWorkStatus = !DeviceUtils.IsNetworkAvailable();
            NetWorkAttention.Create().Show();
            CancelInvoke("GetNetWorkStatusByTimeSpan");
            OnBackClicked();
        }
    }

    /// <summary>
    /// Each call lifts the next text by amplitude and names animationJumpGoBack on this object,
    /// with the text's index, as the completion callback. After the last text the index wraps to 0,
    /// the repetition stops and waitIntheEndofText restarts it after a 0.5-second pause. With four
    /// texts and a span of 0.15, the calls come about 0.15 seconds apart.
    /// </summary>
    void animationJumpSimulator()
    {

        Hashtable ht = new Hashtable();
        ht.Add("time", timeSpanDuringJumpAndBack / 2);
        ht.Add("loopType", "none");
        ht.Add("position", new Vector3(txtWaitArray[animationJumpNum].rectTransform.position.x, txtWaitArray[animationJumpNum].rectTransform.position.y + amplitude, txtWaitArray[animationJumpNum].rectTransform.position.z));

        ht.Add("oncomplete", "animationJumpGoBack");

        ht.Add("oncompleteparams", animationJumpNum);
 
        ht.Add("oncompletetarget", gameObject);

        iTween.MoveTo(txtWaitArray[animationJumpNum].gameObject, ht);

        // The index is advanced only after the tween is set up, so the callback parameter still
        // holds the index of the text that moved.
        animationJumpNum = (animationJumpNum + 1) % txtWaitArray.Length;

        if (animationJumpNum == 0)
        {
            CancelInvoke("animationJumpSimulator");

            StartCoroutine(waitIntheEndofText());
        }
    }

    void animationJumpGoBack(int goBackNum)
    {
        // Lowers the text from its raised position by the same amplitude, over the other half of
        // the span.
        iTween.MoveTo(txtWaitArray[goBackNum].gameObject, new Vector3(txtWaitArray[goBackNum].rectTransform.position.x, txtWaitArray[goBackNum].rectTransform.position.y - amplitude, txtWaitArray[goBackNum].rectTransform.position.z), timeSpanDuringJumpAndBack / 2);
    }

    IEnumerator waitIntheEndofText()
    {
        yield return new WaitForSeconds(0.5f);
        // The guard keeps two repetitions from running at once if one is already active.
        if (!IsInvoking("animationJumpSimulator"))
        {
            InvokeRepeating("animationJumpSimulator", timeSpanDuringJumpAndBack / 2, timeSpanDuringJumpAndBack);
        }
    }

    /// <summary>
    /// Closes any existing long connection and opens a new one, then clears handlers left over from
    /// before. Handlers are added later in Start, because they depend on exam_type.
    /// </summary>
    void Awake()
    {
        isFirstOne = false;

        if (LongConnectionManager.IsInstanceExist())
        {
            ConnectManager = LongConnectionManager.GetInstance();
            ConnectManager.Close();
        }
        ConnectManager = LongConnectionManager.GetInstance();
        ConnectManager.Connect(6001);
        ConnectManager.ClearHandler();

        Variables.TeamBattleCount++;
    }

    /// <summary>
    /// Every mode handles 201 and 211. Friend challenges add the room-id handler 433, and the other
    /// modes add 207 for registration and 205 for battle start.
    /// </summary>
    void initHandler()
    {
        ConnectManager.AddHandler(201, onConnectResponse);
        ConnectManager.AddHandler(211, onBattleFinishResponse);
        if (exam_type == PublicDataType.FRIEND_CHALLENGE_TYPE)
        {
            ConnectManager.AddHandler(433, onRequestRoomIdResponse);
        }
        else
        {
            ConnectManager.AddHandler(207, onRegisterResponse);
            ConnectManager.AddHandler(205, onStartBattleResponse);
        }
    }

    /// <summary>
    /// Without a network the page backs out at once. Otherwise the network poll is started, and
    /// only once.
    /// </summary>
    void OnEnable()
    {
        GlobalMessageBridge.isInQuiz = true;
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
        if (!EnableNetWorkStatus)
        {
            NetWorkAttention.Create().Show();
            OnBackClicked();
        }
        else if (!IsInvoking("GetNetWorkStatusByTimeSpan"))
        {
            InvokeRepeating("GetNetWorkStatusByTimeSpan", 1.0f, 1.0f);
        }
    }

    void Start()
    {
        base.Start();
        Variables.IsPlayingGame = true;
        // Must come before initHandler, since exam_type decides which handlers are registered.
        GetParams();

        initHandler();

        if (exam_type == PublicDataType.FRIEND_CHALLENGE_TYPE)
        {
            btnCancel.gameObject.SetActive(false);
            MatchInfo.text = "正在创建房间";
            MatchInfo.gameObject.SetActive(true);


            textCollection.SetActive(false);
        }
        else
        {
            btnCancel.gameObject.SetActive(true);
            InvokeRepeating("animationJumpSimulator", timeSpanDuringJumpAndBack / 2, timeSpanDuringJumpAndBack);
        }

        string param = LongConnectionParamsUtils.BuildConnectionParams();
        // The reply to this send reaches onConnectResponse and drives the rest of the flow.
        ConnectManager.Send(param);

        TeamBattleRecord.ClearBattle();
        TeamBattleRecord.CurrentExamId = exam_type;

        // The button is active only for modes other than friend challenge, so only those get the
        // 30-second cancel timer. The timer shows the remaining seconds on the button. When it
        // ends, it hides the button and asks whether to wait again or leave.
        if (btnCancel.IsActive())
        {
            txtBtnCancel = btnCancel.GetComponentInChildren<Text>();
            timer = new AlertTimer(this, "btncancel");
            timer.SetRepeatCallback((tag, restSecond) =>
            {
                txtBtnCancel.text = restSecond + "s";
            });
            timer.SetTimeOverCallback((tag) =>
            {
                btnCancel.gameObject.SetActive(false);
                Dialog.Create(this).setDialogActionType(true).SetContent("小伙伴可能在吃饭。。睡觉。。打豆豆。。。要继续等待吗？").SetPositiveText("等待").SetNegativeText("算了").SetPositiveAction(() =>
                {
                    RestartTimer();
                    isClear = false;
                }).SetNegativeAction(() =>
                {
                    OnBackClicked();
                }).Show();
                isClear = true;
            });
            timer.Start(30);
        }
    }

    /// <summary>
    /// Shows the cancel button, restarts the 30-second count and closes the open dialog.
    /// </summary>
    void RestartTimer()
    {
        btnCancel.gameObject.SetActive(true);
        
        timer.Start(30);
        
        Dialog.staticDismiss();  
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isClear)
            {
                Dialog.Create(this).Dismiss();
                RestartTimer();
                isClear = false;
            }
            else
            {
                onBackKeyDown();
            }
        }


        // A finished match takes priority over a pending go-back in the same frame.
        if (isMatchOver)
        {
            isMatchOver = false;
            StartCoroutine(ShowMatchSuccess());
            ReduceStrength();
        }

        else if (isGoBackToChooseForSure)
        {
            isGoBackToChooseForSure = false;
            Finish();
        }

        // Once the room id is known, sends the challenge to the friends. The reply is not checked;
        // after it arrives, the finish message is sent to close out matching.
        if (isRoomIdRequested)
        {
            isRoomIdRequested = false;
            StartCoroutine(ServiceProvider.TeamBattleChallengeFriends(Variables.UserInfo.name, friendId_list, TeamBattleRecord.CurrentRoomId, (JsonData result) =>
                {
                    string param = LongConnectionParamsUtils.BuildBattleFinishParam(Cid,
                    Variables.UserInfo.userId, Variables.UserInfo.name);
                    ConnectManager.Send(param);
                }));
        }
    }

    /// <summary>
    /// Stores the connection id, which every later message needs. Friend challenges request a room
    /// and other modes register for matching.
    /// </summary>
    public void onConnectResponse(JsonData data)
    {
        Debug.Log("connect response " + data.ToJson());
        Cid = data["cid"].ToString();

        //挑战好友的房主多发送了一个Requestroom
        if (exam_type == PublicDataType.FRIEND_CHALLENGE_TYPE)
        {

            string param = LongConnectionParamsUtils.BuildRequestRoomIdPramas(Cid,
            Variables.UserInfo.userId, Variables.UserInfo.name);
            ConnectManager.Send(param);
        }
        else
        {
            string param = LongConnectionParamsUtils.BuildRegisterPramas(Cid,
                Variables.UserInfo.userId, Variables.UserInfo.name);
            ConnectManager.Send(param);
        }
    }

    /// <summary>
    /// Code 0 sends the start-battle request for exam_type. Code 2071 marks a reconnection and
    /// sends the finish message, so the next 211 triggers a fresh connect. Other codes are only
    /// logged.
    /// </summary>
    public void onRegisterResponse(JsonData data)
    {
        Debug.Log("register data " + data.ToJson());
        int code = int.Parse(data["errorCode"].ToString());
        if (code == 0)
        {
            string param = LongConnectionParamsUtils.BuildBattleStartParam(Variables.UserInfo.name, Variables.UserInfo.userId, exam_type);
            ConnectManager.Send(param);
        }
        else if (code == 2071)
        {
            ReconnectionFromRegister = true;
            string param = LongConnectionParamsUtils.BuildBattleFinishParam(Cid,
                    Variables.UserInfo.userId, Variables.UserInfo.name);
            ConnectManager.Send(param);
        }
    }

    /// <summary>
    /// Code 0 stores the room id and sends the finish message, whose 211 reply ends matching. Code
    /// 2055 sets isFirstOne and keeps waiting.
    /// </summary>
    public void onStartBattleResponse(JsonData data)
    {
        Debug.Log("start battle " + data.ToJson());
        int errorCode = int.Parse(data["errorCode"].ToString());
        switch (errorCode)
        {
            case 0:
                long roomId = long.Parse(data["roomId"].ToString());
                TeamBattleRecord.CurrentRoomId = roomId;
                string param = LongConnectionParamsUtils.BuildBattleFinishParam(Cid,
                    Variables.UserInfo.userId, Variables.UserInfo.name);
                ConnectManager.Send(param);

                break;
            case 2055:
                isFirstOne = true;
                Debug.Log("2055: No Match member");
                break;
            default:
                Debug.Log("StartBattle error" + data["errorMsg"]);
                break;
        }
    }

    /// <summary>
    /// Sends the finish message only if the connection is still open. The page then leaves either
    /// when the 211 reply arrives or after 0.5 seconds, whichever comes first.
    /// </summary>
    public void OnBackClicked()
    {
        AudioClickSound();
        AudioPageChange();

        StopGame();

        if (!ConnectManager.isClose())
        {
            string param = LongConnectionParamsUtils.BuildBattleFinishParam(Cid, Variables.UserInfo.userId, Variables.UserInfo.name);

            ConnectManager.Send(param);
        }
        isGoBackToChoose = true;
        StartCoroutine(WaitSecondToGoback());
        Umeng.Analytics.Event("matchCancelInTeamBattle");
    }

    IEnumerator WaitSecondToGoback()
    {
        yield return new WaitForSeconds(0.5f);
        isGoBackToChoose = false;
        isGoBackToChooseForSure = true;
    }

    /// <summary>
    /// Outside a reconnection, only type 211 acts: it goes back or marks the match over, then
    /// clears the handlers and closes the connection. During a reconnection, the handlers are reset
    /// and the connection parameters are resent, so a new Cid starts the flow again.
    /// </summary>
    public void onBattleFinishResponse(JsonData data)
    {
        Debug.Log(data.ToJson());
        var type = int.Parse(data["type"].ToString());
        Debug.Log("Type " + type);

        if (!ReconnectionFromRegister)
        {
            if (type == 211)
            {
                if (isGoBackToChoose)
                {
                    isGoBackToChoose = false;
                    isGoBackToChooseForSure = true;
                }
                else
                {
                    isMatchOver = true;
                }
                ConnectManager.ClearHandler();
                ConnectManager.Close();
            }
        }
        else
        {
            ReconnectionFromRegister = false;
            ConnectManager.ClearHandler();
            initHandler();
            string param = LongConnectionParamsUtils.BuildConnectionParams();
            ConnectManager.Send(param);
        }
    }

    /// <summary>
    /// 请求roomid
    /// </summary>
    /// <param name="data"></param>
    public void onRequestRoomIdResponse(JsonData data)
    {
        Debug.Log(data.ToJson());
        int errorCode = int.Parse(data["errorCode"].ToString());
        if (errorCode == 0)
        {
            // A missing or null roomId counts as failure, just as a non-zero error code does.
            if (data.Keys.Contains("roomId") && data["roomId"] != null)
            {
                long roomId = long.Parse(data["roomId"].ToString());
                TeamBattleRecord.CurrentRoomId = roomId;
                isRoomIdRequested = true;
            }
            else
            {
                Toast.Show("房间创建失败");
            }
        }
        else
        {
            Toast.Show("房间创建失败");
        }
    }

    /// <summary>
    /// Swaps the animations and shows the success text, waits one second, then opens the answer
    /// page and closes this one.
    /// </summary>
    IEnumerator ShowMatchSuccess()
    {
        MatchingAnimation.SetActive(false);
        MatchOverAnimation.SetActive(true);

        if (exam_type == PublicDataType.FRIEND_CHALLENGE_TYPE)
        {
            MatchInfo.text = "创建成功!"; 
        }
        else
        {
            MatchInfo.text = "找到啦，马上开始考试!";
        }
        MatchInfo.gameObject.SetActive(true);
        textCollection.SetActive(false);

        AudioTeamBattleFindRoom();

        yield return new WaitForSeconds(1);

        AudioPageChange();
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "TeamBattleAnswerPage";
        StartPageAndFinishSelf(intent);
    }

    void OnDestroy()
    {
        if (IsInvoking("GetNetWorkStatusByTimeSpan"))
            CancelInvoke("GetNetWorkStatusByTimeSpan");

        // Clears the handlers so that later messages on the shared connection do not reach this
        // destroyed page.
        ConnectManager.ClearHandler();
    }

    /// <summary>
    /// Reduces the local physical value right away (by one for the super scholar type and by the
    /// cost constant for the other two), then reports the cost to the server. Friend challenges and
    /// other types cost nothing.
    /// </summary>
    public void ReduceStrength()
    {
        switch (exam_type)
        {
            case PublicDataType.SUPER_SCHOLAR_TYPE:
                Variables.UserInfo.physical--;
                StartCoroutine(ServiceProvider.TeamBattleCostPower(PublicDataType.SUPER_SCHOLAR_COST, onResponse));
                break;
            case PublicDataType.PROFESSOR_TYPE:
                Variables.UserInfo.physical -= PublicDataType.PROFESSOR_COST;
                StartCoroutine(ServiceProvider.TeamBattleCostPower(PublicDataType.PROFESSOR_COST, onResponse));
                break;
            case PublicDataType.LEARN_GOD_TYPE:
                Variables.UserInfo.physical -= PublicDataType.LEARN_GOD_COST;
                StartCoroutine(ServiceProvider.TeamBattleCostPower(PublicDataType.LEARN_GOD_COST, onResponse));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// On success the power display is refreshed from the already reduced local value. On failure
    /// the message is only logged, and the local value is not restored.
    /// </summary>
    public void onResponse(JsonData data)
    {
        int errorCode = int.Parse(data["errorCode"].ToString());
        if (errorCode == 0)
        {
            Debug.Log("体力扣除成功");

            if (this.mPowerController != null)
            {
                this.mPowerController.SetPower(Variables.UserInfo.physical);
            }
        }
        else
        {
            string errorMsg = data["errorMsg"].ToString();
            Debug.Log(errorMsg);

        }
    }
}
