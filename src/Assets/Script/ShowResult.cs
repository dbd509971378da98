/*
 * Builds the end-of-match result screen. On Start it reads the match parameters and updates the
 * player's six category scores, rank score and grade EXP from the three round scores in
 * FightResult. It shows each change as an arrow on its panel and plays a win or fail sound. Start
 * then asks the server for the rank, and a successful reply (onAskResponse) sets isUpdateResult so
 * that the next Update uploads the ladder result; in robot mode Start also uploads the opponent's
 * mirrored result. The remaining methods handle buttons: friend request, share, opponent profile,
 * error notes and replay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ShowResult : BaseLevelBehaviour
{
	/// <summary>
	/// Tag that marks the arrow Image inside each result panel; ShowSpecificResultPannel uses the
	/// first Image that carries it.
	/// </summary>
	private const string ArrowImageTag = "ArrowTag";
	public Sprite upSprite;
	public Sprite downSprite;
	public Sprite equalSprite;
	/// <summary>
	/// The six category panels match score slots 0 to 5 (science, entertainment, history,
	/// geography, art, exercise). Each panel, like the rank and grade panels, needs a child Text
	/// and a child Image tagged ArrowTag.
	/// </summary>
	public GameObject sciencePannel;
	public GameObject entertainmentPannel;
	public GameObject historyPannel;
	public GameObject geographyPannel;
	public GameObject artPannel;
	public GameObject exercisePannel;
	public GameObject	rankPannel;
	public GameObject	gradePannel;
	/// <summary>
	/// GetParams overwrites these two fields from the start intent; the defaults (finished, 3
	/// rounds) stay when there is no intent.
	/// </summary>
	private bool isFinishBattle = true;
	private int exitRound = 3;
	public bool	isUppLevel = false;
	public bool isRobotUppLevel = false;
	/// <summary>
	/// Match outcome from the player's side: 1 win, 0 tie, -1 loss or quit. The robot upload sends
	/// its negation.
	/// </summary>
	public int isWinner = 0;
	/// <summary>
	/// Grade EXP the player gains this match; Start sets it to 3 and a quit zeroes it.
	/// </summary>
	private int nAddGradeScores;
	/// <summary>
	/// Robot EXP: 3 for each round the robot wins, plus 3 for an overall player loss.
	/// </summary>
	private int nRobotGradeExp;
	private float nRobotGradeScores;
	private ArrayList roundRecordArray;
	/// <summary>
	/// Per-round records (topic id, name, grade) sent with the ladder and robot uploads; only
	/// rounds the match reached are added.
	/// </summary>
	private ArrayList ScoresRecordArray;
	private ArrayList ScoresRobotRecordArray;
	ArrayList FriendID;

	/// <summary>
	/// Copy of the category scores with this match's rounds blended in; it replaces the player's
	/// curScores.
	/// </summary>
	private	int[]	newResultScores;
	/// <summary>
	/// Grade progress before this match, taken in Start before any category score changes.
	/// </summary>
	private float fOldGtradeScores;
	public resultAnimation reAnimation;
	public Button otherCenterBtn;

	/// <summary>
	/// Set by onAskResponse on success and consumed by the next Update, so the ladder result is
	/// uploaded once per reply.
	/// </summary>
	public bool isUpdateResult = false;
	/// <summary>
	/// Rank change from InitAndCalculateNewRank, added to the rank the server returns.
	/// </summary>
	public float diffScorce = 0;

	protected override void Update()
	{
		base.Update();
		// Cleared before the coroutine starts, so later frames do not upload again.
		if (isUpdateResult)
		{
			isUpdateResult = false;
			if(!Variables.isInChanllengeMode)
			{
				// A negative rank score is sent as 0; onResponse handles the reply.
				StartCoroutine(ServiceProvider.UpDateLabberResult((long)Variables.UserInfo.rankscore > 0 ? (long)Variables.UserInfo.rankscore : 0, ScoresRecordArray, isWinner, nAddGradeScores, isUppLevel, onResponse));
			}
			else
			{
				Variables.isInChanllengeMode = false;
			}
			// Topic records are cleared only here, after Start has used them to build the round
			// records.
			Variables.topicRecord.Clear();
		}
	}

	private void GetParams()
	{
		// Without an intent the field defaults are kept.
		if (mStartIntent == null)
		{
			return;
		}

		this.isFinishBattle = (bool)mStartIntent.GetParams("isFinishBattle");
		// exitRound limits which rounds InitAndCalculateNewGrade records: only indexes below it.
		this.exitRound = (int)mStartIntent.GetParams("CurrentRound");
	}

	public void sendotherCenterBtnActive()
	{
		otherCenterBtn.interactable = true;
	}

	public 	static	bool isReplay = false;

	
	/// <summary>
	/// Handles the rank query from Start. On success it rebases the rank score on the server's
	/// value, syncs the item table and prop counts, then sets isUpdateResult. On any other code
	/// nothing is uploaded.
	/// </summary>
	public void onAskResponse(JsonData jsonData)
	{
		int onErrorCode = int.Parse(jsonData["errorCode"].ToString());
		string onErrorMsg = jsonData["errorMsg"].ToString();
		if (onErrorCode == 0)
		{
			if (jsonData.Keys.Contains("rankgrade") && jsonData["rankgrade"] != null)
			{
				long rankscore = long.Parse(jsonData["rankgrade"].ToString());
				// Server rank plus this match's change replaces the local value; e.g. server 1200
				// with diffScorce 108 gives 1308.
				Variables.UserInfo.rankscore = rankscore + (long)diffScorce;
			}

			if (jsonData.Keys.Contains("packageList") && jsonData["packageList"] != null)
			{
				JsonData packageList = jsonData["packageList"];
				int count = packageList.Count;
				for (int i = 0; i < count; i++)
				{
					UseItemInfo p = new UseItemInfo(packageList[i]);
					// Each package entry replaces or adds the item keyed by product_id.
					if (Variables.userItemTable != null && Variables.userItemTable.ContainsKey(p.product_id))
					{
						Variables.userItemTable[p.product_id] = p;
					}
					else
					{
						Variables.userItemTable.Add(p.product_id, p);
					}

					// Four prop ids also mirror their counts into Variables.
					if (p.product_id == PublicDataType.chooseTopicId)
					{
						Variables.chooseCardCount = p.count;
					}
					else if (p.product_id == PublicDataType.PassId)
					{
						Variables.PassCardCount = p.count;
					}
					else if (p.product_id == PublicDataType.RemoveTwoWrongAnswerId)
					{
						Variables.RemoveTwoWrongAnswerCount = p.count;
					}
					else if (p.product_id == PublicDataType.SelectRightAnswerId)
					{
						Variables.SelectRightAnswerCount = p.count;
					}
				}
			}
			isUpdateResult = true;
		}
	}


	// Use this for initialization
	void Start ()
	{
		base.Start();
		StopGame();
		// GetParams must run before the calculations, which read isFinishBattle and exitRound.
		GetParams();
		Variables.usePropCount = 0;
		isReplay = false;
		ScoresRecordArray = new ArrayList();
		FriendID = new ArrayList();
		if(!ArenaRecord.IsRobotMode)
		{
			FriendID.Add(ArenaRecord.OpponentInfo.userId);
		}else{
			FriendID.Add(ArenaRecord.OpponentInfo.userId);
		}
		if(ArenaRecord.IsRobotMode)
		{
			// This list exists only in robot mode; every use is guarded by IsRobotMode.
			ScoresRobotRecordArray = new ArrayList();
		}
		isUppLevel = false;
		isWinner = 0;
		// Base EXP that every finished match earns; InitAndCalculateNewGrade adds its bonuses to
		// it.
		nAddGradeScores = 3;
		nRobotGradeExp = 0;

		// Old progress adds the EXP ratio (when EXP has not passed upEXP) to the ratio of each
		// category still below its cap; it is truncated to int when shown.
		if (Variables.UserInfo.EXP > Variables.UserInfo.upEXP)
		{
			fOldGtradeScores = 0.0f;
		}
		else
		{
			fOldGtradeScores = Variables.UserInfo.EXP / Variables.UserInfo.upEXP;
		}

		for(int i = 0; i < 6; ++i)
		{
			if(Variables.UserInfo.curScores[i] < Variables.UserInfo.upperScores[i])
			{
				fOldGtradeScores += Variables.UserInfo.curScores[i] / Variables.UserInfo.upperScores[i];
			}
		}

		// The result scores come first because the grade step reads the curScores they write.
		InitAndCalculateNewResultScores();
		InitAndCalculateNewRank();
		InitAndCalculateNewGrade();
		//如果是中途退出的判定为负
		if(!isFinishBattle)
		{
			// Quitting counts as a loss whatever the totals, overriding the outcome set in
			// InitAndCalculateNewGrade.
			isWinner = -1;
		}
		switch (isWinner) 
		{
		case -1:
			AudioResultFail();
			break;
		case 0:
			// A tie and a win share the success sound.
			AudioResultSuccess();
			break;
		case 1:
			AudioResultSuccess();
			break;
		}
		// The ladder upload waits on this reply, since onAskResponse is what triggers it.
		StartCoroutine(ServiceProvider.rankNumAsk(onAskResponse));
		StartCoroutine(ServiceProvider.updateErrorQuestion(onErrorResponse));
		if(ArenaRecord.IsRobotMode)
		{
			if(isFinishBattle)
			{
				// The robot gets the negated outcome plus its own rank, EXP and level-up flag; a
				// negative rank is sent as 0.
				StartCoroutine(ServiceProvider.UpDateRobotResult(ArenaRecord.OpponentInfo.userId, (long)nRobotGradeScores > 0 ? (long)nRobotGradeScores : 0, ScoresRobotRecordArray, -isWinner, nRobotGradeExp, isRobotUppLevel, onRobotResponse));
			}else{
				StartCoroutine(ServiceProvider.UpDateRobotResult(ArenaRecord.OpponentInfo.userId, (long)nRobotGradeScores > 0 ? (long)nRobotGradeScores : 0, ScoresRobotRecordArray, -isWinner, nRobotGradeExp, isRobotUppLevel, onRobotResponse));
			}
		}
	}

	//计算单项得分变化
	int		CalculateNewScore(int[] topicScores, int index, int scores)
	{
		// Blends 70% of the stored category score with 30% of the round score, truncated. Stored
		// 100 with round 40 gives 70 + 12 = 82; stored 55 with round 0 gives 38.5, kept as 38.
		return	(int)( topicScores[index]*0.7 + scores*0.3);
	}


	//处理答题记录
	public Hashtable RoundScoreToString(FightResult.RoundScore rScore, int index)
	{
		// Needs an entry at index in Variables.topicRecord. The record pairs that topic's parent
		// id and name with the player's round score.
		Hashtable	table = new Hashtable();
		table["topic_id"] = ((TopicRecordInfo)Variables.topicRecord[index]).ParentTopicId;
		table["topic_name"] = ((TopicRecordInfo)Variables.topicRecord[index]).TopicName;
		table["topic_grade"] = rScore.ownSideScore;
		return table;
	}

	public Hashtable RoundOppendScoreToString(FightResult.RoundScore rScore, int index)
	{
		Hashtable	table = new Hashtable();
		table["topic_id"] = ((TopicRecordInfo)Variables.topicRecord[index]).ParentTopicId;
		table["topic_name"] = ((TopicRecordInfo)Variables.topicRecord[index]).TopicName;
		// Same shape as RoundScoreToString, but with the opponent's score, for the robot upload.
		table["topic_grade"] = rScore.opponentScore;
		return table;
	}


	//匹配积分变化：
	void InitAndCalculateNewGrade()
	{
		FightResult.RoundScore	rFirstScore;
		FightResult.RoundScore	rSecondScore;
		FightResult.RoundScore	rThirdScore;
		
		// All three round scores are fetched even for rounds not reached, because the sums below
		// use every one.
		rFirstScore = FightResult.getRoundScoreOfRoundIndex(0);
		// Only rounds below exitRound are recorded; e.g. exitRound 2 records rounds 0 and 1.
		if(exitRound > 0)
		{
			ScoresRecordArray.Add(RoundScoreToString(rFirstScore, 0));
			if(ArenaRecord.IsRobotMode)
			{
				ScoresRobotRecordArray.Add(RoundOppendScoreToString(rFirstScore, 0));
			}
		}
		rSecondScore = FightResult.getRoundScoreOfRoundIndex(1);
		if(exitRound > 1)
		{
			ScoresRecordArray.Add(RoundScoreToString(rSecondScore, 1));
			if(ArenaRecord.IsRobotMode)
			{
				ScoresRobotRecordArray.Add(RoundOppendScoreToString(rSecondScore, 1));
			}
		}
		rThirdScore = FightResult.getRoundScoreOfRoundIndex(2);
		if(exitRound > 2)
		{
			ScoresRecordArray.Add(RoundScoreToString(rThirdScore, 2));
			if(ArenaRecord.IsRobotMode)
			{
				ScoresRobotRecordArray.Add(RoundOppendScoreToString(rThirdScore, 2));
			}
		}

		int		nSumScore = rFirstScore.ownSideScore + rSecondScore.ownSideScore + rThirdScore.ownSideScore;
		int		nSumOpponentScore = rFirstScore.opponentScore + rSecondScore.opponentScore + rThirdScore.opponentScore;
		// Each round the player wins adds 3 EXP, and in robot mode each round the robot wins adds
		// 3 robot EXP. Tied rounds add nothing.
		if(rFirstScore.ownSideScore > rFirstScore.opponentScore)
		{
			nAddGradeScores += 3;
		}
		else if(rFirstScore.ownSideScore < rFirstScore.opponentScore && ArenaRecord.IsRobotMode)
		{
			nRobotGradeExp += 3;
		}
		if(rSecondScore.ownSideScore > rSecondScore.opponentScore)
		{
			nAddGradeScores += 3;
		}
		else if(rSecondScore.ownSideScore < rSecondScore.opponentScore && ArenaRecord.IsRobotMode)
		{
			nRobotGradeExp += 3;
		}
		if( rThirdScore.ownSideScore > rThirdScore.opponentScore)
		{
			nAddGradeScores += 3;
		}
		else if(rThirdScore.ownSideScore < rThirdScore.opponentScore && ArenaRecord.IsRobotMode)
		{
			nRobotGradeExp += 3;
		}
		// Streak bonus of 3, read before the flag is updated by this match's outcome below.
		if(Variables.UserInfo.isWinLastTime)
		{
			nAddGradeScores += 3;
		}
		// Outcome is decided by total score. Example: base 3, two rounds won and one lost, overall
		// win, no streak gives 3 + 6 + 3 = 12.
		if(nSumScore > nSumOpponentScore)
		{
			//赢得时候加3分
			nAddGradeScores += 3;
			isWinner = 1;
			Variables.UserInfo.isWinLastTime = true;
		}
		else if(nSumScore == nSumOpponentScore)
		{
			isWinner = 0;
			Variables.UserInfo.isWinLastTime = false;
		}
		else
		{
			isWinner = -1;
			// The robot gains this even outside robot mode, but the value is only sent in robot
			// mode.
			nRobotGradeExp += 3;
			Variables.UserInfo.isWinLastTime = false;
		}

		if(!isFinishBattle)
		{
			// A quit earns no EXP at all, not even the base or round bonuses.
			nAddGradeScores = 0;
		}
		// EXP includes this match before progress and level-up are checked.
		Variables.UserInfo.EXP += nAddGradeScores;


		float		fScores = 0;
		long		nLabberEXP = 0;
		long		nLabberUpperEXP = 0;
		//进度条需要计算
		if (Variables.UserInfo.EXP < Variables.UserInfo.upEXP)
		{
			// New progress pools EXP (only while below upEXP) with every category still under its
			// cap into one ratio of totals, while the old value summed separate ratios.
			nLabberEXP = Variables.UserInfo.EXP;
			nLabberUpperEXP = Variables.UserInfo.upEXP;
		}

		for(int i=0; i < 6; ++i)
		{
			if(Variables.UserInfo.curScores[i] < Variables.UserInfo.upperScores[i])
			{
				nLabberEXP += Variables.UserInfo.curScores[i];
				nLabberUpperEXP += Variables.UserInfo.upperScores[i];
			}
		}

		// When nothing is left below any cap, the grade panel is not updated here.
		if (nLabberUpperEXP > 0)
		{
			fScores = nLabberEXP / nLabberUpperEXP;
			ShowSpecificResultPannel(gradePannel, (int)fOldGtradeScores, (int)fScores);
		}


		//等级升阶考察
		if(isFinishBattle)
		{
			// A level-up needs a finished match, every category at or above its cap, and EXP
			// strictly above upEXP.
			bool	bCanUpper = true;
			for(int i = 0; i < 6; ++i)
			{
				if(Variables.UserInfo.curScores[i] < Variables.UserInfo.upperScores[i])
				{
					bCanUpper = false;
				}
			}
			if(Variables.UserInfo.EXP > Variables.UserInfo.upEXP && bCanUpper)
			{
				UpperNewRank();
				isUppLevel = true;
				// After a level-up the grade panel always shows an up arrow.
				ShowSpecificResultPannel(gradePannel, 0, 1);
			}
			else
			{
				isUppLevel = false;
			}
		}
	}
	
	void InitAndCalculateNewRank()
	{
		// The rank change uses the round totals, weighted by the rank gap, which is clamped to
		// ±500.
		float	nRankScore = Variables.UserInfo.rankscore;
		float	nRobotScore = ArenaRecord.OpponentInfo.rankscore;
		nRobotGradeScores = nRobotScore;

		float	newScore = 0;
		FightResult.RoundScore	rFirstScore;
		FightResult.RoundScore	rSecondScore;
		FightResult.RoundScore	rThirdScore;
		
		rFirstScore = FightResult.getRoundScoreOfRoundIndex(0);
		rSecondScore = FightResult.getRoundScoreOfRoundIndex(1);
		rThirdScore = FightResult.getRoundScoreOfRoundIndex(2);
		
		int		nSumScore = rFirstScore.ownSideScore + rSecondScore.ownSideScore + rThirdScore.ownSideScore;
		int		nSumOpponentScore = rFirstScore.opponentScore + rSecondScore.opponentScore + rThirdScore.opponentScore;

		float diff = nRankScore - nRobotScore;
		if(diff > 500.0f)
		{
			diff = 500.0f;
		}
		else if(diff < -500.0f)
		{
			diff = -500.0f;
		}

		// Loss or quit scales the margin by 1 + diff/1000; win or tie gives 100 plus the margin
		// scaled by 1 - diff/1000. For 1200 vs 1000, diff is 200: winning 30 to 20 gives 1200 +
		// 100 + 10 × 0.8 = 1308, and losing 20 to 30 gives 1200 - 10 × 1.2 = 1188.
		if(nSumScore < nSumOpponentScore || !isFinishBattle)
		{
			newScore = nRankScore + (nSumScore - nSumOpponentScore)*(1.0f+diff/1000);
		}
		else if(nSumScore >= nSumOpponentScore)
		{
			newScore = nRankScore + 100 + (nSumScore - nSumOpponentScore)*(1.0f-diff/1000);;
		}

		// Kept so that onAskResponse can add it to the server's rank.
		diffScorce = newScore - nRankScore;

		Variables.UserInfo.rankscore = newScore;
		if(ArenaRecord.IsRobotMode)
		{
			// The robot mirrors the player's formulas and gets the 100 bonus when the player loses
			// or quits.
			float robotdiff = 0 - diff;
			if(nSumScore < nSumOpponentScore || !isFinishBattle)
			{
				nRobotGradeScores = nRobotScore + 100 + (nSumOpponentScore - nSumScore)*(1.0f-robotdiff/1000);
			}
			else if(nSumScore >= nSumOpponentScore)
			{
				nRobotGradeScores = nRobotScore + (nSumOpponentScore - nSumScore)*(1.0f+robotdiff / 1000);;
			}
		}

		// The panel compares the whole-number parts of the old and new rank.
		ShowSpecificResultPannel(rankPannel, (int)nRankScore, (int)newScore);
	}

	///计算最后得分情况是为了显示用
	void InitAndCalculateNewResultScores()
	{
		// Works on a copy so the panels can compare old against new before the copy replaces
		// curScores.
		newResultScores = new int[Variables.UserInfo.curScores.Length];
		Variables.UserInfo.curScores.CopyTo(newResultScores, 0);
		roundRecordArray = FightResult.getRoundScore();
		for(int i = 0; i < roundRecordArray.Count; ++i)
		{
			FightResult.RoundScore	rScore = FightResult.getRoundScoreOfRoundIndex(i);
			// Slot per question type: science 0, entertainment 1, history 2, geography 3, arts 4,
			// physical 5. Two rounds of one type blend in turn.
			switch(rScore.selectQuesType)
			{
			case QuestionType.Geography:
				newResultScores[3] = CalculateNewScore(newResultScores, 3, rScore.ownSideScore);
				break;
			case QuestionType.History:
				newResultScores[2] = CalculateNewScore(newResultScores, 2, rScore.ownSideScore);
				break;
			case QuestionType.Science:
				newResultScores[0] = CalculateNewScore(newResultScores, 0, rScore.ownSideScore);
				break;
			case QuestionType.Arts:
				newResultScores[4] = CalculateNewScore(newResultScores, 4, rScore.ownSideScore);
				break;
			case QuestionType.Physical:
				newResultScores[5] = CalculateNewScore(newResultScores, 5, rScore.ownSideScore);
				break;
			case QuestionType.Entertainment:
				newResultScores[1] = CalculateNewScore(newResultScores, 1, rScore.ownSideScore);
				break;
			default:
				Debug.Log("it's error in showRersult!");
				break;
			} 
		}
		for(int i = 0; i < newResultScores.Length; ++i) 
		{
			// i + 1 maps each slot back to its panel in the same order.
			switch(i + 1)
			{
				case 4:
				ShowSpecificResultPannel(geographyPannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				case 3:
				ShowSpecificResultPannel(historyPannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				case 1:
				ShowSpecificResultPannel(sciencePannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				case 5:
				ShowSpecificResultPannel(artPannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				case 6:
				ShowSpecificResultPannel(exercisePannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				case 2:
				ShowSpecificResultPannel(entertainmentPannel, Variables.UserInfo.curScores[i] , newResultScores[i]);
				break;
				default:
				Debug.Log("it's error in showRersult!");
				break;
			} 
		}

		
		// From here on, UserInfo.curScores holds the blended scores that InitAndCalculateNewGrade
		// reads.
		Variables.UserInfo.curScores = newResultScores;

		if(ArenaRecord.IsRobotMode)
		{
			// The robot's scores are blended the same way from the opponent side, only to decide
			// isRobotUppLevel. They are not written back to OpponentInfo.
			int[]	newRobotResultScores = new int[ArenaRecord.OpponentInfo.curScores.Length];
			ArenaRecord.OpponentInfo.curScores.CopyTo(newRobotResultScores, 0);
			roundRecordArray = FightResult.getRoundScore();
			for(int i = 0; i < roundRecordArray.Count; ++i)
			{
				FightResult.RoundScore	rScore = FightResult.getRoundScoreOfRoundIndex(i);
				switch(rScore.selectQuesType)
				{
				case QuestionType.Geography:
					newRobotResultScores[3] = CalculateNewScore(newRobotResultScores, 3, rScore.opponentScore);
					break;
				case QuestionType.History:
					newRobotResultScores[2] = CalculateNewScore(newRobotResultScores, 2, rScore.opponentScore);
					break;
				case QuestionType.Science:
					newRobotResultScores[0] = CalculateNewScore(newRobotResultScores, 0, rScore.opponentScore);
					break;
				case QuestionType.Arts:
					newRobotResultScores[4] = CalculateNewScore(newRobotResultScores, 4, rScore.opponentScore);
					break;
				case QuestionType.Physical:
					newRobotResultScores[5] = CalculateNewScore(newRobotResultScores, 5, rScore.opponentScore);
					break;
				case QuestionType.Entertainment:
					newRobotResultScores[1] = CalculateNewScore(newRobotResultScores, 1, rScore.opponentScore);
					break;
				default:
					Debug.Log("it's error in showRersult!");
					break;
				} 
			}

			// The robot levels up only if all six blended scores reach robotUp.
			bool	bRobotCanUp = true;
			for(int i = 0; i < 6; ++i)
			{
				if(newRobotResultScores[i] < ArenaRecord.OpponentInfo.robotUp)
				{
					bRobotCanUp = false;
					break;
				}
			}
			if(bRobotCanUp)
			{
				isRobotUppLevel = true;
			}
		}
	}

	private void UpperNewRank()
	{
		// Level-up carries the surplus over: each category and EXP drop by their caps, e.g. EXP
		// 130 with upEXP 100 leaves 30.
		Variables.UserInfo.rankNum++;
		for (int i = 0; i < 6; ++i)
		{
			Variables.UserInfo.curScores[i] = Variables.UserInfo.curScores[i] - Variables.UserInfo.upperScores[i];
		}
		Variables.UserInfo.EXP = Variables.UserInfo.EXP - Variables.UserInfo.upEXP;
	}

	private void ShowSpecificResultPannel(GameObject resultObject, int oldScore, int newScore)
	{
		// Uses the first child Text and the first child Image tagged ArrowTag.
		Text text = resultObject.GetComponentInChildren<Text>();
		Image[] images = resultObject.GetComponentsInChildren<Image>();
		Image arrow = null;
		for(int i=0; i < images.Length; ++i)
		{
			if(images[i].tag.Equals(ArrowImageTag))
			{
				arrow = images[i];
				break;
			}
		}
		
		// A change shows a down or up arrow with white text; no change shows the equal arrow with
		// blue-grey text.
		if (oldScore > newScore)
		{
			text.color = new Color(1, 1, 1);
			arrow.sprite = downSprite;
		}else if (oldScore < newScore)
		{
			text.color = new Color(1, 1, 1);
			arrow.sprite = upSprite;
		}else{
			float redValue = 67f / 255f;
			float greenValue = 107f / 255f;
			float blueValue = 166f / 255f;
			text.color = new Color(redValue, greenValue, blueValue);
			arrow.sprite = equalSprite;
		}
	}
		
	public void onGoBackToMainClicked()
	{
		AudioClickSound();
		AudioPageChange();
		Finish();
	}

	public 	void AddNewFriend()
	{
		AudioClickSound();
		if(!ArenaRecord.IsRobotMode)
		{
			// Requests friendship with the opponent id held in FriendID; onFriendReponse shows the
			// outcome.
			StartCoroutine(ServiceProvider.AddFriend(1,FriendID, onFriendReponse));
		}else{
			StartCoroutine(ServiceProvider.AddFriend(1,FriendID, onFriendReponse));
		}
		Umeng.Analytics.Event("addFriendInLabberResult");
	}

	public void onResponse(JsonData jsonData)
	{
		int onErrorCode = int.Parse(jsonData["errorCode"].ToString());
		string onErrorMsg = jsonData["errorMsg"].ToString();
		if (onErrorCode == 0)
		{
			// Reports level + 2 to analytics only when the upload succeeded and a level-up
			// happened.
			if(isUppLevel)
			{
				Umeng.GA.SetUserLevel(Variables.UserInfo.level + 2);
			}
		}
	}

	public void onFriendReponse(JsonData jsonData)
	{
		int onErrorCode = int.Parse(jsonData["errorCode"].ToString());
		string onErrorMsg = jsonData["errorMsg"].ToString();
		// Code 0 means added and code 1 means already friends; any other code shows the failure
		// dialog.
		if (onErrorCode == 0)
		{
			Debug.Log("Add Friend Success");
			Dialog.Create(this).SetContent("添加成功").Show();
		}else if (onErrorCode == 1)
		{
			Dialog.Create(this).SetContent("已经是好友").Show();
		}
		else{
			Dialog.Create(this).SetContent("添加失败").Show();
		}
	}

	public void  onRobotResponse(JsonData jsonData)
	{
		// Only the reply fields are read; no action follows either code.
		int onErrorCode = int.Parse(jsonData["errorCode"].ToString());
		string onErrorMsg = jsonData["errorMsg"].ToString();
		if (onErrorCode == 0)
		{
		}
	}
	
	public void  onErrorResponse(JsonData jsonData)
	{
		// Only the reply fields are read; no action follows either code.
		int onErrorCode = int.Parse(jsonData["errorCode"].ToString());
		string onErrorMsg = jsonData["errorMsg"].ToString();
		if (onErrorCode == 0)
		{
		}
	}
	
	static System.Action ka;
	public void OnBtnShareClicked()
	{
		share ();
		Umeng.Analytics.Event("shareButtonInLabberResult");
	}

	public void OnBtnShowOffClicked()
	{
		share ();
		Umeng.Analytics.Event("showOffInLabberResult");
	}

	public void share()
	{
		AudioClickSound();
		AudioShowDialog();
		StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
		string shareContentPK = "我在《么么答2》中和对手打成平局！快来帮我打败TA吧！";
		// The message depends on the outcome; an isWinner outside -1..1 keeps the tie message.
		switch (isWinner) {
		case -1:
			shareContentPK = "我在么么答2中输给了对手！快来帮我吧！";
			break;
		case 0:
			shareContentPK = "我在《么么答2》中和对手打成平局！快来帮我打败TA吧！";
			break;
		case 1:
			shareContentPK = "我在《么么答2》中击败了对手！来跟我PK吧！";
			break;
		}
		// Shares fight_resut.png under persistentDataPath, the same file name that
		// ShowResultAndButtonController.onAnimatorOver captures.
		ShareDialog.show(gameObject, shareContentPK, this, string.Format("{0}/fight_resut.png",Application.persistentDataPath), true);
	}

	public void OnOtherCenterClicked()
	{
		AudioClickSound();
		AudioPageChange();
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "PersonalCenterPage";
		// The profile page receives the opponent's id, the robot flag and the opponent's name.
		intent.AddParams("user_id_show",ArenaRecord.OpponentInfo.userId);		
		intent.AddParams("is_Robot_Mod", ArenaRecord.IsRobotMode);
		intent.AddParams("user_Name_show", ArenaRecord.OpponentInfo.name);		
		StartPage(intent);
	}
	
	public void OnErrorCodeTapped()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "ErrorNotePage";
		StartPage(intent);
		Umeng.Analytics.Event("errorQuestionBtn");
	}

	public void OnPlayerAgain()
	{
		// Refreshes the user info first; onGetUserResponse decides whether another match can
		// start.
		StartCoroutine(ServiceProvider.GetUserInfomation(onGetUserResponse));
		Umeng.Analytics.Event("playAgainBtn");
	}

	public void gotoPhysicalShop()
	{
		LevelIntent intent = new LevelIntent();
		intent.NewPageName = "PowerShopPage";
		intent.AddParams("type",0);
		StartPage(intent);
	}

    int[] parseTopicInfo(string topicInfo)
    {
        // Expects a JSON array whose entries each hold topic_grade; the result keeps the array
        // order.
        JsonData jsonData = JsonMapper.ToObject(topicInfo);

        int[] curScores = new int[jsonData.Count];
        for (int i = 0; i < jsonData.Count; ++i)
        {
            curScores[i] = int.Parse(jsonData[i]["topic_grade"].ToString());
        }

        return curScores;
    }
	public void onGetUserResponse(string stringData)
	{
		if (!String.IsNullOrEmpty(stringData)) 
		{
			JsonData jsonData = JsonMapper.ToObject(stringData);
			int errorCode = int.Parse(jsonData["errorCode"].ToString());
			string errorMsg = jsonData["errorMsg"].ToString();

			if (errorCode == 0)
			{
				InitInfo initInfo = JsonMapper.ToObject<InitInfo> (stringData);
                UserBean userinfo = initInfo.user;
                // Category scores come from the topicInfo JSON string.
                userinfo.rightCurrentScores = parseTopicInfo(userinfo.topicInfo);
                int i = 0;
                for (int j = 1; j < userinfo.rightCurrentScores.Length; j++)
                {
                    if (userinfo.rightCurrentScores[j] > userinfo.rightCurrentScores[i])
                    {
                        i = j;
                    }
                }
				// The new UserInfo object replaces the old one, so isWinLastTime is copied across
				// to keep the streak bonus between matches.
				bool isWinlastTime = false;
				if(Variables.UserInfo != null)
				{
					isWinlastTime = Variables.UserInfo.isWinLastTime;
				}
				Variables.UserInfo = userinfo;
				Variables.UserInfo.isWinLastTime = isWinlastTime;
				// Another ladder match needs stamina above 0; the match page gets opponent_id -1
				// and replaces this page.
				if(Variables.UserInfo.physical > 0)
				{
					Variables.isNormalToLabberResult = true;
					if(reAnimation!=null)
					{
						reAnimation.SendMessage("SendPKFinish");
					}
					LevelIntent intent = new LevelIntent();
					intent.NewPageName = "HighLadderMatchPage";
					intent.AddParams("opponent_id",-1L);
					FinishSelfAndStartPage(intent);
				}else{
					// Without stamina, a dialog offers the stamina shop or dismissal.
					Dialog.Create(this).
						setDialogActionType(true).
						SetContent("体力不足，请先去购买体力！").
						SetPositiveText("购买").
						SetNegativeText("取消").
						SetPositiveAction(()=>
					          {
									gotoPhysicalShop();
						          }).
					SetNegativeAction(()=>
					          {
									Dialog.staticDismiss();}).
								Show();
				}
			} else
			{
				// An error code and an empty reply both show the connection-lost dialog.
				Dialog.Create(this).setDialogActionType(true).SetContent("和服务器的联系断开了，请重试").Show();
			}
		} else
		{
			Dialog.Create(this).setDialogActionType(true).SetContent("和服务器的联系断开了，请重试").Show();
		}
	}
}
