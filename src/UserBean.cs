/*
 * Holds the user's profile values as settable members that other code fills in. Members read
 * elsewhere include region, which RankAreaController matches against area names, regionNum, which
 * appears in the share text, and rankscore, which RankItemData truncates into a score.
 */
using LitJson;
public class UserBean
{
	public string name {get;set;}
	
	public int gender {get;set;}
	
	public string ticket {get;set;}
	
	public long userId {get;set;}

    /// <summary>
    /// cid is a plain field, unlike the surrounding auto-properties.
    /// </summary>
    public string cid;
	
	public int level {get;set;}
	
	public string levelDescription{get;set;}
	
	public long EXP {get;set;}
	
	public long upperEXP {get;set;}
	
	public long upEXP {get;set;}
	
	public int rankNum {get;set;}
	
	public string rankDescription {get;set;}
	
	public int physical {get;set;}
	
	public long regainTime {get;set;}
	
	public string headerURL {get;set;}
	
	public string region {get;set;}
	
	public string regionIconURL {get;set;}
	
	public long money {get;set;}
	/**主角本周分类最高分*/
	public int[] curScores {get;set;}
	/**主角上周分类最高分*/
	public int[] upperScores {get;set;}
	
	public bool isWinLastTime {get;set;}
	
	public float rankscore {get;set;}
	
	public char rank {get;set;}
	
	public string mainRadar {get;set;}
	
	public string topicInfo {get;set;}
	/**主角分类正确数*/
	public int [] rightCurrentScores {get;set;}

	/// <summary>
	/// Sets only six members. The rest keep their defaults: null strings and arrays, and zero
	/// numbers.
	/// </summary>
	public UserBean(string name , int gender , int level , long EXP , string rankDescript, string region)
	{
		this.name = name;
		this.gender = gender;
		this.level = level;
		this.EXP = EXP;
		rankDescription = rankDescript;
		this.region = region;
	}

	public UserBean()
	{
	}
    public int user_type
    {
        get;
        set;
    }


    public int regionNum
    {
        get;
        set;
    }

    public int robotUp
    {
        get;
        set;
    }
}
