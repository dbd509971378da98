/*
 * Shows the current round's subject card and fetches that round's questions. The card stays up for
 * at least 2 seconds, after which the questions go to TeamBattleQuestionController.StartBattle.
 * With no network it waits 5 seconds, then retries or asks the parent to show its exit dialog.
 * Error responses and responses without "result" also show the exit dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using System;

public class TeamBattlePreviewController : MonoBehaviour {
    /// <summary>
    /// Number of rounds, one per subject; the question and result controllers use it as the round
    /// limit.
    /// </summary>
    public const int SUBJECT_COUNT = 6;

    /// <summary>
    /// Minimum time in milliseconds the subject card is shown.
    /// </summary>
    private const int ATLEAST_SHOW_TIME = 2000;

    public Text SubjectOrderText;
    public Text SubjectChineseText;
    public Text SubjectEnglishText;

    /// <summary>
    /// Round order 1 to 6 maps to indexes 0 to 5 here and in the English array below.
    /// </summary>
    private string[] SUBJECTS = new string[] { "科学", "娱乐", "历史", "地理", "艺术", "运动" };
    private string[] SUBJECTS_ENGLISH = new string[] { "Science", "Entertainment", "History", "Geography", "Art", "Sport" };

    private TeamBattleQuestionController QuestionController;
    private ArrayList QuestionList;

    private DateTime StartTime;

    private int resendNum;

    private bool EnableNetWorkStatus = true;

    // Use this for initialization
    void Start() {

        Debug.Log("Preview Start");

        QuestionController = GetComponentInParent<TeamBattleQuestionController>();
    }

    private void SetRoundInfo(int order) {
        SubjectOrderText.text = order.ToString();
        SubjectChineseText.text = SUBJECTS[order-1];
        SubjectEnglishText.text = SUBJECTS_ENGLISH[order-1];
    }

    //获取题目
    public void RequestNextRoundQuestions(int order) {
        // Taken before the request so the network time counts toward the 2 s minimum.
        StartTime = System.DateTime.Now;
        SetRoundInfo(order);
        if (DeviceUtils.IsNetworkAvailable()) {
            StartCoroutine(ServiceProvider.GetExamineQuestionList(TeamBattleRecord.CurrentRoomId, order, onResponse));
        } else {
            StartCoroutine(WaitToExitByNetWork(order));
        }
    }

    /// <summary>
    /// Checks once after 5 s. If the network is back, the whole request restarts, including a new
    /// StartTime.
    /// </summary>
    IEnumerator WaitToExitByNetWork(int order) {
        yield return new WaitForSeconds(5.0f);
        if (!DeviceUtils.IsNetworkAvailable()) {
            QuestionController.ExitDialogDisPlay();
        } else {
            RequestNextRoundQuestions(order);
        }
    }

    public void onResponse(JsonData jsonData) {

        int errorCode = int.Parse(jsonData["errorCode"].ToString());

        if (errorCode == 0) {

            if (jsonData.Keys.Contains("result")) {

                QuestionList = ParseQuestionList(jsonData["result"]);

				// Example: a reply after 800 ms waits a further 1.2 s, while a reply after 2500 ms
				// starts the battle at once.
				TimeSpan tp = System.DateTime.Now - StartTime;

                if (tp.TotalMilliseconds > ATLEAST_SHOW_TIME) {
                    QuestionController.StartBattle(QuestionList);
                } else {

                    float restTime = (float)((ATLEAST_SHOW_TIME-tp.TotalMilliseconds)/1000.0);

                    StartCoroutine(StartBattleWait(restTime));
                }

            }  else {
                Toast.Show("获取题目失败");
                QuestionController.ExitDialogDisPlay();
            }
        }  else if (errorCode == 999) {
            QuestionController.ExitDialogDisPlay();
        }  else {
            Toast.Show("获取题目失败");
            QuestionController.ExitDialogDisPlay();
        }
    }

    IEnumerator StartBattleWait(float restTime) {
        yield return new WaitForSeconds(restTime);
        QuestionController.StartBattle(QuestionList);
    }

    /// <summary>
    /// An empty array gives an empty list, not null.
    /// </summary>
    private ArrayList ParseQuestionList(JsonData data) {
        ArrayList result = new ArrayList();

        if (data.Count > 0) {
            for (int i = 0; i < data.Count; ++i) {
                TeamBattleQuestionData item = new TeamBattleQuestionData(data[i]);
                result.Add(item);
            }
        }

        return result;
    }
}
