/*
 * Holds one region row of the area ranking, built from a JSON object with region id, region name,
 * an optional nickname and a numeric score.
 */
using UnityEngine;
using LitJson;

public class AreaItemData
{
	public string AreaShortName;
	public string AreaName;
	public double AreaTotalScore;
	public string AreaId;

	public AreaItemData(JsonData data)
	{
		AreaId = data["region_id"].ToString ();
		AreaName = data ["region_name"].ToString ();
		// A null nick_name value becomes an empty string, so the adapter can assign it to a Text
		// without a null check.
		AreaShortName = data ["nick_name"] != null ? data ["nick_name"].ToString () : string.Empty;
		// The score is parsed from its text form, so a non-numeric value throws FormatException
		// and no row is built.
		AreaTotalScore = double.Parse (data ["score"].ToString());
	}

}
