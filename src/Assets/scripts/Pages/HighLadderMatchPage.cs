/*
 * Runs the ladder match waiting page: it opens a long connection, registers the player and waits
 * for a matched opponent, a challenged friend or, in plain ladder play, a robot, then moves to
 * topic selection. Most connection handlers just record results in fields such as _errorMsg,
 * IsReadyToPK, isRobort and isGoBackToMain. Update acts on those flags each frame: it shows
 * dialogs, builds the opponent card, charges power or leaves. Awake resets the connection and
 * match records, and Start reads the intent before initHandler chooses port and handlers and the
 * first request is sent. The nested Controller opens this page for challenges and sends refusals.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using LitJson;

public class MatchSceneFromChallengeController : BaseLevelBehaviour {

	/// <summary>
	/// Guards isGoBackToMain, which both OnBattleFinish and WaitSecondToGoback set and Update
	/// reads.
	/// </summary>
	private UnityEngine.Object lockGoBackToMain = new UnityEngine.Object();

	// 旋转角度相关
	public float angleRatio;
	public static float timeSpanDuring2Pi = 1f; // 正弦函数周期时间
	public static float repeatingTime = 0.005f; // 重复执行间隔时间
	public static int amplitude = 5; // 振幅
	/// <summary>
	/// Starting heights written by setOriginPositon, one per entry of txtWaitArray.
	/// </summary>
	public float[] originalPosY;

	// 蹦跳相关 文字旋转
	private int animationTextCount = 0;
	/// <summary>
	/// Index of the next text in txtWaitArray to lift; it wraps back to 0 after the last one.
	/// </summary>
	private int animationJumpNum = 0;
	public static float timeSpanDuringJumpAndBack = 0.15f; // 下蹦时间
	public GameObject oRadarPanel;
	public GameObject oUpperPanel;
	public GameObject oLowerPanel;
	public GameObject toastInstead;

	public GameObject NoFriendReplayPanel;
	//views
	public GameObject txtWaitObject;
	public Text txtWaitMe;
	public Text[] txtWaitArray;
	public Button btnCancel;
	public Image AnimationImage;

	//connection part!
	private LongConnectionManager ConnectManager;
	/// <summary>
	/// Stays -1 unless getParams reads opponent_id; it goes into the start request as it is.
	/// </summary>
	private long mOpponentId = -1;
	private TmplUserInfoController userMeControl;
	private TmplUserInfoController userOpponentControl;
	private RadarController radarController;

	/// <summary>
	/// Set by connection handlers and shown by Update in a dialog, then cleared so each message
	/// appears once.
	/// </summary>
	private string _errorMsg = null;
	private string _friendName = null;
	private bool IsReadyToPK = false;
	private bool IsStopRobot = false;
	/// <summary>
	/// Starts true; onPowerResponse clears it after a successful power charge, and Update then
	/// moves to topic selection and sets it back.
	/// </summary>
	private bool IsNetWorkBreak = true;
	/// <summary>
	/// Goes false on the first detected network loss so the notice and the return to main happen
	/// only once.
	/// </summary>
	private bool EnableNetWorkStatus = true;

	/// <summary>
	/// Neither this nor isBeenChallenged set means plain ladder play, which costs power and can
	/// fall back to a robot.
	/// </summary>
	private bool isFromChallenge = false;
	private bool isBeenChallenged = false;
	/// <summary>
	/// Set when the server reports waiting for the other side in plain ladder play; Update consumes
	/// it to start the five-second robot timer.
	/// </summary>
	private bool isRobort = false;

	private bool shouldDissmis = false;

	private bool isNormalBreak = false;

	private bool isGoBackToMain = false;
	private bool isRegisterError = false;

	/// <summary>
	/// Only affects analytics: confirming the dialog logs an extra event when the opponent was
	/// busy.
	/// </summary>
	private bool isOppoentPlayingGame = false;

	private Coroutine robotCoroutine;

	/// <summary>
	/// Closes any existing connection and clears handlers on the instance in use, so handlers from
	/// earlier pages are gone before initHandler adds these ones; it also empties chosen topics,
	/// right and wrong answer lists and item use counts.
	/// </summary>
	void Awake() {
		if (LongConnectionManager.IsInstanceExist()) {
			ConnectManager = LongConnectionManager.GetInstance ();
			ConnectManager.Close();
		}

		ConnectManager = LongConnectionManager.GetInstance();
		ConnectManager.ClearHandler();

		if (StaticInfo.TopicHadChosed.Count != 0) {
			StaticInfo.TopicHadChosed.Clear();
		}
		Variables.IsPlayingGame = true;

		// Phase step per animationSimulator tick: 2π × 0.005 / 1 ≈ 0.0314 rad, so a full wave
		// takes 200 ticks, about one second at the 0.005 s repeat.
		angleRatio = (float)(2 * Math.PI * MatchSceneFromChallengeController.repeatingTime / MatchSceneFromChallengeController.timeSpanDuring2Pi);

		FightResult.mRightQuestionIdArray.Clear();
		FightResult.mWrongQuestionIdArray.Clear();

		ArenaRecord.CardSelectCount = 0;
		ArenaRecord.GoldSelectCount = 0;
	}

	public void setAnimationImage() {
		AnimationImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// Pause between jump rounds: after the last text has jumped, waits 0.5 s and restarts the
	/// repeating jump unless it is already running.
	/// </summary>
	IEnumerator waitIntheEndofText() {
		yield return new WaitForSeconds(0.5f);
		if (!this.IsInvoking("animationJumpSimulator")) {
			this.InvokeRepeating("animationJumpSimulator", MatchSceneFromChallengeController.timeSpanDuringJumpAndBack / 2, MatchSceneFromChallengeController.timeSpanDuringJumpAndBack);
		}
	}

	/// <summary>
	/// Lifts one text by amplitude over half of timeSpanDuringJumpAndBack (0.075 s), and iTween
	/// then calls animationJumpGoBack with the same index. With the 0.15 s repeat the texts jump
	/// one after another; after the last index the counter wraps to 0, the repeat is cancelled and
	/// waitIntheEndofText schedules the next round.
	/// </summary>
	private void animationJumpSimulator() {
		Hashtable hashtable = new Hashtable();
		hashtable.Add("time", MatchSceneFromChallengeController.timeSpanDuringJumpAndBack / 2);
		hashtable.Add("loopType", "none");
		hashtable.Add("position", new Vector3(txtWaitArray[animationJumpNum].rectTransform.position.x, txtWaitArray[animationJumpNum].rectTransform.position.y + MatchSceneFromChallengeController.amplitude, txtWaitArray[animationJumpNum].rectTransform.position.z));
		hashtable.Add("oncomplete", "animationJumpGoBack");
		hashtable.Add("oncompleteparams", animationJumpNum);
		hashtable.Add("oncompletetarget", gameObject);
		
		iTween.MoveTo(txtWaitArray[animationJumpNum].gameObject, hashtable);
		animationJumpNum = (animationJumpNum+1) % txtWaitArray.Length;
		if (animationJumpNum == 0) {
			this.CancelInvoke("animationJumpSimulator");
			StartCoroutine(waitIntheEndofText());
		}
	}

	/// <summary>
	/// Moves the text down by amplitude from where it is now, so it returns to its start only if
	/// the upward move has finished.
	/// </summary>
	private void animationJumpGoBack(int goBackNum) {
		iTween.MoveTo(txtWaitArray[goBackNum].gameObject, new Vector3(txtWaitArray[goBackNum].rectTransform.position.x, txtWaitArray[goBackNum].rectTransform.position.y - MatchSceneFromChallengeController.amplitude, txtWaitArray[goBackNum].rectTransform.position.z), MatchSceneFromChallengeController.timeSpanDuringJumpAndBack / 2);
	}

	/// <summary>
	/// Cosine wave across the texts: each tick advances the shared phase, and text i gets an extra
	/// offset of π·i/(n−1), so with four texts the offsets are 0, π/3, 2π/3 and π and the first and
	/// last move in opposite directions. The y value is set outright, not added.
	/// </summary>
	private void animationSimulator() {
		animationTextCount++;
		for (int i = 0; i < txtWaitArray.Length; i++) {
			txtWaitArray[i].rectTransform.localPosition = new Vector3(txtWaitArray[i].rectTransform.localPosition.x, (float)(MatchSceneFromChallengeController.amplitude*Math.Cos(angleRatio*animationTextCount + (Math.PI * i / (txtWaitArray.Length-1)))), txtWaitArray[i].rectTransform.localPosition.z);
		}
	}

	/// <summary>
	/// Puts each text at its phase-zero height amplitude·cos(π·i/(n−1)), e.g. 5, 2.5, −2.5 and −5
	/// for four texts, stores those heights, then starts the wave repeating every repeatingTime.
	/// </summary>
	private void setOriginPositon() {
		originalPosY = new float[txtWaitArray.Length];
		for (int i = 0; i < txtWaitArray.Length; i++) {
			txtWaitArray[i].rectTransform.localPosition = new Vector3(txtWaitArray[i].rectTransform.localPosition.x, (float)(MatchSceneFromChallengeController.amplitude*Math.Cos(0 + (Math.PI * i / (txtWaitArray.Length-1)))), txtWaitArray[i].rectTransform.localPosition.z);
			originalPosY[i] = txtWaitArray[i].rectTransform.localPosition.y;
		}
		InvokeRepeating("animationSimulator", MatchSceneFromChallengeController.repeatingTime, MatchSceneFromChallengeController.repeatingTime);
	}

	void Start () {
		base.Start ();
		Variables.radarRatio = 1f;
		// The ratio comes from the first radar item, in radarIdArray order, that the user holds
		// with status 1; the loop stops there even if that id matches none of the three known ids,
		// leaving 1.
		for (int i = 0; i < ItemHolder.radarIdArray.Count; i++) {
			if (Variables.userItemTable.ContainsKey(ItemHolder.radarIdArray[i])) {
				UseItemInfo useItemInfo = (UseItemInfo)Variables.userItemTable [ItemHolder.radarIdArray [i]];
				if (useItemInfo.status == 1) {
					if (ItemHolder.radarIdArray [i] == PublicDataType.radarWith1p2_Id) {
						Variables.radarRatio = 1.2f;
					} else if(ItemHolder.radarIdArray [i] == PublicDataType.radarWith1p5_Id) {
						Variables.radarRatio = 1.5f;
					} else if(ItemHolder.radarIdArray [i] == PublicDataType.radarWith2_Id) {
						Variables.radarRatio = 2f;
					}
					break;
				}
			}
		}

		userMeControl = TmplUserInfoController.createUserInfoInsidePanel(oUpperPanel.transform);
		userMeControl.SendMessage("fillUserInfo", Variables.UserInfo);
		txtWaitObject.SetActive(true);
		txtWaitMe.gameObject.SetActive(true);

		// Starts the bouncing wait text: first jump after 0.075 s, then one every 0.15 s.
		InvokeRepeating("animationJumpSimulator", MatchSceneFromChallengeController.timeSpanDuringJumpAndBack/2, MatchSceneFromChallengeController.timeSpanDuringJumpAndBack);

	
		// getParams must run before initHandler, since the challenge flags it reads choose the
		// port and which handlers are added.
		getParams();
		initHandler();
		SendConnectionRequest();
		radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, null);
		radarController.drawRaderChart(Methods.ConvertArrayIntToFloat(Variables.UserInfo.rightCurrentScores));

		// Only the challenger gets a 30-second countdown on the cancel button; when it runs out
		// the button is hidden and the no-reply panel is shown.
		if (isFromChallenge) {
			btnCancel.gameObject.SetActive (true);
			Text txtBtnCancel = btnCancel.GetComponentInChildren<Text>();
			AlertTimer alertTimer = new AlertTimer(this, "btncancel");
			alertTimer.SetRepeatCallback((object tag, int restSecond) =>
			{
				txtBtnCancel.text = restSecond + "s";
			});
			alertTimer.SetTimeOverCallback((tag) =>
			{
				btnCancel.gameObject.SetActive(false);
				NoFriendReplayPanel.SetActive(true);
			});
			alertTimer.Start(30);
		}
	}


	private void setHeadAnimation() {
		setAnimationImage();
		txtWaitObject.SetActive(false);
		txtWaitMe.gameObject.SetActive(false);

		if (IsInvoking("animationSimulator")) {
			CancelInvoke("animationSimulator");
		}

		if (IsInvoking("animationJumpSimulator")) {
			CancelInvoke("animationJumpSimulator");
		}
	}

	/// <summary>
	/// Polled once a second from OnEnable; on the first loss it shows the network notice, stops
	/// polling and leaves the page one second later through onBackKeyDown.
	/// </summary>
	void GetNetWorkStatusByTimeSpan(){
		if (!DeviceUtils.IsNetworkAvailable() && EnableNetWorkStatus){
			EnableNetWorkStatus = false;
			NetWorkAttention.Create().Show();
			CancelInvoke("GetNetWorkStatusByTimeSpan");
			Invoke("GoBackToMainWhenNetWorkError",1);
		}
	}
	
	void GoBackToMainWhenNetWorkError(){
		onBackKeyDown();
	}

	void OnDestroy () {
		if(IsInvoking("GetNetWorkStatusByTimeSpan")){
			CancelInvoke("GetNetWorkStatusByTimeSpan");
		}
	}

	/// <summary>
	/// Checks the network at once; with no connection it shows the notice and leaves after one
	/// second, otherwise it starts the one-second poll unless it is already running.
	/// </summary>
	void OnEnable(){
		GlobalMessageBridge.isInQuiz = true;
		EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
		if (!EnableNetWorkStatus) {
			NetWorkAttention.Create().Show();
			Invoke("GoBackToMainWhenNetWorkError",1);
		} else if(!IsInvoking("GetNetWorkStatusByTimeSpan")){
			InvokeRepeating("GetNetWorkStatusByTimeSpan",1f,1);
		}
	}

	void Update () {
		base.Update ();
		StartGame();
		if (_errorMsg != null) {
			finishWaitingWithReason (_errorMsg);
			_errorMsg = null;
		}

		// Cancels the pending robot request once a real opponent has answered; this check repeats
		// every frame while IsStopRobot stays true.
		if(IsStopRobot){
			if (robotCoroutine != null) {
				StopCoroutine(robotCoroutine);
			}
		}

		// Opponent found: builds the opponent card from ArenaRecord.OpponentInfo, or from a fixed
		// UserBean when that is null. Plain ladder play first charges PublicDataType.LABBER_COST
		// power and continues in onPowerResponse; challenge modes go straight to topic selection.
		if (IsReadyToPK) {
			AudioLadderMatchSuccess();
			userOpponentControl = TmplUserInfoController.createUserInfoInsidePanel(oLowerPanel.transform);
			if(ArenaRecord.OpponentInfo == null){
				userOpponentControl.SendMessage("fillUserInfo", new UserBean("fake user",1,2,1000,"rank here","CN"));
			}else{
				userOpponentControl.SendMessage("fillUserInfo", ArenaRecord.OpponentInfo);
			}
			IsReadyToPK = false;
			if (!isBeenChallenged && !isFromChallenge) {
				StartCoroutine(ServiceProvider.LabberCostPower(PublicDataType.LABBER_COST, onPowerResponse));
			} else {
				StartCoroutine (GotoSelectTopic());
			}
		}

		// Reached after a successful power charge: refreshes the power display and moves on to
		// topic selection.
		if(!IsNetWorkBreak){
			IsNetWorkBreak = true;
			if(mPowerController != null){
				mPowerController.SetPower(Variables.UserInfo.physical);
			}
			StartCoroutine(GotoSelectTopic());
		}		

		// Starts the robot timer once per isRobort signal and keeps the handle so IsStopRobot can
		// cancel it.
		if(isRobort){
			robotCoroutine = StartCoroutine(WaitFiveSecondToSendRobot());
			isRobort = false;
		}

		// Removes the handlers and closes the connection before finishing the page.
		lock(lockGoBackToMain){
			if(isGoBackToMain){
				ConnectManager.ClearHandler();
				ConnectManager.Close();
				AudioPageChange();
				Finish();
				StopGame();
			}
		}

		if(shouldDissmis){
			onBackKeyDown();
			shouldDissmis = false;
		}
	}

	/// <summary>
	/// Shows the opponent's scores as a second radar chart, waits 3 s, then opens
	/// HighLadderSelectTopicPage and finishes this page.
	/// </summary>
	private System.Collections.IEnumerator GotoSelectTopic() {
		radarController.drawSecondRaderChart(Methods.ConvertArrayIntToFloat(ArenaRecord.OpponentInfo.curScores));
		yield return new WaitForSeconds(3);

		AudioPageChange();

		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "HighLadderSelectTopicPage";

		StartPageAndFinishSelf(intent);
	}

	/// <summary>
	/// Without a start intent every field keeps its default, meaning plain ladder play with
	/// opponent -1, and isInChanllengeMode is left untouched.
	/// </summary>
	private void getParams(){
		if(mStartIntent == null){
			return;
		}

		mOpponentId = mStartIntent.GetParams<long>("opponent_id",-1);
		_friendName = mStartIntent.GetParams<string>("opponent_name",string.Empty);
		isFromChallenge = mStartIntent.GetParams<bool>("isFromChallenge",false);
		isBeenChallenged = mStartIntent.GetParams<bool>("isBeenChallenged",false);
		Variables.isInChanllengeMode = isFromChallenge || isBeenChallenged ;
	}

	/// <summary>
	/// Shows a one-button dialog; confirming leaves through onBackKeyDown.
	/// </summary>
	private void finishWaitingWithReason(string text) {
		Debug.Log ("finishWaitingWithReason:" + text);
		Dialog.Create(this).setDialogActionType(false).SetContent(text).SetPositiveText("确定").SetPositiveAction(()=>{
			if (isOppoentPlayingGame) {
				Umeng.Analytics.Event("opponentPlayHintSure");
			}
			onBackKeyDown();
		}).Show();
	}

	/// <summary>
	/// Challenge modes connect with 7001, plain ladder play with 5001. Handler 213 (robot reply) is
	/// only added in plain ladder play and 219 (refusal) only for the challenger; the others are
	/// added in every mode.
	/// </summary>
	private void initHandler() {
		Debug.Log ("connect hahah");
		ConnectManager.Connect (isFromChallenge || isBeenChallenged ? 7001 : 5001);
		ConnectManager.AddHandler(201, OnConnectionReplay);
		ConnectManager.AddHandler(207, OnRegisterReply);
		if (!isFromChallenge && !isBeenChallenged) {
			ConnectManager.AddHandler(213, OnRobotReply);
		}
		if (isFromChallenge) {
			ConnectManager.AddHandler (219, onPKRefusedResponse);
		}
		ConnectManager.AddHandler(205, OnFriendPKReply);	
		ConnectManager.AddHandler(211, OnBattleFinish);
		ConnectManager.AddHandler (808, OnKeepAlive);
	}

	private void SendConnectionRequest() {
		Debug.Log ("connect");
		string content = LongConnectionParamsUtils.BuildConnectionParams ();
		ConnectManager.Send(content);
	}

	public void OnKeepAlive(JsonData data){
		Debug.Log (data.ToJson());
		Toast.Show("重连成功");
	}

	/// <summary>
	/// Reply to the first request: stores the cid, which later finish requests reuse, and sends the
	/// registration with the player's profile.
	/// </summary>
	public void OnConnectionReplay(JsonData data) {
		Debug.Log ("OnConnectionReplay");
		Debug.Log (data.ToJson());
		ArenaRecord.Cid = data ["cid"].ToString ();
		string Content = LongConnectionParamsUtils.BuildRegisterPramas(
			Variables.UserInfo.userId,
			ArenaRecord.Cid,
			Variables.UserInfo.name, 
			Variables.UserInfo.headerURL, 
			Variables.UserInfo.gender,
			Variables.UserInfo.region, 
			Variables.UserInfo.rankscore,
			Variables.UserInfo.rankNum,
			Variables.UserInfo.level,
			Variables.UserInfo.curScores);
		ConnectManager.Send (Content);
	}

	/// <summary>
	/// On success sends the start request for the current mode with mOpponentId; on 2071 it sends a
	/// finish request and sets isRegisterError, so the following 211 reply restarts the connection
	/// instead of leaving. Other codes are ignored.
	/// </summary>
	public void OnRegisterReply(JsonData jsonData) {
		Debug.Log ("OnRegisterReply " + jsonData.ToJson());
		if ((int)jsonData ["errorCode"] == 0) {
			string param;
			if (isFromChallenge || isBeenChallenged) {
				param = LongConnectionParamsUtils.BuildLadderChallengeStartParam(Variables.UserInfo.userId, mOpponentId );
			} else {
				param = LongConnectionParamsUtils.BuildBattleStartParam(Variables.UserInfo.userId, mOpponentId);
			}
			ConnectManager.Send(param);
		} else if ((int)jsonData["errorCode"] == 2071) {
			// 异常退出
			string Content = LongConnectionParamsUtils.BuildBattleFinishParam(ArenaRecord.Cid,Variables.UserInfo.userId, Variables.UserInfo.name);
			ConnectManager.Send(Content);			
			isRegisterError = true;
		}
	}

	/// <summary>
	/// Only 2191 is acted on: it sets a refusal message naming the friend, which Update then shows.
	/// </summary>
	public void onPKRefusedResponse(JsonData data) {
		Debug.Log ("onPKRefusedResponse data " + data.ToJson());
		int errorCode = int.Parse(data["errorCode"].ToString());
		if (errorCode == 2191) {
			Debug.Log ("对方已拒绝");
			_errorMsg = _friendName + "拒绝了你的挑战，下次再挑战他吧！";
		}
	}

	/// <summary>
	/// Code 0 stops any robot request and loads the opponent and topics; 2051, 2053, 2054 and 2056
	/// set a message for Update to show; 2055 marks this player as IsFatherUser and, in plain
	/// ladder play only, asks Update to start the robot timer; -999 shows a toast; other codes only
	/// clear IsReadyToPK.
	/// </summary>
	public void OnFriendPKReply(JsonData jsonData) {
		Debug.Log ("OnFriendPKReply!" + jsonData.ToJson());
		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());
		switch (errorCode) {
		case 0:
			IsStopRobot = true;
			ArenaRecord.IsRobotMode = false;
			ArenaRecord.ParseMenInfo (jsonData);
			ArenaRecord.ParseBattleTopic(jsonData["topics"]);
			IsReadyToPK = true;
			break;

		case 2051:
		case 2053:
		case 2054:
			_errorMsg = _friendName + "正在进行游戏，稍后再挑战他吧！";
			Debug.Log ("errorMsg: " + _errorMsg);
			isOppoentPlayingGame = true;
			break;
		case 2055:
			Debug.Log ("2055:(等待对方连接)");
			Variables.IsFatherUser = true;
			isRobort = !isFromChallenge && !isBeenChallenged; 
			break;
		case 2056:
			_errorMsg = "很可惜，本次挑战已结束，建议挑战回去哦~";
			Debug.Log ("errorMsg: " + _errorMsg);
			break;
		case -999: //unkonwn error
			Toast.Show("网络错误");
			break;
		default:
			Debug.Log("OnRegister error" + jsonData["errorMsg"]);
			IsReadyToPK = false;
			break;
		}
	}

	/// <summary>
	/// Ignored once a real opponent has answered. On code 0 it switches to robot mode, loads the
	/// robot, its topics and its answer list, then sets IsReadyToPK.
	/// </summary>
	public void OnRobotReply(JsonData data) {
		if(!IsStopRobot){
			IsStopRobot = false;
			Variables.IsFatherUser = true;
			Debug.Log ("onRobotreply " + data.ToJson());
			if(int.Parse(data["errorCode"].ToString()) == 0) {
				ArenaRecord.IsRobotMode = true;
				ArenaRecord.ParseRobotInfo (data ["user"]);
				ArenaRecord.ParseBattleTopic (data ["topics"]);
				ArenaRecord.ParseRobotAnswerList(data);
				IsReadyToPK = true;
			}
		}
	}

	/// <summary>
	/// Normally asks Update to leave the page. After a 2071 registration error it instead closes
	/// the connection, re-adds the handlers and sends a new connection request, so the flow
	/// restarts at OnConnectionReplay.
	/// </summary>
	public void OnBattleFinish(JsonData data) {
		Debug.Log(data.ToJson());
		if(!isRegisterError){
			Variables.isInChanllengeMode = false;
			lock(lockGoBackToMain){
				isGoBackToMain = true;
				Variables.IsPlayingGame = false;
			}
		}else{
			isRegisterError = false;
			if (LongConnectionManager.IsInstanceExist()) {
				ConnectManager = LongConnectionManager.GetInstance ();
				ConnectManager.Close();
			}
			ConnectManager = LongConnectionManager.GetInstance ();
			ConnectManager.ClearHandler();
			initHandler();
			SendConnectionRequest();
		}
	}

	/// <summary>
	/// Tells the server the battle is finished; WaitSecondToGoback then sets the leave flag 0.5 s
	/// later.
	/// </summary>
	public override void onBackKeyDown() {
		string Content = LongConnectionParamsUtils.BuildBattleFinishParam(ArenaRecord.Cid, Variables.UserInfo.userId, Variables.UserInfo.name);
		ConnectManager.Send(Content);
		StartCoroutine(WaitSecondToGoback());
	}

	public void onMatchCancelClicked() {
		AudioClickSound ();
		AudioPageChange ();
		onBackKeyDown();
		Umeng.Analytics.Event ("matchSceneCancel");
	}

	public void onFriendNoReplyClicked() {
		AudioClickSound ();
		AudioPageChange ();
		onBackKeyDown();
		Umeng.Analytics.Event ("friendNoReplySureBtn");
	}

	public void onFriendChallengeCancelBySelfClicked() {
		AudioClickSound ();
		AudioPageChange ();
		onBackKeyDown();
		Umeng.Analytics.Event ("FriendChallengeCancelBySelf");
	}
	
	/// <summary>
	/// Code 0 deducts one point of physical and lets Update continue to topic selection; -999 and
	/// any other code leave the page waiting.
	/// </summary>
	public void onPowerResponse(JsonData jsonData) {
		int errorCode = int.Parse (jsonData ["errorCode"].ToString ());
		if (errorCode == 0) {
			Variables.UserInfo.physical--;
			IsNetWorkBreak = false;
		} else if(errorCode == -999) {
			IsNetWorkBreak = true;
		}
	}

	/// <summary>
	/// Requests a robot opponent after 5 s unless IsStopRobot has cancelled the coroutine first.
	/// </summary>
	private IEnumerator WaitFiveSecondToSendRobot(){
		yield return new WaitForSeconds( 5 );
		string param = LongConnectionParamsUtils.BuildRobotModeParam(Variables.UserInfo.userId);
		ConnectManager.Send(param);
	}

	private IEnumerator WaitSecondToGoback(){
		Variables.isInChanllengeMode = false;
		yield return new WaitForSeconds( 0.5f );
		lock(lockGoBackToMain){
			isGoBackToMain = true;
			Variables.IsPlayingGame = false;
			StopGame();
		}
	}

	/// <summary>
	/// create(level) gives an instance whose challenge and accept open HighLadderMatchPage with the
	/// intent keys getParams reads; create() gives one that connects on 7001 for refuse.
	/// </summary>
	public class Controller{
		private BaseLevelBehaviour baseLevel;
		private long challengerId;
		private string cid;

		private Controller(){
			connectManager = LongConnectionManager.GetInstance();
			connectManager.Connect(7001);
		}


		private Controller(BaseLevelBehaviour level)
		{
			if(null == level)
			{
				Debug.LogError("usage of \"MatchSceneFromChallengeController.Controller\" error: " + level );
			}
			else{
				baseLevel = level;
			}
		}

		public static Controller create(BaseLevelBehaviour level)
		{
			return new Controller(level);
		}

		public static Controller create(){
			Debug.Log ("simplified for accept");
			return new Controller();
		}

		public void challenge(string friendName, long friendId){
			Debug.Log ("MatchSceneFromChallengeController.Controller.challenge");
			if(null == baseLevel)
			{
				Debug.LogError("usage of \"MatchSceneFromChallengeController.Controller\" error: baseLevel null");
			}

			LevelIntent intent = new LevelIntent();
			intent.NewPageName = "HighLadderMatchPage";
			intent.AddParams ("opponent_id", friendId);
			intent.AddParams ("opponent_name", friendName);
			intent.AddParams ("isBeenChallenged", false);
			intent.AddParams ("isFromChallenge", true);
			baseLevel.StartPage(intent);
		}

		/// <summary>
		/// Needs a level; without one it logs and returns before building the intent.
		/// </summary>
		public void accept(long chaId) {
			if (null == baseLevel) {
				Debug.LogError("usage of \"Controller.accept\" error: baseLevel null");
				return;
			}

			LevelIntent intent = new LevelIntent();
			intent.NewPageName = "HighLadderMatchPage";
			Debug.Log(chaId);
			intent.AddParams ("opponent_id", chaId);
			intent.AddParams ("isFromChallenge", false);
			intent.AddParams ("isBeenChallenged", true);
			baseLevel.StartPage(intent);

		}

		/// <summary>
		/// Static and shared by all instances; refuse sets it to null after the 211 reply, so a
		/// later refuse logs and returns until create() connects again.
		/// </summary>
		private static LongConnectionManager connectManager;

		/// <summary>
		/// Refusal is a chain on the shared connection: the 201 reply gives the cid used to send
		/// the refusal, a 219 reply with code 0 sends a finish request, and a 211 reply closes and
		/// drops the connection. The connection request sent at the end starts the chain.
		/// </summary>
		public void refuse(long chaId) {
			if (connectManager == null) {
				Debug.LogError("usage of \"Controller.refuse\" error");
				return;
			}
			challengerId = chaId;
			
			connectManager.AddHandler(201, (JsonData data) => {
				Debug.Log("connect response " + data.ToJson());
				cid = data["cid"].ToString();	
				string refuseReq = LongConnectionParamsUtils.BuildRefuseChallengeParam(cid, challengerId);
				connectManager.Send(refuseReq);
			});
			
			connectManager.AddHandler(219, (JsonData data) => {
				Debug.Log(data.ToJson());
				int  errorCode = int.Parse(data["errorCode"].ToString());
				if(errorCode == 0) {
					string finishReq = LongConnectionParamsUtils.BuildBattleFinishParam(cid, Variables.UserInfo.userId, Variables.UserInfo.name);
					connectManager.Send(finishReq);
				}
			});
			
			connectManager.AddHandler (211, (JsonData data) => {
				Debug.Log (data.ToJson ());
				int type = int.Parse (data ["type"].ToString ());
				Debug.Log ("Type " + type);
				if (type == 211) {
					
					connectManager.Close();
					connectManager = null;
				}
			});
			string connectionReq = LongConnectionParamsUtils.BuildConnectionParams();
			connectManager.Send(connectionReq);

		}
		private static LongConnectionManager.onReceive jd ;
	}

}
