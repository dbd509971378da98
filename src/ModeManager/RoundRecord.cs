/*
 * Holds static match progress: a round counter starting at 1, and the own and opponent theme ids.
 * Nothing here compares the counter with ROUND_TOTAL_COUNT.
 */
using UnityEngine;

/// <summary>
/// 记录回合数和题目类型.
/// </summary>
public class RoundRecord
{
    /// <summary>
    /// 奥数轮数.
    /// </summary>
    public static int ROUND_TOTAL_COUNT = 3;

    /// <summary>
    /// 当前轮数. 默认1
    /// </summary>
    private static int mRoundCount = 1;
	
	/// <summary>
	/// 当前主题ID号
	/// </summary>
	private static string mThemeId;
	
	/// <summary>
	/// 对方主题ID号
	/// </summary>
	private static string mOpponentThemeId;

    /// <summary>
    /// Sets only the own theme id, exactly as setThemeId does; it does not reset the round counter.
    /// </summary>
    public static void initFirstRound(string themeId)
    {
        mThemeId = themeId;
    }

    public static void setThemeId(string themeId)
    {
        mThemeId = themeId;
    }

    public static string getThemeId()
    {
        return mThemeId;
    }

    public static void setOpponentThemeId(string opponentthemeId)
    {
        mOpponentThemeId = opponentthemeId;
    }

    public static string getOpponentThemeId()
    {
        return mOpponentThemeId;
    }

    /// <summary>
    /// 重置回合数.
    /// </summary>
    public static void resetRoundCount()
    {
        // Back to 1, matching the field's initial value, so the next match counts from round one.
        mRoundCount = 1;
    }

    /// <summary>
    /// 轮数继续加.
    /// </summary>
    public static void roundCountAdd()
    {
        mRoundCount++;
    }

    public static int getRoundCount()
    {
        return mRoundCount;
		
    }
}
