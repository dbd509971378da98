/*
 * Keeps battle results in static fields. During a round the answer screen adds to RightAnswer,
 * WrongAnswer and SorceRecord; AddBattleRecord or AddBattleFakeRecord moves those counts into
 * BattleRecord as one BattleMissionRecord and clears them, and ClearBattle resets everything,
 * including the current exam and room IDs. The other two classes only hold data.
 */
using UnityEngine;
using System.Collections;

public class BattleFinishData
{
    public long CreateTime;//对战时间
    public long ExamineId;//对战ID
    public int ExamineType;//对战类型
    public int Status;//状态（-1胜利，-2平局，-3失败）
    public int Rank ;//排名
    public int TotalParticipant;//参加人口总数
    public bool IsChoosed;//是否已查看详情

    public bool isFirstTimeShow;

    public long end_time;

}


public class BattleMissionRecord
{
    public int RightAnswer;
    public int WrongAnswer;
    public int SorceRecord;

    public BattleMissionRecord(int rightAnswer = 0, int wrongAnswer = 0, int sorceRecord = 0)
    {
        RightAnswer = rightAnswer;
        WrongAnswer = wrongAnswer;
        SorceRecord = sorceRecord;
    }
}

public class TeamBattleRecord : MonoBehaviour
{
    public static ArrayList BattleRecord = new ArrayList();
    public static int RightAnswer = 0;
    public static int WrongAnswer = 0;
    public static int SorceRecord = 0;
    public static int totalRecord = 0;

    public static int CurrentExamId = -1;
    public static long CurrentRoomId = -1;

    /// <summary>
    /// A battle counts as finished once exactly six round records exist.
    /// </summary>
    public static bool isFinished()
    {
        return BattleRecord.Count == 6;
    }

    public static void ClearBattle()
    {
        BattleRecord.Clear();
        BattleRecord = new ArrayList();
        ClearMission();
        totalRecord = 0;

        CurrentExamId = -1;
        CurrentRoomId = -1;
    }

    public static void ClearMission()
    {
        RightAnswer = 0;
        WrongAnswer = 0;
        SorceRecord = 0;
    }

    public static void AddBattleRecord()
    {
        totalRecord += SorceRecord;
        BattleMissionRecord record = new BattleMissionRecord(RightAnswer, WrongAnswer, SorceRecord);
        BattleRecord.Add(record);
        ClearMission();
    }

    /// <summary>
    /// Stores the current round, then pads with RestRound empty rounds, e.g. after round 2 with
    /// RestRound 4 the list reaches 6 and isFinished returns true; the padding adds nothing to
    /// totalRecord.
    /// </summary>
    public static void AddBattleFakeRecord(int RestRound)
    {
        totalRecord += SorceRecord;
        BattleMissionRecord record = new BattleMissionRecord(RightAnswer, WrongAnswer, SorceRecord);
        BattleRecord.Add(record);
        for (int i = 0; i < RestRound; i++)
        {
            BattleRecord.Add(new BattleMissionRecord());
        }
        ClearMission();
    }

}
