/*
 * Runs one team battle of six rounds, each a preview phase followed by an answering phase. Start
 * asks TeamBattlePreviewController for round 1; it calls StartBattle, which starts
 * TeamBattleAnswerController and the head timer, and the timer calls TimeOver. TimeOver records
 * the round in TeamBattleRecord and either requests the next round or opens TeamBattleResultPage.
 * Leaving early, through the back key or a dialog's positive button, pads the record for unplayed
 * rounds, submits it, clears it and finishes the page. While enabled it polls the network once per
 * second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class TeamBattleQuestionController : BaseLevelBehaviour {

    public GameObject HeadObject;
    public GameObject PreviewObject;
    public GameObject AnswerContentObject;
    public Text Txt_myMoneyNum;

    private TeamBattleAnswerHeadController HeadController;
    private TeamBattlePreviewController PreviewController;
    private TeamBattleAnswerController AnswerContentController;

    /// <summary>
    /// Current round, 1-based, set to 1 in Awake.
    /// </summary>
    public int RoundCount;
    private int SorceRecord;

    private ArrayList ScoreInfoList;

    private bool setDialog = false;

    private Image mAnswerContentBackground;

    private bool EnableNetWorkStatus = true;

    private bool NormalDestory = true;

    private void Awake() {
        this.SorceRecord = 0;
        this.RoundCount = 1;
        this.ScoreInfoList = new ArrayList();
    }

    public override void onBackKeyDown() {
        // Pads the record for the rounds not reached, e.g. 6 - 2 = 4 fake records when leaving in
        // round 2.
        TeamBattleRecord.AddBattleFakeRecord(TeamBattlePreviewController.SUBJECT_COUNT-this.RoundCount);
        // The submit request is started before ClearBattle empties the record.
        StartCoroutine(ServiceProvider.RecordBattleResult(TeamBattleRecord.CurrentRoomId, TeamBattleRecord.totalRecord, onEscResponse));
        TeamBattleRecord.ClearBattle();
        AudioPageChange();
        StopGame();
        Finish();
    }

    public void onEscResponse(JsonData data) {

        int errorCode = int.Parse(data["errorCode"].ToString());

        if (errorCode == 0) {
            //update successful
            Debug.Log("TeamBattle Data Update");
        }
    }

    void OnDestroy() {
        Variables.IsPlayingGame = false;
        Variables.usePropCount = 0;
        this.StopAllCoroutines();
        // Stops the polling started in OnEnable.
        if (IsInvoking("GetNetWorkStatusByTimeSpan")) {
            CancelInvoke("GetNetWorkStatusByTimeSpan");
        }
    }
    private void GetNetWorkStatusByTimeSpan() {
        // The notice appears only when the network goes from available to unavailable, because the
        // flag is refreshed on every tick; staying offline shows it once.
        if (!DeviceUtils.IsNetworkAvailable() && EnableNetWorkStatus == true ) {
            NetWorkAttention.Create().Show();
        }
        this.EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
    }

    public void ExitDialogDisPlay() {
        Dialog.Create(this)
               .SetContent("您的网络有问题，即将退出")
               .SetPositiveText("确定")
               .SetPositiveAction(onBackKeyDown)
               .Show();
    }

    public void ExitDialogDisPlayForTimeSpan() {
        Dialog.Create(this)
               .SetContent("由于您中途离开了团战, 即将退出")
               .SetPositiveText("确定")
               .SetPositiveAction(onBackKeyDown)
               .Show();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // A second Escape closes the confirm dialog instead of opening another.
            if (setDialog == true) {
                Dialog.Create(this)
                           .Dismiss();
                this.setDialog = false;
            } else {
                Dialog.Create(this)
                       .setDialogActionType(true)
                       .SetContent("是否中途离开游戏？")
                       .SetPositiveText("确定")
                       .SetNegativeText("取消")
                       .SetPositiveAction(onBackKeyDown)
                       .SetNegativeAction(dismissDialog)
                       .Show();
                this.setDialog = true;
            }
        }
    }

    public void dismissDialog() {
        Dialog.Create(this)
               .Dismiss();
        this.setDialog = false;
    }

    private void OnEnable() {
        GlobalMessageBridge.isInQuiz = true;

        this.EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();

        if (!this.EnableNetWorkStatus) {
            NetWorkAttention.Create().Show();
        }
        // The IsInvoking guard keeps a re-enable from starting a second polling loop.
        if (!IsInvoking("GetNetWorkStatusByTimeSpan")) {
            InvokeRepeating("GetNetWorkStatusByTimeSpan", 1, 1);
        }
    }

	void Start () {
        base.Start();
        Variables.IsPlayingGame = true;
        HeadController = HeadObject.GetComponent<TeamBattleAnswerHeadController>();
        PreviewController = PreviewObject.GetComponent<TeamBattlePreviewController>();
        AnswerContentController = AnswerContentObject.GetComponent<TeamBattleAnswerController>();

        this.mAnswerContentBackground = AnswerContentObject.GetComponent<Image>();

        PreviewController.RequestNextRoundQuestions(this.RoundCount);
	}

    public void TimeOver() {

        // Example: at RoundCount 5 this moves to round 6 and fetches its questions; at RoundCount
        // 6 the else branch opens the result page.
        if (this.RoundCount < TeamBattlePreviewController.SUBJECT_COUNT) {
            ++this.RoundCount;

            // Each round starts with no props used.
            Variables.usePropCount = 0;

            TeamBattleRecord.AddBattleRecord();
            this.SorceRecord = 0;
            PreviewObject.SetActive(true);
            AnswerContentObject.SetActive(false);
            AnswerContentController.isWinnerFirst = false;
            AnswerContentController.GetThisRoundScore();

            // Panels swap back to the preview layout before the next request.
            HeadController.ChangeToPreviewHead();

            PreviewController.RequestNextRoundQuestions(this.RoundCount);
        } else {
            this.AudioPageChange();
            TeamBattleRecord.AddBattleRecord();
            LevelIntent intent = new LevelIntent();
            intent.NewPageName = "TeamBattleResultPage";
            intent.AddParams("result_score", this.ScoreInfoList);
            StartPageAndFinishSelf(intent);
        }
    }

    public void StartBattle(ArrayList quesitonList) {
        PreviewObject.SetActive(false);
        AnswerContentObject.SetActive(true);
        Txt_myMoneyNum.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money);
        // The first round waits for the answer page's PageReadyAction; later rounds start
        // answering and the timer at once.
        if (this.RoundCount == 1) {
            AnswerContentController.PageReadyAction = delegate() {
                AnswerContentController.StartAnswer(quesitonList);
                HeadController.StartTimer();
            };
        } else {
			AnswerContentController.StartAnswer(quesitonList);
			HeadController.StartTimer();
		}
    }

    public void AddScore(int score) {
        HeadController.AddScore(score);
    }

    public void setBackGround(Color background) {
        mAnswerContentBackground.color = background;
    }
}
