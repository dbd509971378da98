/*
 * Holds the game's shared constants and static lookup tables. Numeric codes cover questions,
 * topics, ranks, arenas, shops, items and account types. Dictionaries turn item ids into sprite
 * names, sign-in days into gift ids and counts, provinces into ids and abbreviations, and levels,
 * topics and arenas into display names. giftCountOfSignDay and giftOfSignDay share the same 26 day
 * keys, skipping days 1, 7, 13, 19 and 25. diffTimeSpan holds differences of successive square
 * roots, so its entries telescope: the first k add up to the k-th square root in the sequence, and
 * all six add up to 2.5.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class PublicDataType
{
	
	public static readonly String TestIpAddress = "10.2.55.33";
	public static readonly String TestIpPort = "8080";
	
	public static readonly String TestIpAddress_R = "10.2.24.129";
    public static readonly String TestIpPort_R = "8090";

    public static readonly String TestIpAddress_S = "10.2.24.16";
    public static readonly String TestIpPort_S = "8081";

	public const int ReViewAndroidId = 2;
	public const int CommonQuestion = 0;
	public const int ImageQuestion = 1;
	
	public const int MaxLabberSubject = 6;
	
	public const int Auditing = 0;
	public const int AuditSuccess = 1;
	public const int AuditFail = 2;
	
	/// <summary>
	/// Two gender encodings coexist. Male and Female use 1 and 2, while Man and Woman use 1 and 0,
	/// so a female value from one scheme does not match the other.
	/// </summary>
	public const int Male = 1;
	public const int Female = 2;
	
	public const int Man = 1;
	public const int Woman = 0;
	
	/// <summary>
	/// Highest level; getLevelById has keys 0 through this value, 21 names in all.
	/// </summary>
	public const int MaxLevel = 20;
	
	public const int iTotalPhysicalCount = 5;
	public const int iMaxChallengFriend = 11;
	
	//题目类型
	public const int TopicScience = 1;
	/// <summary>
	/// Topic ids equal the matching QuestionType values: Science 1, Entertainment 2, History 3,
	/// Geography 4, Art 5, Sport 6, and TopicNogame 0 equals defaultSubject.
	/// </summary>
	public const int TopicArt = 5;
	public const int TopicHistory = 3;
	public const int TopicGeography = 4;
	public const int TopicEntertainment = 2;
	public const int TopicSport = 6;
	public const int TopicNogame = 0;
	
	/// <summary>
	/// Week selectors are offsets from the current week, so the previous week is -1.
	/// </summary>
	public const int THIS_WEEK = 0;
	public const int LAST_WEEK = -1;
	
	public const int FRIEND = 0;
	public const int COUNTRY = 1;
	public const int AREA = 2;
	public const int AREA_DETAIL = 3;
	
	/// <summary>
	/// Ranks run 1 to 5 in the order S, A, B, C, D; getSegementCodeById maps each letter to its
	/// number.
	/// </summary>
	public const int RANK_S = 1;
	public const int RANK_A = 2;
	public const int RANK_B = 3;
	public const int RANK_C = 4;
	public const int RANK_D = 5;
	
	public const int STRENGTH_SHOP = 0;
	public const int GOLD_SHOP = 1;
	
	public const int BATTLE_RUNNING = 0;
	public const int BATTLE_FINISH = 1;
	
	/// <summary>
	/// Arena costs rise 1, 2, 3 in the same order as the arena type codes 0, 1, 2 below.
	/// </summary>
	public const int SUPER_SCHOLAR_COST = 1;
	public const int LEARN_GOD_COST = 2;
	public const int PROFESSOR_COST = 3;
	public const int LABBER_COST = 1;
	
	/// <summary>
	/// Codes 0 to 2 equal the ArenaType values; FRIEND_CHALLENGE_TYPE adds a fourth, and
	/// getExamNameById names all four.
	/// </summary>
	public const int SUPER_SCHOLAR_TYPE = 0;
	public const int LEARN_GOD_TYPE = 1;
	public const int PROFESSOR_TYPE = 2;
	public const int FRIEND_CHALLENGE_TYPE = 3;
	
	public const int ExamineLife = 10;
	
	//道具id
	public const long expWith1p2_Id = 13;
	public const long expWith1p5_Id = 14;
	public const long expWith2_Id = 15;
	public const long radarWith1p2_Id = 16;
	public const long radarWith1p5_Id = 17;
	public const long radarWith2_Id = 18;
	public const long physicalWith2_Id = 19;
	public const long physicalWith5_Id = 20;
	public const long physicalWith10_Id = 21;
	/// <summary>
	/// chooseTopicId is declared among the multiplier items but numbered 25, after PassId,
	/// RemoveTwoWrongAnswerId and SelectRightAnswerId at 22 to 24. Item ids run from 13 to 25 with
	/// none skipped.
	/// </summary>
	public const long chooseTopicId = 25;
	public const long PassId = 22;
	public const long RemoveTwoWrongAnswerId = 23;
	public const long SelectRightAnswerId = 24;
	
	public const int IOS_PUSHTYPE = 24;
	public const int ANDROID_PUSHTYPE = 25;
	public const int DEFAULT_PUSHTYPE = 0;
	
	public const int Day = 0;
	public const int hour = 1;
	public const int minute = 2;
	
	public const int LadderTypes = 1;
	public const int TeamBattleTypes = 2;
	
	public static readonly bool isDebugLog = true;
	
	/// <summary>
	/// Set once during static initialisation. isDebugModeFromPlatform returns false, so this is
	/// false, and the static constructor of Variables uses it to choose release data.
	/// </summary>
	public static readonly bool isDebugMode = isDebugModeFromPlatform();
	
	//没用
	public static OnReceiveJson emptyDealFunc = delegate(JsonData resultData)
	{
		// Returns without touching its argument, so handing this delegate to a caller discards the
		// JsonData it receives.
		return;
	};
	
	//体力、星星恢复时间
	public static double[] diffTimeSpan
		= {Math.Sqrt(1.0416666666666667),
		Math.Sqrt(2.0833333333333335) - Math.Sqrt(1.0416666666666667),
		Math.Sqrt(3.125) - Math.Sqrt(2.0833333333333335),
		Math.Sqrt(4.166666666666667) - Math.Sqrt(3.125),
		Math.Sqrt(5.208333333333334) - Math.Sqrt(4.166666666666667),
		2.5f - Math.Sqrt(5.208333333333334)};
	
	//没用
	public static int NONE_SIM = 0;
	public static int CHINA_MOBIE = 1;
	public static int CHINA_UNICOM= 2;
	public static int CHINA_TELECOM = 3;
	
	//默认图片地址
	public static string default_imgurl = "http://g.hiphotos.baidu.com/image/pic/item/f11f3a292df5e0fe9735386b5a6034a85edf72ae.jpg";
	
	//道具类型值
	public static int type_experience = 3;
	/// <summary>
	/// Item type codes are category values, separate from the item ids: physical 0, experience 3,
	/// type 4 and radar 5.
	/// </summary>
	public static int type_radar = 5;
	public static int type_physical = 0;
	public static int type_unused = 4;//这个已经不用了，但企划还想保留这个类型
	
	//连续签到天数对应的可领取礼物数目
	public static Dictionary<int, int> giftCountOfSignDay = new Dictionary<int, int>{
		{2, 3},
		{3, 2},
		{4, 5},
		{5, 1},
		{6, 5},
		{8, 1},
		{9, 1},
		{10, 5},
		{11, 1},
		{12, 2},
		{14, 3},
		{15, 2},
		{16, 5},
		{17, 1},
		{18, 1},
		{20, 1},
		{21, 1},
		{22, 5},
		{23, 1},
		{24, 5},
		{26, 3},
		{27, 2},
		{28, 5},
		{29, 1},
		{30, 2},
		{31, 1}
	};
	
	//签到天数对应的礼物
	public static Dictionary<int, long> giftOfSignDay = new Dictionary<int, long>{
		{2, physicalWith2_Id},//体力1
		{3, expWith1p2_Id},//经验1
		{4, chooseTopicId},//选题
		{5, radarWith1p2_Id},//雷达1
		{6, PassId},//pass
		{8, physicalWith5_Id},//体力2
		{9, expWith1p5_Id},//经验2
		{10, chooseTopicId},//选题
		{11, radarWith1p2_Id},//雷达1
		{12, RemoveTwoWrongAnswerId},//除2
		{14, physicalWith2_Id},//体力1
		{15, expWith1p2_Id},//经验1
		{16, chooseTopicId},//选题
		{17, radarWith1p2_Id},//雷达1
		{18, SelectRightAnswerId},//直选
		{20, physicalWith5_Id},//体力2
		{21, expWith1p5_Id},//经验2
		{22, chooseTopicId},//选题
		{23, radarWith1p2_Id},//雷达1
		{24, PassId},//pass
		{26, physicalWith2_Id},//体力1
		{27, expWith1p2_Id},//经验1
		{28, chooseTopicId},//选题
		{29, radarWith1p2_Id},//雷达1
		{30, RemoveTwoWrongAnswerId},//除2
		{31, SelectRightAnswerId},//直选
	};
	
	//userInfo用，没用
	public const int GuestMode = 0;
	public const int FentevanAccount = 1;
	public const int WeiboAccount = 2;
	public const int PhoneAccout = 3;
	
	//使用的++++
	public static Dictionary<long, string> getTextureSignPathWithId = new Dictionary<long, string>{
		{expWith1p2_Id, "@3x经验1.2_vis"},
		{expWith1p5_Id, "@3x经验1.5_vis"},
		{expWith2_Id, "@3x经验2_vis"},
		{radarWith1p2_Id, "@3x雷达1_vis"},
		{radarWith1p5_Id, "@3x雷达2_vis"},
		{radarWith2_Id, "@3x雷达3_vis"},
		{physicalWith2_Id, "@3x体力1_vis"},
		{physicalWith5_Id, "@3x体力2_vis"},
		{physicalWith10_Id, "@3x体力3_vis"},
		{PassId, "@3xpass_vis"},
		{RemoveTwoWrongAnswerId, "@3x除2_vis"},
		{SelectRightAnswerId, "@3x直选_vis"},
		{chooseTopicId, "@3x选题卡_vis"}
	};
	/// <summary>
	/// Keys the same item ids as the _vis table but names the _mis variant instead. All four
	/// texture tables cover the same 13 ids, so an id added to one must be added to the others, or
	/// indexed lookup throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<long, string> getTextureSignDisPathWithId = new Dictionary<long, string>{
		{expWith1p2_Id, "@3x经验1.2_mis"},
		{expWith1p5_Id, "@3x经验1.5_mis"},
		{expWith2_Id, "@3x经验2_mis"},
		{radarWith1p2_Id, "@3x雷达1_mis"},
		{radarWith1p5_Id, "@3x雷达2_mis"},
		{radarWith2_Id, "@3x雷达3_mis"},
		{physicalWith2_Id, "@3x体力1_mis"},
		{physicalWith5_Id, "@3x体力2_mis"},
		{physicalWith10_Id, "@3x体力3_mis"},
		{PassId, "@3xpass_mis"},
		{RemoveTwoWrongAnswerId, "@3x除2_mis"},
		{SelectRightAnswerId, "@3x直选_mis"},
		{chooseTopicId, "@3x选题卡_mis"}
	};
	/// <summary>
	/// Base sprite names; here experience sprites are numbered 1 to 3 rather than named by
	/// multiplier as in the sign tables.
	/// </summary>
	public static Dictionary<long, string> getTexturePathWithId = new Dictionary<long, string>{
		{expWith1p2_Id, "@3x经验1"},
		{expWith1p5_Id, "@3x经验2"},
		{expWith2_Id, "@3x经验3"},
		{radarWith1p2_Id, "@3x雷达1"},
		{radarWith1p5_Id, "@3x雷达2"},
		{radarWith2_Id, "@3x雷达3"},
		{physicalWith2_Id, "@3x体力1"},
		{physicalWith5_Id, "@3x体力2"},
		{physicalWith10_Id, "@3x体力3"},
		{PassId, "@3xpass"},
		{RemoveTwoWrongAnswerId, "@3x除2"},
		{SelectRightAnswerId, "@3x直选"},
		{chooseTopicId, "@3x选题卡"}
	};
	/// <summary>
	/// Each name is the base name from getTexturePathWithId with sel appended.
	/// </summary>
	public static Dictionary<long, string> getTextureSelPathWithId = new Dictionary<long, string>{
		{expWith1p2_Id, "@3x经验1sel"},
		{expWith1p5_Id, "@3x经验2sel"},
		{expWith2_Id, "@3x经验3sel"},
		{radarWith1p2_Id, "@3x雷达1sel"},
		{radarWith1p5_Id, "@3x雷达2sel"},
		{radarWith2_Id, "@3x雷达3sel"},
		{physicalWith2_Id, "@3x体力1sel"},
		{physicalWith5_Id, "@3x体力2sel"},
		{physicalWith10_Id, "@3x体力3sel"},
		{PassId, "@3xpasssel"},
		{RemoveTwoWrongAnswerId, "@3x除2sel"},
		{SelectRightAnswerId, "@3x直选sel"},
		{chooseTopicId, "@3x选题卡sel"}
	};
	/// <summary>
	/// Keys are full province-level names with their suffixes, mapping to ids 1 to 34. The indexer
	/// throws KeyNotFoundException for any other spelling, where TryGetValue returns false instead.
	/// </summary>
	public static Dictionary<string, int> getProvinceId = new Dictionary<string, int>{
		{"北京市", 1},
		{"天津市", 2},
		{"河北省", 3},
		{"山西省", 4},
		{"内蒙古自治区", 5},
		{"辽宁省", 6},
		{"吉林省", 7},
		{"黑龙江省", 8},
		{"上海市", 9},
		{"江苏省", 10},
		{"浙江省", 11},
		{"安徽省", 12},
		{"福建省", 13},
		{"江西省", 14},
		{"山东省", 15},
		{"河南省", 16},
		{"湖北省", 17},
		{"湖南省", 18},
		{"广东省", 19},
		{"广西壮族自治区", 20},
		{"海南省", 21},
		{"重庆市", 22},
		{"四川省", 23},
		{"贵州省", 24},
		{"云南省", 25},
		{"西藏自治区", 26},
		{"陕西省", 27},
		{"甘肃省", 28},
		{"青海省", 29},
		{"宁夏回族自治区", 30},
		{"新疆维吾尔自治区", 31},
		{"香港特别行政区", 32},
		{"澳门特别行政区", 33},
		{"台湾省", 34}
	};
	/// <summary>
	/// Keyed by the same 34 names as getProvinceId, each mapping to a one-character abbreviation.
	/// </summary>
	public static Dictionary<string, string> getProvinceshort = new Dictionary<string, string>{
		{"北京市", "京"},
		{"天津市", "津"},
		{"河北省", "冀"},
		{"山西省", "晋"},
		{"内蒙古自治区", "蒙"},
		{"辽宁省", "辽"},
		{"吉林省", "吉"},
		{"黑龙江省", "黑"},
		{"上海市", "沪"},
		{"江苏省", "苏"},
		{"浙江省", "浙"},
		{"安徽省", "皖"},
		{"福建省", "闽"},
		{"江西省", "赣"},
		{"山东省", "鲁"},
		{"河南省", "豫"},
		{"湖北省", "鄂"},
		{"湖南省", "湘"},
		{"广东省", "粤"},
		{"广西壮族自治区", "桂"},
		{"海南省", "琼"},
		{"重庆市", "渝"},
		{"四川省", "川"},
		{"贵州省", "黔"},
		{"云南省", "滇"},
		{"西藏自治区", "藏"},
		{"陕西省", "陕"},
		{"甘肃省", "甘"},
		{"青海省", "青"},
		{"宁夏回族自治区", "宁"},
		{"新疆维吾尔自治区", "新"},
		{"香港特别行政区", "港"},
		{"澳门特别行政区", "澳"},
		{"台湾省", "台"}
	};
	
	/// <summary>
	/// Covers the six named topics only; TopicNogame (0) has no entry, so indexing with it throws.
	/// </summary>
	public static Dictionary<int, string> getThemeById = new Dictionary<int, string>{
		{PublicDataType.TopicGeography, "地理"},//地理
		{PublicDataType.TopicHistory, "历史"},//历史
		{PublicDataType.TopicScience, "科学"},//科学
		{PublicDataType.TopicArt, "艺术"},
		{PublicDataType.TopicSport, "运动"},//运动
		{PublicDataType.TopicEntertainment, "娱乐"}//娱乐
	};
	/// <summary>
	/// Inverse of getThemeById; the two must change together to stay consistent.
	/// </summary>
	public static Dictionary<string, int> getIdByTheme = new Dictionary<string, int>{
		{"地理", PublicDataType.TopicGeography},
		{"历史", PublicDataType.TopicHistory},
		{"科学", PublicDataType.TopicScience},
		{"艺术", PublicDataType.TopicArt},
		{"运动", PublicDataType.TopicSport},
		{"娱乐", PublicDataType.TopicEntertainment}
	};
	
	/// <summary>
	/// Keys run from 0 to MaxLevel with none skipped, so any level in that range has a name.
	/// </summary>
	public static Dictionary<int, string> getLevelById = new Dictionary<int, string>{
		{0, "幼儿园小班"},
		{1, "幼儿园大班"},
		{2, "小学一年级"},
		{3, "小学二年级"},
		{4, "小学三年级"},
		{5, "小学四年级"},
		{6, "小学五年级"},
		{7, "初中一年级"},
		{8, "初中二年级"},
		{9, "初中三年级"},
		{10, "高中一年级"},
		{11, "高中二年级"},
		{12, "高中三年级"},
		{13, "大学一年级"},
		{14, "大学二年级"},
		{15, "大学三年级"},
		{16, "大学四年级"},
		{17, "研究生"},
		{18, "博士"},
		{19, "副教授"},
		{PublicDataType.MaxLevel, "教授"}
	};
	
	/// <summary>
	/// Keyed by the arena type codes 0 to 3, including the friend challenge.
	/// </summary>
	public static Dictionary<int, string> getExamNameById = new Dictionary<int,string> {
		{SUPER_SCHOLAR_TYPE, "学霸场"},
		{LEARN_GOD_TYPE, "学神场"},
		{PROFESSOR_TYPE, "叫兽场"},
		{FRIEND_CHALLENGE_TYPE, "挑战好友"}
	};
	/// <summary>
	/// Keyed by uppercase letters only; the default char comparison is case-sensitive, so 'a' finds
	/// no entry.
	/// </summary>
	public static Dictionary<char, int> getSegementCodeById = new Dictionary<char, int>{
		{'S', RANK_S},
		{'A', RANK_A},
		{'B', RANK_B},
		{'C', RANK_C},
		{'D', RANK_D}
	};
	
	/// <summary>
	/// Always returns false, which fixes isDebugMode at startup.
	/// </summary>
	private static bool isDebugModeFromPlatform()
	{
		return false;
	}
}
