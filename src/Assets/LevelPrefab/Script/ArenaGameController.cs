/*
 * Runs one timed round of an arena quiz battle. It shows questions one at a time, scores the
 * player's answers and sends each score to the server over the long connection. The opponent's
 * scores come either from server replies or, in robot mode, from a scripted answer list that a
 * coroutine replays. Score changes go to the head area by SendMessage, and the head area animates
 * them. A one-second timer counts down, and when it ends or the player quits, gameOver saves the
 * round and opens the next topic page or the result page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ArenaGameController : BaseLevelBehaviour {

	/// <summary>
	/// Scoring: a right answer earns SCORE_ADD plus SCORE_CONTINUE_RIGHT for each right answer just
	/// before it, and a wrong answer gives SCORE_MINUS. TIME_INTERVAL is the round length in
	/// seconds.
	/// </summary>
	private const int SCORE_ADD = 20;
	private const int SCORE_MINUS = -8;
	private const int SCORE_CONTINUE_RIGHT = 5;
	private const int TIME_INTERVAL = 32;
	public int ConWinnerAward=0;
	public bool isWinnerFirst = false;
	public Text timeText; /* 倒计时 */
	private int mRestTime;
	private bool isTimerRunning;
	LongConnectionManager ConnectionManager;

	public Text Txt_myMoneyNum; /* 秘书余额 */

	/* 两端头像及得分部分 */
	public GameObject headAreaObject;

	public GameObject timer;

	public GameObject question;

	public GameObject hintWhenNoQuestion;

	/* 退出游戏界面 */
	public GameObject ExitPanel;

	public GameObject ExitPanel_ForEsc;

	private ArrayList mQuestionOptionsList;
	private int mSelfQuestionIndex;//自己的题数

	private int mOpponentTotalScore;
	private int mSelfTotalScore;
	private int mContinueAnswerRight;
	private bool isTimeOver = false;//是否结束

	/// <summary>
	/// Guards the hand-off of one opponent score change: updateOpponentScore sets setToOther and
	/// setToScore, and Update reads them and forwards the change to the head area.
	/// </summary>
	private Object LockAnswer = new Object();
	private bool setToOther = false;
	private int setToScore = 0;

	/// <summary>
	/// Switches between 0 and 1 on each OnApplicationPause call, so calls are handled as leave and
	/// return pairs; exitTime is set on the leave call.
	/// </summary>
	public int PressHomeStatus = 0;
	public Object lockObject = new Object();
	private System.DateTime exitTime;

	bool EnableNetWorkStatus = true;

	/// <summary>
	/// Set before each page change in gameOver; while it is false, OnDestroy treats the destruction
	/// as leaving the battle and sends a finish message.
	/// </summary>
	public bool NormalDestory = false;
	public bool isPressEsc = false;

	/// <summary>
	/// Tracks whether the Escape dialog is open, so the next Escape press closes it instead of
	/// opening another.
	/// </summary>
	private bool setDialog = false;

	Canvas mCanvas;
	public RenderMode CurrentMode;

	private Image mWholeBackground;

	/// <summary>
	/// 发送答题请求
	/// </summary>
	/// <param name="choice">Choice.</param>
	/// <param name="index">Index.</param>
	/// <param name="scores">Scores.</param>
	/// 
	public static int questionIndexAnswer=-1;
	/// <summary>
	/// In robot mode "-1" is sent in place of an opponent cid.
	/// </summary>
	private void SendAnswerRequest(int choice, int index,int scores) {
		string opponentCid = ArenaRecord.IsRobotMode ? "-1" : ArenaRecord.OpponentInfo.cid;
		string param = LongConnectionParamsUtils.BuildAnswerScoreParam(ArenaRecord.Cid, choice, index, scores, opponentCid);
		ConnectionManager.Send(param);
	}

	public void resetTimer(){
		timeText.text = TIME_INTERVAL.ToString ();
		float r = 123.0f / 255f;
		float g = 202.0f / 255f;
		float b = 13f / 255f;
		timeText.color = new Color (r, g, b);
	}

	/// <summary>
	/// Keeps the head area alive across scene loads and registers OnQuestionAnswerReply for
	/// connection replies with code 204.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad (headAreaObject);
		ConnectionManager = LongConnectionManager.GetInstance ();
		ConnectionManager.AddHandler (204, OnQuestionAnswerReply);
	}

	/// <summary>
	/// Called every second once Start has set it up. The warning appears only when the network goes
	/// from available to unavailable, because EnableNetWorkStatus keeps the last result.
	/// </summary>
	void GetNetWorkStatusByTimeSpan(){
		if (!DeviceUtils.IsNetworkAvailable () && EnableNetWorkStatus) {
			NetWorkAttention.Create ()
				.Show ();
		}
		EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable ();
	}

	void OnDestroy() {
		if (IsInvoking ("GetNetWorkStatusByTimeSpan")) {
			CancelInvoke ("GetNetWorkStatusByTimeSpan");
		}
		if (this.gameObject != null) {
			mCanvas.renderMode = CurrentMode;
		}
		Variables.usePropCount = 0;
		// When gameOver did not run first, the server is still told that the battle has finished.
		if (!NormalDestory) {
			Variables.IsPlayingGame = false;
			string param = LongConnectionParamsUtils.BuildBattleFinishParam (ArenaRecord.Cid, Variables.UserInfo.userId,Variables.UserInfo.name);
			ConnectionManager.Send (param);
		}
	}

	void OnApplicationPause() {
		if (PressHomeStatus == 0) {
			exitTime = System.DateTime.Now;
		} else if (PressHomeStatus == 1) {
			// On the return call the time spent away is taken off the countdown. For example, 20
			// seconds left and 25 seconds away gives -5, which stops the timer and leads through
			// the dialog to the result page. A value above TIME_INTERVAL means the elapsed time
			// was negative.
			mRestTime -= (int)(System.DateTime.Now - exitTime).TotalSeconds;
			if (mRestTime < 0 || mRestTime > TIME_INTERVAL) {
				CancelInvoke ("setRestTime");
                Dialog.Create(this).SetContent("由于您中途离开了对战, 即将进入结算页").SetPositiveText("确定").SetPositiveAction(OnexitThisGame).Show()
                    ;
			}
		}

		PressHomeStatus = (PressHomeStatus + 1) % 2;
	}

	/// <summary>
	/// 退出当前游戏
	/// </summary>
	public void OnexitThisGame() {
		// isPressEsc makes gameOver fill in the unplayed rounds and open the result page as an
		// unfinished battle.
		AudioPageChange ();
		StopGame ();

		Variables.isNormalToLabberResult = false;

		isPressEsc = true;
		gameOver ();
	}

	/// <summary>
	/// 取消退出当前游戏
	/// </summary>
	public void OnexitThisGameCancel() {
		ExitPanel_ForEsc.SetActive (false);
	}

	// Use this for initialization
	void Start () {
		// Switches the parent canvas to screen-space overlay for the battle and keeps the previous
		// mode in CurrentMode for OnDestroy. The network poll starts only if the network is
		// available at start.
		base.Start ();
		EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable ();
		if (!EnableNetWorkStatus) {
			NetWorkAttention.Create ()
				.Show ();
		} else if (!IsInvoking ("GetNetWorkStatusByTimeSpan")) {
			InvokeRepeating ("GetNetWorkStatusByTimeSpan", 1.0f, 1.0f);
		}
		Variables.IsPlayingGame = true;
		mCanvas = GetComponentInParent<Canvas> ();
		CurrentMode = mCanvas.renderMode;
		mCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
		Txt_myMoneyNum.text =Methods.FormatMoneyTextToShort( Variables.UserInfo.money);
		mWholeBackground = GetComponent<Image> ();
		hintWhenNoQuestion.SetActive (false);

		mOpponentTotalScore = 0;
		mSelfTotalScore = 0;
		isTimeOver = false;

		firstRoundHandler ();
		newRound ();

		// Starts downloading the picture for every image question before any question is shown.
		ArrayList roundQuestion = ArenaRecord.RoundQuestionList;
		for (int i = 0; i < roundQuestion.Count; i++) {
			QuestionInfo question = (QuestionInfo)roundQuestion [i];
			if (question.isImageType) {
				StartCoroutine (AsyncImageDownload.SetAsyncImageWithStr (question.imageUrl));
			}
		}
	}

	public void OnQuestionAnswerReply(JsonData jsonData)
	{
		Debug.Log ("OnQuestionAnswerReply!");
		Debug.Log( jsonData.ToJson());
		Debug.Log ((int)jsonData["errorCode"]);
		Debug.Log ((int)jsonData["direction"]);
		// Only successful replies with direction 1 carry an opponent score. Code -999 shows a
		// network-error toast, and other codes are ignored.
		if ((int)jsonData["errorCode"] == 0
				&& (int)jsonData["direction"] == 1) {    //对方回答问题
			int score = (int)jsonData["score"];
			Debug.Log (score);
			updateOpponentScore (score);
		} else if ((int)jsonData["errorCode"] == -999) {      //网络波动
			string errorMsg = jsonData["errorMsg"].ToString();
			Toast.Show("网络错误");
		}
	}
	
	// Update is called once per frame
	void Update () {
		lock (LockAnswer) {
			if (setToOther) {
				setToOther = false;
				if (headAreaObject != null) {
					headAreaObject.SendMessage ("updateOpponentScore", setToScore);
				}
				setToScore = 0;
			}
		}
		// Escape toggles the dialog: the first press opens the leave dialog, whose confirm button
		// runs OnexitThisGame, and the next press closes it.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (setDialog) {
				Dialog.Create (this).Dismiss ();
				setDialog = false;
			} else {
                Dialog.Create(this).setDialogActionType(true).SetContent("是否中途离开游戏？").SetPositiveText("确定").SetNegativeText("取消").SetPositiveAction(OnexitThisGame).Show()
                    ;
				setDialog = true;
			}
		}
	}

	private void firstRoundHandler() {
		// Fight results are cleared only at the start of the first round, so the results of later
		// rounds add up.
		if (RoundRecord.getRoundCount() == 1) { //第一轮，需要清除缓存
			FightResult.clearRecord();
		}
	}

	/// <summary>
	/// 开始新的一轮
	/// </summary>
	private void newRound() {
		// Each round resets the question index, the streak and the prop count, then starts the
		// timer and shows the first question; robot answers start last.
		mQuestionOptionsList = ArenaRecord.RoundQuestionList;
		mSelfQuestionIndex = 0;
		mContinueAnswerRight = 0;
		Variables.usePropCount = 0;
		startTimer ();
		nextQuestion ();

		if (ArenaRecord.IsRobotMode) {
			robotAnswer ();
		}
	}




	/// <summary>
	/// Worked example: after two right answers in a row, a right answer scores 20 + 5 × 2 = 30 and
	/// the streak becomes 3. A wrong answer scores -8 and resets the streak. The total is clamped
	/// at 0, but the raw score change is what goes to the server and the head area.
	/// </summary>
	public void updateSelfScore(bool isRight) {
		int score;

		/* 计算自己此题加的分数 */
		if (isRight) {
			score = SCORE_ADD + SCORE_CONTINUE_RIGHT * mContinueAnswerRight;
			mContinueAnswerRight++;
		} else {
			score = SCORE_MINUS;
			mContinueAnswerRight = 0;
		}

		mSelfTotalScore += score;
		mSelfTotalScore = mSelfTotalScore < 0 ? 0 : mSelfTotalScore;

		SendAnswerRequest (questionIndexAnswer, mSelfQuestionIndex, score);
		headAreaObject.SendMessage ("updateSelfScore", score);
	}

	/// <summary>
	/// The local total changes at once; the display update waits for Update, which reads the locked
	/// flag.
	/// </summary>
	private void updateOpponentScore(int score) {
		mOpponentTotalScore += score;
		mOpponentTotalScore = mOpponentTotalScore < 0 ? 0 : mOpponentTotalScore;

		lock(LockAnswer){
			setToOther = true ;
			setToScore = score ;
		}
	}

	/// <summary>
	/// 下一个问题
	/// </summary>
	public void nextQuestion() {
		// Once time is up, no further question is shown; when the list runs out, a hint is shown
		// instead.
		if (isTimeOver) {
			return;
		}

		if (mSelfQuestionIndex >= mQuestionOptionsList.Count) {
			hintWhenNoQuestion.SetActive(true);
			return;
		}

		QuestionInfo question = (QuestionInfo)mQuestionOptionsList[mSelfQuestionIndex];
		mSelfQuestionIndex++;
		this.question.SendMessage("setQuestionContent", question);
	}

	/// <summary>
	/// Saves this round's totals with the parent topic of the last entry in Variables.topicRecord,
	/// so that list needs at least one entry.
	/// </summary>
	private void saveFightResult(){
		FightResult.addRoundScore (new FightResult.RoundScore {
			ownSideScore = this.mSelfTotalScore,//当前结算时自己得分
			opponentScore = this.mOpponentTotalScore,//当前结算时对手得分
			selectQuesType = (QuestionType)((TopicRecordInfo)Variables.topicRecord [Variables.topicRecord.Count-1 > 0? Variables.topicRecord.Count-1 : 0]).ParentTopicId//当前结算时选择的题目类型
		});
	}


	/// <summary>
	/// 处理中途杀死游戏这一情况。因为他会继续玩完游戏，所以这里只是加入BUFF来兼容而已。
	/// </summary>
	/// <param name="RestRound">Rest round.</param>
	private void saveFightResultWithWrongDestory(int RestRound){
		// For each unplayed round, adds one zero-score round and one default topic record, so
		// FightResult and topicRecord gain one entry each.
		for (int i = 0; i < RestRound; i++) {
			FightResult.RoundScore temp = new FightResult.RoundScore ();
			temp.ownSideScore = 0;
			temp.opponentScore = 0;
			temp.selectQuesType = QuestionType.defaultSubject;
			FightResult.addRoundScore (temp);

			TopicRecordInfo aTmpInfo = new TopicRecordInfo ();
			aTmpInfo.ParentTopicId = (int)temp.selectQuesType;
			aTmpInfo.TopicName = string.Empty;
			Variables.topicRecord.Add (aTmpInfo);
		}
	}
	/// <summary>
	/// 问题区域消失后需要放出下一个问题
	/// </summary>
	public void onQuestionAreaDisappera() {
		nextQuestion();
	}

	/// <summary>
	/// 时间到
	/// </summary>
	public void timeOver() {
		isTimeOver = true;
		isPressEsc = false;
		gameOver();
	}

	/// <summary>
	/// 开始计时
	/// </summary>
	private void startTimer() {
		mRestTime = TIME_INTERVAL;
		timeText.text = mRestTime.ToString();
		InvokeRepeating ("setRestTime", 0, 1);
		isTimerRunning = true;
	}

	/// <summary>
	/// 计时器的回调函数
	/// </summary>
	private void setRestTime() {
		// With 5 seconds left the label turns red, and every tick from 5 down flashes the
		// background. Reaching 0 ends the round before the label is updated.
		mRestTime--;
		if (mRestTime <= 0) {
			timeOver ();
			return;
		}
		if (mRestTime == 5) {
			float r = 255f / 255f;
			float g = 63f / 255f;
			float b = 62f / 255f;
			timeText.color = new Color (r, g, b);
		}
		if (mRestTime <= 5) {
			StartCoroutine (ChangeBackground ());
		}
		timeText.text = mRestTime.ToString();
	}

	/// <summary>
	/// Flashes the background dark red for half a second, then sets the normal background color
	/// again.
	/// </summary>
	IEnumerator ChangeBackground() {
		float r = 123f / 255f;
		float g = 28f / 255f;
		float b = 36f / 255f;
		mWholeBackground.color = new Color (r, g, b);
		yield return new WaitForSeconds (0.5f);
		r = 0x23 / 255f;
		g = 0x2a / 255f;
		b = 0x3c / 255f;
		mWholeBackground.color = new Color (r, g, b);
	}



	/// <summary>
	/// There are three exits. A quit fills in the unplayed rounds and opens the result page as
	/// unfinished. The last round opens the result page as finished. Any other round raises the
	/// round count and opens topic selection. Example: with 3 rounds in total, quitting in round 1
	/// gives noDoneRound 2, saves two filler rounds and passes CurrentRound 1.
	/// </summary>
	public void gameOver() {
		CancelInvoke ("setRestTime");//停止时间
		saveFightResult ();
		if (isPressEsc) {
			int noDoneRound = RoundRecord.ROUND_TOTAL_COUNT - RoundRecord.getRoundCount ();
			saveFightResultWithWrongDestory (noDoneRound);
			RoundRecord.resetRoundCount ();
			gameObject.GetComponentInParent<Canvas> ().renderMode = RenderMode.ScreenSpaceCamera;
			NormalDestory = true;
			Variables.IsPlayingGame = false;

			LevelIntent intent1 = new LevelIntent();
			intent1.NewPageName = "HighLadderResultPage";
			intent1.AddParams("isFinishBattle", false);
			intent1.AddParams("CurrentRound", RoundRecord.ROUND_TOTAL_COUNT - noDoneRound);
			StartPageAndFinishSelf(intent1);
			return;
		}
		if (RoundRecord.getRoundCount() >= RoundRecord.ROUND_TOTAL_COUNT) {
			RoundRecord.resetRoundCount ();
			gameObject.GetComponentInParent<Canvas> ().renderMode = RenderMode.ScreenSpaceCamera;
			NormalDestory = true;
			LevelIntent intent = new LevelIntent();

			Variables.IsPlayingGame = false;

			intent.NewPageName = "HighLadderResultPage";
			intent.AddParams("isFinishBattle", true);
			intent.AddParams("CurrentRound", RoundRecord.ROUND_TOTAL_COUNT);
			StartPageAndFinishSelf(intent);
			return;
		}

		RoundRecord.roundCountAdd ();
		NormalDestory = true;

		LevelIntent intent2 = new LevelIntent();
		intent2.NewPageName = "HighLadderSelectTopicPage";
		StartPageAndFinishSelf(intent2);

	}

	/// <summary>
	/// 机器人答题
	/// </summary>
	private void robotAnswer() {
		if (isTimeOver) {
			return;
		}
		StartCoroutine (robotChoose ());
	}





	private IEnumerator robotChoose() {
		// The robot answer list holds all rounds back to back, and this picks the slice for the
		// current round. Example: with 30 answers and 3 rounds, round 2 gives first = 1 × 30 / 3 =
		// 10.
		int first = (RoundRecord.getRoundCount() - 1) * ArenaRecord.RobotAnswerList.Count / RoundRecord.ROUND_TOTAL_COUNT;
		float startTime = ((RobotAnswer) ArenaRecord.RobotAnswerList[first]).AnswerTime;
		yield return new WaitForSeconds(startTime);

		// One robot answer per question, limited by both the question count and the size of one
		// round's slice.
		int minCount = Mathf.Min(ArenaRecord.RoundQuestionList.Count, ArenaRecord.RobotAnswerList.Count / RoundRecord.ROUND_TOTAL_COUNT);
		RobotAnswer currentAnswer = null;
		RobotAnswer nextAnswer = null;
		QuestionInfo question = null;
		for (int i = 0; i < minCount; ++i) {
			if (nextAnswer != null) {
				currentAnswer = nextAnswer;
			} else {
				currentAnswer = (RobotAnswer) ArenaRecord.RobotAnswerList[first + i];
			}
			question = (QuestionInfo) ArenaRecord.RoundQuestionList[i];
			// Robot streak scoring matches the player's: right, right, right gives 20, 25, 30.
			// isWinnerFirst and ConWinnerAward are fields and are not reset in this method.
			if (currentAnswer.RightWrong == 1) {
				//===================机器人连赢提高分数
				if (isWinnerFirst) {
					ConWinnerAward += SCORE_CONTINUE_RIGHT;
				} else {
					ConWinnerAward = 0;
				}
				updateOpponentScore(SCORE_ADD + ConWinnerAward);
				isWinnerFirst = true;
			} else {
				updateOpponentScore (SCORE_MINUS);
				isWinnerFirst = false;
			}
			if (i != minCount - 1) {
				nextAnswer = (RobotAnswer) ArenaRecord.RobotAnswerList[first + i + 1];
				// The first wait is the first AnswerTime, and each later wait is the difference
				// between two AnswerTimes, so they act as times from the start of the round.
				yield return new WaitForSeconds (nextAnswer.AnswerTime - currentAnswer.AnswerTime);
			}
		}
	}
}




/// <summary>
/// Returns 18 entries that alternate between the same two QuestionInfo objects, so entries share
/// instances.
/// </summary>
public class LocalDataProvider {
	public static System.Collections.ArrayList getData() {
		System.Collections.ArrayList arrNew = new System.Collections.ArrayList ();

		QuestionInfo question1 = new QuestionInfo();
		question1.question = "后汉王朝的开国皇帝是?";
		question1.type = "历史(高级)";
		question1.questionProvider = "leader";
		question1.isImageType = false;
		question1.imageUrl = null;
		question1.answers = new string[] {
			"刘禺",
			"刘秀",
			"刘彻",
			"刘协"
		};
		question1.rightAnswerIndex = 1;

		QuestionInfo question2 = new QuestionInfo();
		question2.question = "是产品帅，还是研发帅?";
		question2.type = "历史(初级)";
		question2.questionProvider = "leader";
		question2.isImageType = true;
		question2.imageUrl = null;
		question2.answers = new string[] {
			"产品",
			"研发",
			"都帅",
			"都丑"
		};
		question2.rightAnswerIndex = 2;

		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);
		arrNew.Add (question1);
		arrNew.Add (question2);

		return arrNew;
	}

}
