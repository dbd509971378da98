/*
 * Shows a right/wrong breakdown for each round and then for all rounds, as numbers and as two bars
 * scaled in proportion. Start builds a list of six round records and starts a coroutine that
 * reveals one row every half second. Each step adds that round to running totals and writes its
 * numbers and bar widths. A final step past the last round puts the gathered totals on the
 * separate total widgets. gotoRank leaves for the detail page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class teamResultGuider : BaseLevelBehaviour {

    //动画的时间
    private const float ANIMATION_TIME = 0.5f;

    //体现对错图片的游戏物体
    public GameObject[] RightBarObjects;

    /// <summary>
    /// Paired by index with RightBarObjects; rows below index 6 are read from these and the three
    /// Text arrays, so each needs an entry for every shown round.
    /// </summary>
    public GameObject[] WrongBarObjects;

    public Text[] Score;                                            //分数
    public Text[] RightAnswerCount;                                // 正确题数
    public Text[] WrongAnswerCount;                                 // 错误题数

    public GameObject TotalRightBarObjects;
    public GameObject TotalWrongBarObjects;

    public Text TotalScoreText;
    public Text TotalRightAnswer;
    public Text TotalWrongAnswer;

    /// <summary>
    /// Running sums that grow row by row in CaculateResultData and are shown on the total row at
    /// the end.
    /// </summary>
    private int RightCount;
    private int WrongCount;
    private int TotalScore;
    //存储每个分记录的数组
    private ArrayList ScoreResult;
    

    public GameObject MaskObject_1;
    public GameObject MaskObject_2;

    void Awake() {
    }

    /// <summary>
    /// Hides the first mask and shows the second, stepping from one overlay to the next.
    /// </summary>
    public void onMaskOneAttack() {
        MaskObject_1.SetActive(false);
        MaskObject_2.SetActive(true);
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
        ScoreResult = new ArrayList();
        // Builds six records, one per round index 0 to 5, each with two zero arguments; the list
        // length of six is what lets the call after the last row fall through to the totals.
        for (int i = 0; i < 6; i++)
        {
            BattleMissionRecord BMR = new BattleMissionRecord(i, 0, 0);
            ScoreResult.Add(BMR);
        }
        // Started after the list exists, because the coroutine reads it on its first step.
        StartCoroutine(StartResultShowAnimation());
    }

    public void gotoRank()
    {
        AudioClickSound();
        AudioPageChange();
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "TeamBattleDetailGuider";
        // Asks for the detail page by name and closes this one.
        StartPageAndFinishSelf(intent);
    }

    //开始计算分数的展示动画
    private IEnumerator StartResultShowAnimation()
    {
        // Shows one row per bar, half a second apart, then makes one extra call at index Length to
        // show the totals.
        for (int i = 0; i < RightBarObjects.Length; i++)
        {
            CaculateResultData(i);
            yield return new WaitForSeconds(ANIMATION_TIME);
        }
        //增加一次总成绩显示
        CaculateResultData(RightBarObjects.Length);
    }

    //计算每轮的答题数据
    private void CaculateResultData(int index)
    {
        // An index inside the record list shows that round and adds it to the totals; the first
        // index past the list (6) shows the sums gathered so far instead.
        if (ScoreResult.Count > index)
        {
            BattleMissionRecord BMR = (BattleMissionRecord)ScoreResult[index];
            RightCount += BMR.RightAnswer;
            WrongCount += BMR.WrongAnswer;
            TotalScore += BMR.SorceRecord;
            SetContentAndAnimation(index, BMR.WrongAnswer, BMR.RightAnswer, BMR.SorceRecord);
        }
        else
        {
            SetContentAndAnimation(index, WrongCount, RightCount, TotalScore);
        }
    }

    //设置对错答题转条动画
    private void SetContentAndAnimation(int index, int wrongCount, int rightCount, int score)
    {

        GameObject rightBarObject = null;
        GameObject wrongBarObject = null;
        Text scoreTxt = null;
        Text rightCountText = null;
        Text wrongCountText = null;
        // Indexes 0 to 5 address the per-round widgets; any other index uses the single total row.
        if (index < 6)
        {
            rightBarObject = RightBarObjects[index];
            wrongBarObject = WrongBarObjects[index];
            scoreTxt = Score[index];
            rightCountText = RightAnswerCount[index];
            wrongCountText = WrongAnswerCount[index];
        }
        else
        {
            rightBarObject = TotalRightBarObjects;
            wrongBarObject = TotalWrongBarObjects;
            scoreTxt = TotalScoreText;
            rightCountText = TotalRightAnswer;
            wrongCountText = TotalWrongAnswer;
        }

        scoreTxt.text = score + "";
        rightCountText.text = rightCount + "";
        wrongCountText.text = wrongCount + "";
        float rightLocalScale = 1;
        // Equal counts, including 0 and 0, give an even split, which also keeps 0/0 from producing
        // NaN.
        if (rightCount == wrongCount)
        {
            rightLocalScale = 0.5f;
        }
        else
        {
            // Share of right answers: 3 right and 1 wrong gives 0.75, so the right bar scales to
            // 0.75 and the wrong bar to 0.25.
            rightLocalScale = (float)rightCount / (wrongCount + rightCount);
        }
           
        // Only the x scale changes, and the two bars' widths add up to one full width.
        iTween.ScaleTo(rightBarObject, new Vector3(rightLocalScale, 1, 1), ANIMATION_TIME);
        iTween.ScaleTo(wrongBarObject, new Vector3(1 - rightLocalScale, 1, 1), ANIMATION_TIME);
        rightCountText.gameObject.SetActive(true);
        wrongCountText.gameObject.SetActive(true);
    }


}
