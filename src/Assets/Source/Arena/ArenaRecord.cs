/*
 * Holds the shared static state of one arena battle and fills it from server JSON: the opponent's
 * profile, the topic list and the robot's scripted answers. The game controller reads these fields
 * during each round. BattleRoundOver resets the mode, cid and card counters when a battle ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class RobotAnswer{
	public float AnswerTime; //机器人的答题时间
	public int RightWrong;   //机器人的回答结果，0 错误 1 正确
}

public class TopicInfo
{
	public int TopicId;
	public int ParentTopicId;
	public string TopicName;
}

public class TopicRecordInfo{
	public int ParentTopicId;
	public string TopicName;
}

public class ArenaRecord : MonoBehaviour {

	private const int ROUND_COUNT = 3;                               //一场联网对战的轮数
	public static bool IsRobotMode;                                  //机器人模式开关
	/// <summary>
	/// 科目对战用户数据,界面上显示这个用户(或机器人)的游戏数据
	/// </summary>
	public static UserBean OpponentInfo = null;                      //对象信息
	public static ArrayList RobotAnswerList;                         //机器人回答列表
	public static ArrayList BattleTopics;
	public static string Cid;                                        //对战的CID，使用LongConnection的话就是这个了
	public static int GoldSelectCount;                               //继续使用了多少次金卡
	public static int CardSelectCount;                               //继续使用了多少次银卡
	public static ArrayList RoundQuestionList;                       //题目列表

	/// <summary>
	/// Robot opponents get no cid here; an optional upperScores value is stored instead.
	/// </summary>
	public static void ParseRobotInfo(JsonData data){
		if (OpponentInfo == null)
			OpponentInfo = new UserBean ();
		
		OpponentInfo.userId = long.Parse (data["id"].ToString());
		if (data.Keys.Contains("upperScores"))
			OpponentInfo.robotUp = int.Parse(data ["upperScores"].ToString());
		
		ParseCommenInfo (data);
	}
	/// <summary>
	/// Real opponents also carry opponentCid, which the controller sends with each answer.
	/// </summary>
	public static void ParseMenInfo(JsonData data){
		if (OpponentInfo == null)
			OpponentInfo = new UserBean ();
		
		OpponentInfo.userId = long.Parse (data["id"].ToString());
		OpponentInfo.cid = data ["opponentCid"].ToString ();
		ParseCommenInfo (data);
	}


	
	/// <summary>
	/// Required keys throw if they are missing or not numeric. levelDescribe is looked up in
	/// getLevelById when the id is known, otherwise its raw text is kept. scores is a comma list,
	/// so "10,20,30" becomes {10, 20, 30}.
	/// </summary>
	private static void ParseCommenInfo(JsonData data){
		OpponentInfo.name = data["opponentName"].ToString();
		OpponentInfo.headerURL= data ["url"].ToString ();
		OpponentInfo.gender = int.Parse (data ["sex"].ToString ());
		OpponentInfo.region = data ["region"].ToString ();

		OpponentInfo.rankscore = float.Parse (data ["grade"].ToString ());
		OpponentInfo.rankNum = int.Parse (data ["rankNum"].ToString ());
		OpponentInfo.levelDescription = PublicDataType.getLevelById.ContainsKey(int.Parse(data["levelDescribe"].ToString()))? 
			PublicDataType.getLevelById[int.Parse(data["levelDescribe"].ToString())] : data["levelDescribe"].ToString();

		string curScore = data ["scores"].ToString ();
		string[] curScoreResult = curScore.Split (new char[] {','});
		OpponentInfo.curScores = System.Array.ConvertAll<string, int> (curScoreResult, delegate(string input) {
			return int.Parse (input);
		});
	}

	/// <summary>
	/// Replaces the topic list; an empty array leaves it empty, not null.
	/// </summary>
	public static void ParseBattleTopic(JsonData data){
		if (BattleTopics == null)
			BattleTopics = new ArrayList ();
		else
			BattleTopics.Clear ();

		if (data.Count <= 0) {
			return;
		}
		for (int i=0;i< data.Count; i++)
		{
			TopicInfo ti = new TopicInfo ();
			ti.TopicId = int.Parse(data[i]["topic_id"].ToString());
			ti.TopicName = data[i]["topic_name"].ToString();
			ti.ParentTopicId = int.Parse(data[i]["parent_id"].ToString());
			BattleTopics.Add(ti);
		}


	}

	public static void ParseRobotAnswerList(JsonData data){
		if (RobotAnswerList == null) {
			RobotAnswerList = new ArrayList ();
		} else {
			RobotAnswerList.Clear();
		}

		// round1 to round3 are joined into one flat list. robotChoose later slices it by dividing
		// its length by the round total, which expects every round to have the same number of
		// answers.
		for (int i = 0; i < ROUND_COUNT; ++i) {
			JsonData roundData = data[string.Format("round{0}", i + 1)];
			RobotAnswerList.AddRange(ParseRoundAnswerList(roundData));
		}
	}

	private static ArrayList ParseRoundAnswerList(JsonData data) {

		ArrayList roundAnswerList = new ArrayList ();
		if (data.Count <= 0) {
			return roundAnswerList;
		}
		for (int i = 0; i < data.Count; i++) {
			RobotAnswer robotAnswer= new RobotAnswer();
			robotAnswer.AnswerTime = float.Parse (data [i] ["answerTime"].ToString ());
			robotAnswer.RightWrong = int.Parse (data [i] ["right"].ToString ());
			roundAnswerList.Add (robotAnswer);
		}
		return roundAnswerList;
	}
	
	/// <summary>
	/// Opponent info and the parsed lists are kept; only the mode, cid and card counters are reset.
	/// </summary>
	public static void BattleRoundOver() {
		IsRobotMode = false;
		Cid = null;
		GoldSelectCount = 0;
		CardSelectCount = 0;
	}
}
