/*
 * Static helpers shared by the pages: coin and count formatting, conversions between millisecond
 * timestamps counted from 1970 UTC and local time, the team-battle countdown and stamina recovery
 * arithmetic, checks on typed text, listing the children of a GameObject, and calls through to the
 * platform for contacts and text messages. The time helpers build on CurrentTimeMillisecondToJava,
 * so server timestamps in that form can be compared with the device clock. No state is kept beyond
 * the constant tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// 通用工具方法：金币、时间格式，体力倒计时，字符串检查，子节点，通讯录和短信
/// </summary>
public class Methods
{
    //体力上限和每恢复一点体力的秒数（同PowerController）
    private const int MaxPower = 5;
    /// <summary>
    /// One stamina point comes back every 600 seconds.
    /// </summary>
    private const int PowerRecoverSeconds = 600;

    //组队赛从创建到结束的时长（秒）
    private const int BattleSeconds = 10 * 60;

    //升级后下一级图标变化的等级，顺序即SpriteNextLevel的下标
    private static readonly int[] NextLevelImgLevels = { 1, 6, 9, 12, 16, 17, 18, 19 };

    private static readonly DateTime JavaEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public class PowerAreaInfo
    {
        //倒计时显示 mm:ss
        public string TimeAreaShow;
        //当前体力
        public int LastPower;
        //距下一点体力的秒数
        public int reswtTime;
    }

    #region 金币和数量

    //1,234,567
    public static string FormatMoneyText(long money)
    {
        // The invariant culture always groups with commas, whatever the device's locale.
        return money.ToString("#,0", CultureInfo.InvariantCulture);
    }

    //一万以上显示为 1.2万
    public static string FormatMoneyTextToShort(long money)
    {
        if (money < 10000)
        {
            return money.ToString();
        }
        // Truncates to one decimal of ten thousands: 12345 gives 12 then 1.2, printed "1.2万";
        // 19999 gives "1.9万", and 10000 gives "1万" because the "#" drops a zero decimal.
        return (money / 1000 / 10.0).ToString("0.#", CultureInfo.InvariantCulture) + "万";
    }

    public static string getPhysicPowerShort(int power)
    {
        return power > 99 ? "99+" : power.ToString();
    }

    //升到该等级奖励的金币，没有奖励时为-1（服务器同此）
    public static int getAwardForUpgrade(int level)
    {
        // Example: level 5 gives 500, while level 0 or 21 gives -1.
        return level >= 1 && level <= 20 ? 100 * level : -1;
    }

    public static int GetNextLevelImgIndex(int level)
    {
        // Gives -1 for levels not in the table; level 9 gives 2.
        return Array.IndexOf(NextLevelImgLevels, level);
    }

    public static float[] ConvertArrayIntToFloat(int[] array)
    {
        return Array.ConvertAll(array, i => (float)i);
    }

    #endregion

    #region 时间

    //1970年以来的毫秒数（Java的System.currentTimeMillis）
    public static long CurrentTimeMillisecondToJava()
    {
        // Any fraction of a millisecond is dropped by the cast.
        return (long)(DateTime.UtcNow - JavaEpoch).TotalMilliseconds;
    }

    public static DateTime FormatTimeToDateTime(long millisecond)
    {
        // Converted to the device's local time zone.
        return JavaEpoch.AddMilliseconds(millisecond).ToLocalTime();
    }

    //2016-05-01 12:30，DateTime.Parse可以读回
    public static string FormatTimeByMillisecond(long millisecond)
    {
        return FormatTimeToDateTime(millisecond).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    }

    //组队赛剩余秒数
    public static int GetRestSeconds(long createTime)
    {
        // Goes negative once the ten minutes after createTime have passed.
        return BattleSeconds - (int)((CurrentTimeMillisecondToJava() - createTime) / 1000);
    }

    //组队赛剩余分钟，不足一分钟算一分钟
    public static int GetRestMinutes(long createTime)
    {
        int seconds = GetRestSeconds(createTime);
        // Rounds up: 61 seconds give 2 minutes, and 0 or fewer give 0.
        return seconds > 0 ? (seconds + 59) / 60 : 0;
    }

    //mm:ss
    public static string GetRestTimeBySeconds(int seconds)
    {
        // Example: 125 gives "02:05".
        return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
    }

    /// <summary>
    /// 离开游戏时服务器记下体力和倒计时，按之后过去的时间算出现在的体力和倒计时
    /// </summary>
    /// <param name="endTime">离开的时间（毫秒）</param>
    /// <param name="countDownTime">离开时距下一点体力的秒数</param>
    /// <param name="physical">离开时的体力</param>
    public static PowerAreaInfo getPowerAreaInfo(long endTime, int countDownTime, int physical)
    {
        PowerAreaInfo info = new PowerAreaInfo();
        long passed = (CurrentTimeMillisecondToJava() - endTime) / 1000;
        // The pending countdown has not run out, so stamina is unchanged and only the countdown
        // shrinks.
        if (passed < countDownTime)
        {
            info.LastPower = physical;
            info.reswtTime = countDownTime - (int)passed;
        }
        else
        {
            // The first point arrives when the countdown ends, then one more every 600 seconds;
            // for example 1000 seconds passed, a countdown of 100 and 2 stamina give 4 stamina and
            // 299 seconds.
            passed -= countDownTime;
            info.LastPower = physical + 1 + (int)(passed / PowerRecoverSeconds);
            info.reswtTime = PowerRecoverSeconds - 1 - (int)(passed % PowerRecoverSeconds);
        }
        // At the cap nothing more is counting, so the display shows "00:00".
        if (info.LastPower >= MaxPower)
        {
            info.LastPower = MaxPower;
            info.reswtTime = 0;
        }
        info.TimeAreaShow = GetRestTimeBySeconds(info.reswtTime);
        return info;
    }

    #endregion

    #region 字符串

    //字节数，中文等非ASCII字符算2
    public static int GetBytesOfString(string str)
    {
        int count = 0;
        foreach (char c in str)
        {
            // Each char counts on its own, so "ab中" gives 4 and a character outside the basic
            // plane, made of two chars, counts 4.
            count += c < 128 ? 1 : 2;
        }
        return count;
    }

    //列表中显示的题目摘要
    public static string GetCompressString(string str)
    {
        // More than 15 characters keep the first 15 plus "...".
        return str.Length > 15 ? str.Substring(0, 15) + "..." : str;
    }

    //11位，以1开头的手机号
    public static bool isLegalPhoneNum(string phone)
    {
        return Regex.IsMatch(phone, @"^1\d{10}$");
    }

    public static bool isLegalHeadUrl(string url)
    {
        Uri uri;
        // Only absolute http or https addresses pass; relative paths fail.
        return Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    //是否含有表情：基本平面以外的字符，或杂项符号和装饰符号
    public static bool isUnLeagalContent(string content)
    {
        foreach (char c in content)
        {
            // A surrogate char means a character outside the basic plane; U+2600 to U+27BF covers
            // the symbol and dingbat blocks.
            if (char.IsSurrogate(c) || (c >= '\u2600' && c <= '\u27BF'))
            {
                return true;
            }
        }
        return false;
    }

    #endregion

    #region 子节点

    public static List<GameObject> getChildGameObject(GameObject parent)
    {
        List<GameObject> list = new List<GameObject>();
        // Only direct children, in the transform's child order.
        foreach (Transform child in parent.transform)
        {
            list.Add(child.gameObject);
        }
        return list;
    }

    public static int getChildGameObjectCount(GameObject parent)
    {
        return parent.transform.childCount;
    }

    #endregion

    #region 设备

    //通讯录，JSON数组 [{"name":..,"phone":..}]，没有权限时为空
    public static string GetContactList()
    {
        return PlatformCallManager.CallObject.Call<string>("unityGetContacts");
    }

    //发短信邀请
    public static void SendShortMessage(string phone)
    {
        PlatformCallManager.CallObject.Call("unitySendShortMessage", phone);
    }

    #endregion
}
