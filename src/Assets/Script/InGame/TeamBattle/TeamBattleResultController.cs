/*
 * Shows the final breakdown of a team battle from TeamBattleRecord.BattleRecord. A bar pair is
 * drawn for each subject, one every 0.5 s, and then the totals. Start also submits the battle
 * result to the server and may show an interstitial ad. The buttons here share the game, open the
 * rank page and go back, and the battle record is cleared when the page is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Umeng;

public class TeamBattleResultController : BaseLevelBehaviour {

    private const float ANIMATION_TIME = 0.5f;

    public GameObject[] RightBarObjects;
    public GameObject[] WrongBarObjects;

    public Text[] Score;
    public Text[] RightAnswerCount;
    public Text[] WrongAnswerCount;

    public GameObject TotalRightBarObjects;
    public GameObject TotalWrongBarObjects;
    public Text TotalScoreText;
    public Text TotalRightAnswer;
    public Text TotalWrongAnswer;

    private ArrayList ScoreResult;

    private int RightCount;
    private int WrongCount;
    private int TotalScore;
    private AdvertController mAdvertController = null;

    void Awake() {
        this.RightCount = 0;
        this.WrongCount = 0;
        this.TotalScore = 0;
        Variables.usePropCount = 0;
    }

    void OnEnable() {
        GlobalMessageBridge.isInQuiz = true;
    }

    void Start() {
        base.Start();

        this.StopGame();

        mAdvertController = this.GetComponentInParent<AdvertController>();
        if (mAdvertController != null) {
            int num = Variables.TeamBattleCount;
            print("jordan login time result " + num);
            // Shows the ad when the count leaves remainder 1, e.g. on 1, 4 and 7.
            if (num%3 == 1) {
                mAdvertController.ShowInstl();
            }
        }

        Variables.IsPlayingGame = false;
        this.SetBattleResult(TeamBattleRecord.BattleRecord);

        // The result is submitted when this page starts; onResponse only logs success.
        StartCoroutine(ServiceProvider.RecordBattleResult(TeamBattleRecord.CurrentRoomId, TeamBattleRecord.totalRecord, onResponse));
    }

    void OnDisable() {
        if (mAdvertController != null) {
            mAdvertController.HideInstl();
        }
    }

	public void OnDestroy() {
		// Clearing here gives the next battle an empty record.
		TeamBattleRecord.ClearBattle();

		StopAllCoroutines();

		if (IsInvoking("GetNetWorkStatusByTimeSpan")) {
			CancelInvoke("GetNetWorkStatusByTimeSpan");
		}
	}

    public void ShowOff() {

        AudioClickSound();
        AudioShowDialog();

        string showWord = "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！http://quizgame.example";

        ShareDialog.show(this.gameObject, showWord, this);

        Umeng.Analytics.Event("showOffonTeamBattle");
    }

    public void OnBtnShareClicked() {

        AudioClickSound();
        AudioShowDialog();

        string showWord = "我正在玩《么么答2》，如你也是答题达人，那就一起来玩吧！http://quizgame.example";

        ShareDialog.show(this.gameObject, showWord, this);

        Umeng.Analytics.Event("shareBtnInTeamBattle");
    }

    public void CheckRank() {

        AudioClickSound();
        AudioPageChange();
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "TeamBattleDetailPage";
        intent.AddParams("examine_id", TeamBattleRecord.CurrentRoomId);
        // The exam id goes in as examine_status, and battle_name is looked up by the same id.
        intent.AddParams("examine_status", TeamBattleRecord.CurrentExamId);
        intent.AddParams("record_type", 0);
        intent.AddParams("battle_name", PublicDataType.getExamNameById[TeamBattleRecord.CurrentExamId]);
        intent.AddParams("is_waitting", false);
        StartPage(intent);

        Umeng.Analytics.Event("checkRankonTeamBattle");

    }

    public void SetBattleResult(ArrayList scoreResults) {

        ScoreResult = scoreResults;

        StartCoroutine(this.StartResultShowAnimation());
    }

    IEnumerator StartResultShowAnimation() {

        // Waits one animation length between subjects, then draws the totals after the last one.
        for (int index = 0; index < RightBarObjects.Length; ++index) {

            this.CaculateResultData(index);
            yield return new WaitForSeconds(ANIMATION_TIME);
        }

        //Total Result
        this.CaculateResultData(RightBarObjects.Length);

    }

    private void CaculateResultData(int index) {
        // Records within range add to the running totals and fill their own slot. Example: with 4
        // records and 6 bars, indexes 4 and 5 show the running totals, and index 6 shows them
        // again in the total slot.
        if (ScoreResult.Count > index) {
            BattleMissionRecord itemData = (BattleMissionRecord)ScoreResult[index];


            this.RightCount += itemData.RightAnswer;
            this.WrongCount += itemData.WrongAnswer;
            this.TotalScore += itemData.SorceRecord;

            SetContentAndAnimation(index, itemData.WrongAnswer, itemData.RightAnswer, itemData.SorceRecord);

        }  else {

            SetContentAndAnimation(index, this.WrongCount, this.RightCount, this.TotalScore);
        }
    }

    private void SetContentAndAnimation(int index, int wrongCount, int rightCount, int score) {

        GameObject rightBar, wrongBar;
        Text scoreText, rightText, wrongText;

        // Indexes 0 to 5 use the subject slots; 6 and above use the total slot.
        if (index < TeamBattlePreviewController.SUBJECT_COUNT) {
            rightBar = RightBarObjects[index];
            wrongBar = WrongBarObjects[index];
            scoreText = Score[index];
            rightText = RightAnswerCount[index];
            wrongText = WrongAnswerCount[index];
        } else {
            rightBar = this.TotalRightBarObjects;
            wrongBar = this.TotalWrongBarObjects;
            scoreText = this.TotalScoreText;
            rightText = this.TotalRightAnswer;
            wrongText = this.TotalWrongAnswer;
        }

        scoreText.text = score.ToString();
        rightText.text = rightCount.ToString();
        wrongText.text = wrongCount.ToString();

        float ratio = 1.0f;

        // Equal counts, including 0 and 0, split the bar in half and avoid dividing by zero.
        // Example: 3 right and 1 wrong give 0.75 right and 0.25 wrong.
        if (rightCount == wrongCount) {
            ratio = 0.5f;
        } else {
            ratio = (float)rightCount / (float)(wrongCount + rightCount);
        }

        iTween.ScaleTo(rightBar, new Vector3(ratio, 1.0f, 1.0f), ANIMATION_TIME);
        iTween.ScaleTo(wrongBar, new Vector3((1.0f - ratio), 1.0f, 1.0f), ANIMATION_TIME);

        // The counts are revealed only once their bar has been set.
        rightText.gameObject.SetActive(true);
        wrongText.gameObject.SetActive(true);
    }

    public void onResponse(JsonData data) {

        int errorCode = int.Parse(data["errorCode"].ToString());

        if (errorCode == 0) {
            //update successful
            Debug.Log("TeamBattle Data Update");
        }
    }
    public void onBackButtonClick() {
        this.AudioClickSound();
        this.onBackKeyDown();
    }
}
