/*
 * Keeps a static list of per-round scores, plus lists of question ids answered wrongly and
 * correctly. Rounds are appended in play order, and only the last one decides win, draw or loss.
 * clearRecord empties only the score list.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 记录战斗回合结果.判断胜负.
/// </summary>
public class FightResult
{

    public struct RoundScore
    {
        public int ownSideScore;//我方分数
        public int opponentScore;//敌方分数
        public QuestionType selectQuesType;//题目类型
        public string TopicName;//当前题目主题类型
    }

    //分数数组
    private static ArrayList mFightResut = new ArrayList();

    //记录myAnswerContoller题目的Id，错题集
    public static ArrayList mWrongQuestionIdArray = new ArrayList();

    //记录myAnswerContoller题目的Id，正确的题目
    public static ArrayList mRightQuestionIdArray = new ArrayList();



    //记录一个回合分数
    public static void addRoundScore(RoundScore scores)
    {
        mFightResut.Add(scores);
    }

    //取得分数数组
    public static ArrayList getRoundScore()
    {
        return mFightResut;
    }

    //得到具体结果
    public static RoundScore getRoundScoreOfRoundIndex(int index)
    {

        // An index past the end returns a zero-score round instead of throwing. A negative index
        // is not checked here.
        if (index < mFightResut.Count)
            return (RoundScore)mFightResut[index];
        RoundScore score = new RoundScore();
        score.opponentScore = 0;
        score.ownSideScore = 0;
        return score;

    }

    //得到最后一轮练习的分数，用于判断输赢
    public static int getLastRoundScore()
    {
        // Returns 1 for a win, 0 for a draw and -1 for a loss; for example, own 3 against opponent
        // 2 gives 1. An empty list also returns -1, the same as a loss.
        if (mFightResut.Count <= 0)
            return -1;
        RoundScore last = (RoundScore)mFightResut[mFightResut.Count - 1];
        if (last.opponentScore < last.ownSideScore)//对方得分少，己方得分多，赢
            return 1;
        else if (last.opponentScore == last.ownSideScore)//平局
            return 0;
        else//对方得分多，己方得分少，输
            return -1;
    }

    //清零操作
    public static void clearRecord()
    {
        mFightResut.Clear();
    }
}
