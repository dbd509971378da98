/*
 * Keeps the game's mutable global state in static fields: the current user, item counts, challenge
 * records, network and navigation flags, and session credentials. Static field initialisers run
 * before the static constructor body. UserInfo is therefore created at its declaration and then
 * replaced by whichever data set PublicDataType.isDebugMode selects.
 */
using UnityEngine;
using System.Collections;
using System;

public class Variables
{
	
	//是否是硬上的3区4卡（主活动）
	public static bool IsFatherUser = false;
	
	public static UserBean UserInfo = new UserBean ();
	
	public static Hashtable userItemTable = new Hashtable();
	
	public static bool IsPlayingGame = false;
	
	/// <summary>
	/// Zero ticks, the same value as DateTime.MinValue.
	/// </summary>
	public static DateTime TimeDiffServiceToLocate = new DateTime(0);
	
	public static int chooseCardCount = 0;
	public static int PassCardCount = 0;
	public static int RemoveTwoWrongAnswerCount = 0;
	public static int SelectRightAnswerCount = 0;
	public static ArrayList topicRecord = new ArrayList ();
	public static int usePropCount = 0;
	public static bool isAccountExit = false;
	
	/// <summary>
	/// Stays at the default 0 unless the debug data sets it to 3.
	/// </summary>
	public static int InstlTimeGapInTeamBattleResult;
	
	public static string Ticket;
	
	//这个变量在正常上层下层判断时，绝对为true，上层时为false，下层时为true
	public static bool isNormalToLabberResult = true;
//	这个变量只在teamBattleToFriend时候有用，从挑战他人界面返回的时候，判断是否需要调用bananarena/challengelist协议
	public static bool isFromTeamBattleToFriend = true;
	
	public static string Token;
	
	//用来判断检测线程起始，和颜色tips的值变换
	public static bool IsNetworkAvailable = true;
	
	//用来判断检测线程起始，和颜色tips的值变换
	public static bool IsPreNetworkAvailable = true;
	
	public static bool isInChanllengeMode = false;
	
	public static ArrayList challengeInfo = new ArrayList();

    public static int TeamBattleCount = 0;
    public static int LadderCount = 0;

	// Flag to check if ladder ad is shown
	public static bool isLadderAdShowed = false;
	public static bool isLadderAdDelay = false;
	public static bool IsStartApplicatio = true;
	/// <summary>
	/// Starts as an empty string, whereas Ticket and Token start as null.
	/// </summary>
	public static string SessionId = string.Empty;
	
	public static int friendRank = 0;
	public static int ControllRank = 0;
	
	public static bool isShopBuyTools = false;
	
	public static bool isExitWithSign = false;
	
	public static float radarRatio = 1.0f;

	#region InnerMethod
	static Variables ()
	{
		//加个判断，isDebugMode，在5688用的时候为false
		if (PublicDataType.isDebugMode) {
			GenerateDevelopData ();
		} else {
			ReleaseDataInit ();
		}
	}
	
	static void GenerateDevelopData ()
	{
		UserInfo = GenerateUserInfo ();

		//没用
		InstlTimeGapInTeamBattleResult = 3;
	}
	
	static void ReleaseDataInit ()
	{
		UserInfo = new UserBean ();
	}
	
	static UserBean GenerateUserInfo ()
	{
		// The debug user carries a fixed userId of 112 and defaults for everything else.
		return new UserBean () {
			userId = 112
		};
	}

	#endregion
}
