// The game server stand-in's in-memory data: players (users and robots, ids < 10000 are robots) with
// their sessions, gold, stamina, items, friends, sign-in days and records; the question bank and topics;
// contributions, activities, team battles, SMS codes, pushes, feedback and uploaded pictures.
// Every member is used under lock (State).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public class Record
{
    public int Win, Lose, Draw, MaxScore;
    public int[] TopicBest = new int[6];
}

public class Player
{
    public long Id;
    public string Name = "", HeadUrl = "", Region = "";
    public int Gender = 1, RegionId, UserType, Level, Physical = 5, CountDown;
    public string DeviceId, Phone, Password, FentevanId, WeiboId, SessionId, PushToken;
    public bool ProfileDone, Paid;
    public int SignShownDay;
    public long Money = 500, Exp, EndTime;
    public double RankScore, LastRankScore;
    public int[] TopicScores = new int[6];
    public Record ThisWeek = new Record(), LastWeek = new Record(), Total = new Record();
    public HashSet<long> Friends = new HashSet<long>();
    public Dictionary<long, int> Items = new Dictionary<long, int>();
    public long ActiveExpCard, ActiveRadarCard;
    public int ExpCardTimes, RadarCardTimes, VipCard;
    public HashSet<int> GuidesDone = new HashSet<int>();
    public List<long> NoteBook = new List<long>();
    public int SignMonth, SignDays, Retroactive = 3;
    public string SignGifts = "";
    public JObject PendingReward;
    public JArray AddressBook = new JArray();
    public bool IsRobot { get { return Id < 10000; } }
}

public class Question
{
    public long Id;
    public int TopicId, SubTopicId;
    public string Title;
    public string[] Options;
    public int Answer;
}

public class Contribution
{
    public long Id, UserId, ParentId1, ParentId2, CreateTime;
    public string ParentName1, ParentName2, RefuseContent;
    public int Audit, Reviewed;
    public JObject Details;
}

public class TeamBattle
{
    public long ExamId, CreateTime, EndTime;
    public int ExamType;
    public List<long> Members = new List<long>();
    public Dictionary<long, int> Scores = new Dictionary<long, int>();
    public HashSet<long> Reviewed = new HashSet<long>(), Deleted = new HashSet<long>(), BonusTaken = new HashSet<long>();
    public bool Finished { get { return EndTime > 0; } }
}

public class State
{
    public static readonly string[] TopicNames = { "科学", "娱乐", "历史", "地理", "艺术", "运动" };
    public static readonly string[] SubTopicNames = {
        "冷知识", "数学", "化学", "DOTA", "火影忍者", "电视剧", "中国古代史", "中国近代史", "世界历史",
        "世界地理", "中国地理", "自然地理", "诗词", "外国名著", "音乐艺术", "足球", "国际赛事", "篮球" };
    // The 34 regions in id order (1..34), each with its one-letter short name at the end.
    public static readonly string[] Regions = ("北京市京 天津市津 河北省冀 山西省晋 内蒙古自治区蒙 辽宁省辽 吉林省吉 黑龙江省黑 上海市沪 "
        + "江苏省苏 浙江省浙 安徽省皖 福建省闽 江西省赣 山东省鲁 河南省豫 湖北省鄂 湖南省湘 广东省粤 广西壮族自治区桂 海南省琼 "
        + "重庆市渝 四川省川 贵州省黔 云南省滇 西藏自治区藏 陕西省陕 甘肃省甘 青海省青 宁夏回族自治区宁 新疆维吾尔自治区新 "
        + "香港特别行政区港 澳门特别行政区澳 台湾省台").Split(' ');
    public static readonly string[] LevelNames = { "幼儿园小班", "幼儿园大班", "小学一年级", "小学二年级", "小学三年级",
        "小学四年级", "小学五年级", "初中一年级", "初中二年级", "初中三年级", "高中一年级", "高中二年级", "高中三年级",
        "大学一年级", "大学二年级", "大学三年级", "大学四年级", "研究生", "博士", "副教授", "教授" };
    // Items: product id -> name, product_type (3 EXP card, 5 radar card, 0 stamina, 4 in-game card).
    public static readonly Dictionary<long, string> ItemNames = new Dictionary<long, string> {
        {13, "经验x1.2倍"}, {14, "经验x1.5倍"}, {15, "经验x2.0倍"}, {16, "雷达+20%"}, {17, "雷达+50%"}, {18, "雷达+100%"},
        {19, "体力+2"}, {20, "体力+5"}, {21, "体力+10"}, {22, "跳过卡"}, {23, "去错卡"}, {24, "直选卡"}, {25, "选题卡"} };

    public readonly Dictionary<long, Player> Players = new Dictionary<long, Player>();
    public readonly List<Question> Questions = new List<Question>();
    public readonly List<Contribution> Contributions = new List<Contribution>();
    public readonly Dictionary<long, TeamBattle> TeamBattles = new Dictionary<long, TeamBattle>();
    public readonly Dictionary<string, string> SmsCodes = new Dictionary<string, string>();
    public readonly List<JObject> Pushes = new List<JObject>(), Feedbacks = new List<JObject>(), Activities = new List<JObject>();
    public readonly Dictionary<long, int> PushesGiven = new Dictionary<long, int>();   // by receiver: how many it was given
    public readonly List<byte[]> Pictures = new List<byte[]>();
    public int ReviewStatus;
    public DateTime? SignDate;   // the sign-in calendar's today when a test sets it (a day of this month), else the date
    public DateTime SignToday { get { return SignDate ?? DateTime.Now; } }
    public readonly string ApiBase, BlankPicture;
    long nextUserId = 10001, nextId = 1;
    int week = Week();
    readonly Random random = new Random();

    public State(string apiBase)
    {
        ApiBase = apiBase;
        Pictures.Add(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII="));
        BlankPicture = PictureUrl(0);
        AddRobot(1001, "小明同学", 1, "北京市", 3, 820, 30, 25, 40, 20, 35, 30);
        AddRobot(1002, "答题小能手", 0, "上海市", 5, 1180, 50, 60, 45, 40, 55, 35);
        AddRobot(1003, "学霸老王", 1, "广东省", 8, 1650, 80, 70, 85, 75, 60, 65);
        AddRobot(1004, "糖糖", 0, "四川省", 2, 430, 20, 30, 15, 10, 25, 20);
        AddRobot(1005, "知识帝", 1, "浙江省", 10, 2100, 95, 90, 100, 90, 85, 95);
        AddRobot(1006, "小鱼儿", 0, "湖北省", 1, 260, 10, 15, 5, 10, 20, 5);
        Activities.Add(new JObject { { "id", 1 }, { "name", "新手答题周" }, { "img_url", BlankPicture }, { "forward_url", ApiBase + "activity/page?id=1" } });
        Activities.Add(new JObject { { "id", 2 }, { "name", "投稿有奖" }, { "img_url", BlankPicture }, { "forward_url", ApiBase + "activity/page?id=2" } });
        foreach (var line in QuestionBank)
        {
            var f = line.Split('|');
            int sub = int.Parse(f[0]);
            Questions.Add(new Question { Id = Questions.Count + 1, SubTopicId = sub, TopicId = sub / 100, Title = f[1],
                Options = new[] { f[2], f[3], f[4], f[5] }, Answer = int.Parse(f[6]) });
        }
    }

    void AddRobot(long id, string name, int gender, string region, int level, double rankScore, params int[] topics)
    {
        var r = new Player { Id = id, Name = name, Gender = gender, Region = region, RegionId = RegionId(region), Level = level,
            RankScore = rankScore, LastRankScore = rankScore, TopicScores = topics, HeadUrl = BlankPicture, ProfileDone = true };
        r.Total = new Record { Win = level * 3, Lose = level * 2, Draw = level, MaxScore = (int)rankScore / 10, TopicBest = topics };
        Players[id] = r;
    }

    public string PictureUrl(int n) { return ApiBase + "upload/" + n + ".png"; }

    public Player Find(long id)
    {
        Player p;
        return Players.TryGetValue(id, out p) ? p : null;
    }

    public Player NewUser(int userType)
    {
        var p = new Player { Id = nextUserId++, UserType = userType, HeadUrl = BlankPicture, SignMonth = Month() };
        p.Name = "玩家" + p.Id;
        Players[p.Id] = p;
        return p;
    }

    // Each login replaces the user's previous session.
    public void NewSession(Player p)
    {
        p.SessionId = Guid.NewGuid().ToString("N");
        p.PushToken = "tk" + p.Id + "_" + p.SessionId.Substring(0, 8);
    }

    public long NewId() { return nextId++; }

    public int RandomInt(int min, int max) { return random.Next(min, max); }

    public static long Now() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds; }

    public static int Week() { return (int)((DateTime.Now.Date - new DateTime(2001, 1, 1)).TotalDays / 7); }

    public static int Month() { return DateTime.Now.Year * 100 + DateTime.Now.Month; }

    public static int RegionId(string region)
    {
        int i = Array.FindIndex(Regions, r => r.Substring(0, r.Length - 1) == region);
        return i < 0 ? 63 : i + 1;
    }

    public static string RegionShort(string region)
    {
        int id = RegionId(region);
        return id == 63 ? "" : Regions[id - 1].Substring(Regions[id - 1].Length - 1);
    }

    public static string LevelName(int level) { return LevelNames[Math.Max(0, Math.Min(20, level))]; }
    public static long UpExp(int level) { return 20 * (level + 1); }
    public static int UpperScore(int level) { return 10 * level; }
    // Gold given on reaching a level (Methods.getAwardForUpgrade is expected to say the same), -1 for none.
    public static int Award(int level) { return level >= 1 && level <= 20 ? 100 * level : -1; }
    public static char Segment(double score) { return score >= 2000 ? 'S' : score >= 1500 ? 'A' : score >= 1000 ? 'B' : score >= 500 ? 'C' : 'D'; }
    public static int SegmentCode(double score) { return "SABCD".IndexOf(Segment(score)) + 1; }

    // Position (0-based) of the player in the country rank of its segment.
    public int RankIndex(Player p, bool lastWeek = false)
    {
        Func<Player, double> score = x => lastWeek ? x.LastRankScore : x.RankScore;
        return Players.Values.Count(x => x != p && Segment(score(x)) == Segment(score(p)) && score(x) > score(p));
    }

    public JArray TopicInfo(int[] scores)
    {
        var a = new JArray();
        for (int i = 0; i < 6; i++)
            a.Add(new JObject { { "topic_name", TopicNames[i] }, { "topic_id", i + 1 }, { "topic_grade", scores[i] } });
        return a;
    }

    public static string SubTopicName(int subTopicId) { return SubTopicNames[(subTopicId / 100 - 1) * 3 + subTopicId % 100 - 1]; }

    // A question with the field names its readers use (team rounds, the notebook; topicName for ladder rounds).
    public static JObject QuestionJson(Question q)
    {
        return new JObject { { "question_id", q.Id }, { "topic1", TopicNames[q.TopicId - 1] }, { "topic2", SubTopicName(q.SubTopicId) },
            { "topic_name", SubTopicName(q.SubTopicId) }, { "topicName", SubTopicName(q.SubTopicId) }, { "title", q.Title },
            { "options", new JArray(q.Options) }, { "answer", q.Answer }, { "contributerName", "么么答" }, { "optionType", 0 }, { "imageUrl", "" } };
    }

    // A player's public card for the long-connection side, with the field names ArenaRecord parses.
    public JObject PlayerCard(long id)
    {
        var p = Find(id);
        return new JObject { { "id", p.Id }, { "opponentName", p.Name }, { "url", p.HeadUrl }, { "sex", p.Gender },
            { "region", p.Region }, { "grade", p.RankScore }, { "rankNum", RankIndex(p) }, { "levelDescribe", p.Level },
            { "scores", string.Join(",", p.TopicScores) }, { "upperScores", UpperScore(p.Level) } };
    }

    // Called by the long-connection side when a team battle starts; robots answer at once.
    public TeamBattle CreateTeamBattle(long examId, int examType, IList<long> memberIds)
    {
        var b = new TeamBattle { ExamId = examId, ExamType = examType, CreateTime = Now() };
        b.Members.AddRange(memberIds);
        foreach (var id in memberIds.Where(id => id < 10000))
            b.Scores[id] = random.Next(100, 400);
        TeamBattles[examId] = b;
        return b;
    }

    // The reviewers' decision on a contribution (1 passed, 2 refused).
    public void Audit(long quesConId, int audit, string refuseContent)
    {
        var c = Contributions.First(x => x.Id == quesConId);
        c.Audit = audit;
        c.RefuseContent = refuseContent;
    }

    // Time passes: a new week moves this week's records to last week and gives the rank rewards;
    // a team battle ends when every member has a score, or 3 minutes after its 10 minutes (the time for a last
    // player's six rounds; meanwhile the game shows it as waiting for the others).
    public void Tick()
    {
        if (Week() != week)
        {
            week = Week();
            foreach (var p in Players.Values)
            {
                p.LastWeek = p.ThisWeek;
                p.ThisWeek = new Record();
                p.LastRankScore = p.RankScore;
            }
            foreach (var p in Players.Values.Where(x => !x.IsRobot && x.LastWeek.Win + x.LastWeek.Lose + x.LastWeek.Draw > 0))
            {
                int gold = new[] { 500, 300, 200, 100, 50 }[SegmentCode(p.LastRankScore) - 1];
                p.Money += gold;
                p.PendingReward = new JObject { { "cur_rank_id", SegmentCode(p.RankScore) }, { "last_rank", RankIndex(p, true) + 1 },
                    { "last_rank_id", SegmentCode(p.LastRankScore) }, { "gold", gold } };
            }
        }
        foreach (var b in TeamBattles.Values.Where(x => !x.Finished))
            if (b.Members.All(m => b.Scores.ContainsKey(m)) || Now() > b.CreateTime + 13 * 60 * 1000)
            {
                b.EndTime = Now();
                foreach (var m in b.Members.Where(m => !b.Scores.ContainsKey(m)).ToList())
                    b.Scores[m] = 0;
            }
    }

    // subtopic id (topic id * 100 + n) | question | four options | index of the right option
    static readonly string[] QuestionBank = {
        "101|人体最大的器官是？|皮肤|肝脏|心脏|肺|0",
        "101|蜜蜂有几对翅膀？|一对|两对|三对|四对|1",
        "101|彩虹一般有几种颜色？|五种|六种|七种|八种|2",
        "102|1+2+3+…+10等于多少？|45|50|55|60|2",
        "102|圆周率π约等于？|3.14|2.72|1.41|1.73|0",
        "102|三角形的内角和是多少度？|90度|180度|270度|360度|1",
        "103|水的化学式是？|CO2|H2O|O2|NaCl|1",
        "103|食盐的主要成分是？|氯化钠|碳酸钙|硫酸铜|氢氧化钠|0",
        "103|元素符号Fe代表哪种元素？|铜|铝|铁|锌|2",
        "201|DOTA中与天辉对立的阵营是？|夜魇|部落|联盟|暗影|0",
        "201|DOTA最初是哪款游戏的自定义地图？|星际争霸|魔兽争霸III|红色警戒|帝国时代|1",
        "201|DOTA中每支队伍有几名玩家？|三名|四名|五名|六名|2",
        "202|《火影忍者》的主角是？|鸣人|佐助|卡卡西|小樱|0",
        "202|鸣人所在的村子是？|砂隐村|木叶村|雾隐村|云隐村|1",
        "202|《火影忍者》的作者是？|尾田荣一郎|鸟山明|岸本齐史|富坚义博|2",
        "203|86版电视剧《西游记》中孙悟空的扮演者是？|唐国强|六小龄童|陈道明|张国立|1",
        "203|《还珠格格》中小燕子的扮演者是？|林心如|范冰冰|赵薇|苏有朋|2",
        "203|《红楼梦》中贾宝玉住在哪座园子？|大观园|颐和园|拙政园|圆明园|0",
        "301|秦朝的开国皇帝是？|汉武帝|秦始皇|唐太宗|宋太祖|1",
        "301|“贞观之治”出现在哪个朝代？|汉朝|唐朝|宋朝|明朝|1",
        "301|造纸术是谁改进的？|蔡伦|毕昇|张衡|祖冲之|0",
        "302|鸦片战争爆发于哪一年？|1840年|1860年|1894年|1911年|0",
        "302|辛亥革命发生在哪一年？|1840年|1898年|1911年|1919年|2",
        "302|五四运动发生在哪一年？|1911年|1919年|1921年|1937年|1",
        "303|第一次世界大战开始于哪一年？|1914年|1918年|1939年|1945年|0",
        "303|哥伦布到达美洲是在哪一年？|1588年|1492年|1776年|1848年|1",
        "303|美国第一任总统是？|林肯|华盛顿|杰斐逊|罗斯福|1",
        "401|世界上面积最大的大洋是？|大西洋|印度洋|太平洋|北冰洋|2",
        "401|世界上最长的河流是？|尼罗河|长江|亚马孙河|密西西比河|0",
        "401|世界上面积最大的国家是？|中国|美国|加拿大|俄罗斯|3",
        "402|中国最长的河流是？|黄河|长江|珠江|黑龙江|1",
        "402|中国的首都是？|上海|北京|南京|西安|1",
        "402|中国面积最大的省级行政区是？|西藏自治区|内蒙古自治区|新疆维吾尔自治区|青海省|2",
        "403|世界最高峰是？|珠穆朗玛峰|乔戈里峰|泰山|富士山|0",
        "403|地球自转一周大约需要？|一小时|一天|一个月|一年|1",
        "403|世界上最大的热沙漠是？|撒哈拉沙漠|戈壁沙漠|塔克拉玛干沙漠|阿塔卡马沙漠|0",
        "501|“床前明月光”的作者是？|杜甫|李白|白居易|王维|1",
        "501|“春眠不觉晓”的下一句是？|处处闻啼鸟|夜来风雨声|花落知多少|疑是地上霜|0",
        "501|“但愿人长久，千里共婵娟”是谁的词？|李清照|辛弃疾|苏轼|柳永|2",
        "502|《哈姆雷特》的作者是？|莎士比亚|雨果|托尔斯泰|狄更斯|0",
        "502|《悲惨世界》的作者是？|巴尔扎克|雨果|大仲马|司汤达|1",
        "502|《战争与和平》的作者是？|契诃夫|普希金|陀思妥耶夫斯基|托尔斯泰|3",
        "503|《命运交响曲》的作者是？|莫扎特|贝多芬|巴赫|肖邦|1",
        "503|《蒙娜丽莎》的作者是？|达·芬奇|梵高|毕加索|米开朗基罗|0",
        "503|标准钢琴有多少个琴键？|66个|76个|88个|96个|2",
        "601|一支足球队在场上有几名球员？|9名|10名|11名|12名|2",
        "601|一场足球比赛的常规时间是多少分钟？|90分钟|60分钟|80分钟|120分钟|0",
        "601|世界杯足球赛每几年举办一次？|两年|四年|三年|五年|1",
        "602|2008年夏季奥运会在哪座城市举办？|北京|伦敦|雅典|悉尼|0",
        "602|奥运五环有几种颜色？|三种|四种|五种|六种|2",
        "602|现代奥运会起源于哪个国家？|意大利|法国|希腊|英国|2",
        "603|篮球比赛每队上场几名球员？|四名|五名|六名|七名|1",
        "603|NBA是哪个国家的职业篮球联赛？|美国|英国|中国|西班牙|0",
        "603|姚明曾效力的NBA球队是？|湖人队|火箭队|公牛队|凯尔特人队|1",
    };
}
