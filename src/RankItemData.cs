/*
 * Holds one player row of a ranking. It is built either from a server JSON object or from a
 * UserBean plus a rank passed in. The detail controller compares PlayerId with the current user's
 * id to find their place.
 */
using System;
using System.Linq;
using LitJson;

public class RankItemData
{
	public int PlayerRank;
	public long PlayerId;
    public int playerGender;
	public string PlayerHeadUrl;
	public string PlayerName;
	public string PlayerLevel;
	public int PlayerScore;
	public string PlayerAreaShortName;

	public RankItemData(JsonData data)
	{
		PlayerRank = int.Parse (data ["rank"].ToString());
		PlayerId = long.Parse (data ["userid"].ToString());

        // Gender is the only field checked for the key as well as for null; an absent or null
        // value gives -1.
        if (data.Keys.Contains("gender") && data["gender"] != null)
        {
            playerGender = int.Parse(data["gender"].ToString());
        }
        else
        {
            playerGender = -1;
        }

		JsonData headUrlData = data["headurl"];
		// Null head URL and level values become empty strings, so display code can use them
		// directly.
		if(headUrlData == null)
		{
			PlayerHeadUrl = string.Empty;
		}
		else
		{
			PlayerHeadUrl = data ["headurl"].ToString();
		}

		PlayerName = data ["name"].ToString();
		PlayerScore = int.Parse(data ["score"].ToString());

		if (data ["levelname"] == null) 
		{
			PlayerLevel = string.Empty;
		}
		else
		{
			PlayerLevel = data ["levelname"].ToString();
		}

		JsonData regionData = data ["regionname"];

		// A null regionname leaves PlayerAreaShortName null rather than empty.
		if (regionData != null) 
		{
			PlayerAreaShortName = regionData.ToString ();
		}
	}

	public RankItemData(UserBean data , int index)
	{
		PlayerRank = index;
		PlayerId = data.userId;
		PlayerHeadUrl = data.headerURL;
		PlayerName = data.name;
		PlayerLevel = data.levelDescription;
		// The float score is truncated: 95.7 becomes 95.
		PlayerScore =  (int)data.rankscore;
		// The short region name is looked up in PublicDataType.getProvinceshort using the user's
		// region.
		PlayerAreaShortName = PublicDataType.getProvinceshort [data.region];
	}
}
