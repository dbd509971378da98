/*
 * Keeps the player's sign-in details, opened activities, level, power and music and sound switches
 * in Unity's PlayerPrefs, each under one of the key constants below, through static get/save
 * pairs. Being signed in means only that a login type has been saved, so SaveLoginType has to be
 * called once sign-in succeeds. Clear deletes that key along with the other account keys, so the
 * game then reads as signed out while the activity marks and the sound switches stay. SaveUserId
 * also writes the id into Variables.UserInfo, so the in-memory user matches the stored one.
 */
using UnityEngine;

/// <summary>
/// 本地保存的数据（PlayerPrefs）：登录信息、活动、等级、体力、声音开关
/// </summary>
public class LightDataRefrence
{
    private const string LOGIN_TYPE = "LoginType";
    private const string USER_ID = "UserId";
    private const string PLATFORM_ID = "PlatformId";
    private const string USER_NAME = "UserName";
    private const string USER_HEAD_URL = "UserHeadUrl";
    private const string PHONE_NUMBER = "PhoneNumber";
    private const string PASSWORD = "Password";
    private const string FENTEVAN_TOKEN = "FentevanToken";
    private const string WEIBO_TOKEN = "WeiboToken";
    private const string UPLOAD_PHONE_CONTACT = "UploadPhoneContact";
    /// <summary>
    /// A prefix rather than a whole key: each activity gets its own key, so id 7 is stored under
    /// "ActivityId_7".
    /// </summary>
    private const string ACTIVITY_ID = "ActivityId_";
    private const string CURRENT_LEVEL = "CurrentLevel";
    private const string POWER_COUNT = "PowerCount";
    private const string GAME_MUSIC = "GameMusicStatus";
    private const string GAME_SOUND = "GameSoundStatus";

    //退出登录时清除的账号数据，活动和声音开关保留
    private static readonly string[] AccountKeys = {
        LOGIN_TYPE, USER_ID, PLATFORM_ID, USER_NAME, USER_HEAD_URL, PHONE_NUMBER, PASSWORD,
        FENTEVAN_TOKEN, WEIBO_TOKEN, UPLOAD_PHONE_CONTACT, CURRENT_LEVEL, POWER_COUNT
    };

    #region 登录

    //登录成功时保存登录方式，保存过即为已登录
    public static bool GetLoginStatus()
    {
        return PlayerPrefs.HasKey(LOGIN_TYPE);
    }

    //0 游客，1 Fentevan，2 微博，3 手机
    public static int GetLoginType()
    {
        // With no login type saved, GetInt gives 0, the same value as a guest, so GetLoginStatus
        // is what tells a guest from a player who never signed in.
        return PlayerPrefs.GetInt(LOGIN_TYPE);
    }

    public static void SaveLoginType(int loginType)
    {
        PlayerPrefs.SetInt(LOGIN_TYPE, loginType);
    }

    public static long GetUserId()
    {
        // PlayerPrefs has no long type, so the id is kept as text; with none saved, the default
        // "0" parses to 0, and stored text that is not a number makes long.Parse throw.
        return long.Parse(PlayerPrefs.GetString(USER_ID, "0"));
    }

    //保存的用户id从此即为当前用户的id
    public static void SaveUserId(long userId)
    {
        PlayerPrefs.SetString(USER_ID, userId.ToString());
        Variables.UserInfo.userId = userId;
    }

    public static string GetPlatformId()
    {
        return PlayerPrefs.GetString(PLATFORM_ID);
    }

    public static void SavePlatformId(string platformId)
    {
        PlayerPrefs.SetString(PLATFORM_ID, platformId);
    }

    public static string GetUserName()
    {
        return PlayerPrefs.GetString(USER_NAME);
    }

    public static void SaveUserName(string userName)
    {
        PlayerPrefs.SetString(USER_NAME, userName);
    }

    public static string GetUserHeadUrl()
    {
        return PlayerPrefs.GetString(USER_HEAD_URL);
    }

    public static void SaveUserHeadUrl(string headUrl)
    {
        PlayerPrefs.SetString(USER_HEAD_URL, headUrl);
    }

    public static string GetPhoneNumber()
    {
        return PlayerPrefs.GetString(PHONE_NUMBER);
    }

    public static void SavePhoneNumber(string phoneNumber)
    {
        PlayerPrefs.SetString(PHONE_NUMBER, phoneNumber);
    }

    public static string GetPassword()
    {
        return PlayerPrefs.GetString(PASSWORD);
    }

    public static void SavePassword(string password)
    {
        PlayerPrefs.SetString(PASSWORD, password);
    }

    public static string GetFentevanToken()
    {
        return PlayerPrefs.GetString(FENTEVAN_TOKEN);
    }

    public static void SaveFentevanToken(string token)
    {
        PlayerPrefs.SetString(FENTEVAN_TOKEN, token);
    }

    public static string GetWeiboToken()
    {
        return PlayerPrefs.GetString(WEIBO_TOKEN);
    }

    public static void SaveWeiboToken(string token)
    {
        PlayerPrefs.SetString(WEIBO_TOKEN, token);
    }

    //通讯录是否已上传
    public static bool GetUploadPhoneContact()
    {
        // Any stored value other than 1 reads as not uploaded, including the 0 that GetInt gives
        // for a missing key; only Clear removes the mark once it is saved.
        return PlayerPrefs.GetInt(UPLOAD_PHONE_CONTACT) == 1;
    }

    public static void SaveUploadPhoneContact()
    {
        PlayerPrefs.SetInt(UPLOAD_PHONE_CONTACT, 1);
    }

    //退出登录
    public static void Clear()
    {
        foreach (string key in AccountKeys)
        {
            PlayerPrefs.DeleteKey(key);
        }
        // Writes the deletions to disk at once; otherwise PlayerPrefs keeps them in memory until
        // it saves on its own, such as when the application quits.
        PlayerPrefs.Save();
    }

    #endregion

    #region 活动、等级、体力

    //打开过的活动（不再显示红点）
    public static void saveActivityId(int id)
    {
        // isActivityIdSaved checks only that the key exists, so the stored 1 itself is never read.
        PlayerPrefs.SetInt(ACTIVITY_ID + id, 1);
    }

    public static bool isActivityIdSaved(int id)
    {
        return PlayerPrefs.HasKey(ACTIVITY_ID + id);
    }

    //没有保存过时为-1
    public static int GetCurrentLevel()
    {
        return PlayerPrefs.GetInt(CURRENT_LEVEL, -1);
    }

    public static void SaveCurrentLevel(int level)
    {
        PlayerPrefs.SetInt(CURRENT_LEVEL, level);
    }

    public static void SavePowerCount(int power)
    {
        PlayerPrefs.SetInt(POWER_COUNT, power);
    }

    #endregion

    #region 声音

    //背景音乐开关，默认开
    public static bool GetGameMusicStatus()
    {
        // A missing key gives the default 1, so music starts on; any stored value other than 1
        // reads as off, and SaveGameMusicStatus only ever writes 1 or 0.
        return PlayerPrefs.GetInt(GAME_MUSIC, 1) == 1;
    }

    //音效开关，默认开
    public static bool GetGameSoundStatus()
    {
        return PlayerPrefs.GetInt(GAME_SOUND, 1) == 1;
    }

    public static void SaveGameMusicStatus(bool isOpen)
    {
        PlayerPrefs.SetInt(GAME_MUSIC, isOpen ? 1 : 0);
    }

    public static void SaveGameSoundStatus(bool isOpen)
    {
        PlayerPrefs.SetInt(GAME_SOUND, isOpen ? 1 : 0);
    }

    #endregion
}
