/*
 * Holds one player's ranking row read from JSON; every key (user_id, head_url, user_name,
 * level_name, gender, score) must be present, and score is parsed as int, then stored as long.
 */
using UnityEngine;
using LitJson;


public class TeamBattleDetailRankData
{
	public long PlayerId;
	public string PlayerHeadUrl;
	public string PlayerName;
	public string PlayerLevel;
	public int PlayerGender;
	public long PlayerScore;

	public TeamBattleDetailRankData(JsonData jsonData)
	{
		PlayerId = long.Parse(jsonData["user_id"].ToString());
		PlayerHeadUrl = jsonData["head_url"].ToString();
		PlayerName = jsonData["user_name"].ToString();
		PlayerLevel = jsonData["level_name"].ToString();
		PlayerGender = int.Parse(jsonData["gender"].ToString());
		PlayerScore = int.Parse(jsonData["score"].ToString());
	}
}
