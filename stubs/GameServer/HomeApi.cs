// Server stand-in, home screen: the user/getuser profile, stamina and its reports, server time,
// the monthly sign-in calendar and its gifts, the weekly rank reward and the novice-guide flags.
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    // Day of the month -> gift (product id x count); the other days give 100 gold.
    static readonly string SignGifts = "2:19x3 3:13x2 4:25x5 5:16x1 6:22x5 8:20x1 9:14x1 10:25x5 11:16x1 12:23x2 14:19x3 15:13x2 16:25x5 "
        + "17:16x1 18:24x1 20:20x1 21:14x1 22:25x5 23:16x1 24:22x5 26:19x3 27:13x2 28:25x5 29:16x1 30:23x2 31:24x1";
    static readonly int[] TotalGiftDays = { 3, 7, 15, 28 }, TotalGiftGold = { 100, 200, 300, 500 };

    void AddHomeApi()
    {
        Route("user/getuser", GetUser);
        Route("user/ustrength", r => Ok(new { physical = r.Me.Physical }));
        Route("user/outgame", r => { r.Me.CountDown = r.Int("count_down"); r.Me.EndTime = State.Now(); return Ok(); });
        Route("product/addLiveBlood", r => { r.Me.Physical = r.Int("num"); return Ok(); });
        Route("team/reducestrength", ReduceStrength);
        Route("team/timeServer", r => Ok(new { timeServer = State.Now() }), true);
        Route("sign/user", SignUser);
        Route("sign/in", SignIn);
        Route("reward/rankReward", RankReward);
        Route("guide/novice", r => { bool done = !r.Me.GuidesDone.Add(r.Int("guideType")); return Ok(new { isNaviceGuide = done }); });
    }

    JObject GetUser(Req r)
    {
        var p = r.Me;
        RollSignMonth(p);
        var now = State.SignToday;
        int today = now.Year * 10000 + now.Month * 100 + now.Day;
        bool signShow = (p.SignDays >> (now.Day - 1) & 1) == 0 && p.SignShownDay != today;
        p.SignShownDay = today;
        int upper = State.UpperScore(p.Level);
        var user = JObject.FromObject(new {
            userId = p.Id, name = p.Name, gender = p.Gender, headerURL = p.HeadUrl, region = p.Region, user_type = p.UserType,
            level = p.Level, levelDescription = State.LevelName(p.Level), EXP = p.Exp, upEXP = State.UpExp(p.Level), upperEXP = State.UpExp(p.Level),
            money = p.Money, physical = p.Physical, countDownTime = p.CountDown, endTime = p.EndTime,
            rankscore = p.RankScore, rank = State.Segment(p.RankScore).ToString(), rankNum = State.RankIndex(p),
            rankDescription = State.Segment(p.RankScore) + "段", regionNum = RegionRank(p),
            curScores = p.TopicScores, upperScores = new[] { upper, upper, upper, upper, upper, upper }, rightCurrentScores = p.TopicScores,
            topicInfo = State.TopicInfo(p.TopicScores).ToString(Formatting.None),
            finished = State.TeamBattles.Values.Count(b => b.Finished && b.Members.Contains(p.Id) && !b.Reviewed.Contains(p.Id) && !b.Deleted.Contains(p.Id)) });
        if (p.UserType == 3)
        {
            user["password"] = p.Password;
            user["platform_id"] = p.Phone;
        }
        return Ok(new { signShow = signShow, result = State.Activities.Select(a => (int)a["id"]), user = user });
    }

    int RegionRank(Player p)
    {
        return State.Players.Values.Count(x => x.Region == p.Region && x.RankScore > p.RankScore) + 1;
    }

    JObject ReduceStrength(Req r)
    {
        int blood = r.Int("blood");
        if (r.Me.Physical < blood)
            return Err(1, "体力不足");
        r.Me.Physical -= blood;
        return Ok(new { physical = r.Me.Physical });
    }

    void RollSignMonth(Player p)
    {
        if (p.SignMonth == State.Month())
            return;
        p.SignMonth = State.Month();
        p.SignDays = 0;
        p.Retroactive = 3;
        p.SignGifts = "";
    }

    JObject SignUser(Req r)
    {
        RollSignMonth(r.Me);
        long now = (long)(State.SignToday.ToUniversalTime() - new DateTime(1970, 1, 1)).TotalMilliseconds;
        return Ok(new { now, usersignin = new { signin_date = r.Me.SignDays, retroactive = r.Me.Retroactive, total_type = r.Me.SignGifts } });
    }

    // stype 0: sign day sdid (a past day uses one of the month's re-signs); stype 2: take cumulative gift sipt (1..4).
    JObject SignIn(Req r)
    {
        var p = r.Me;
        RollSignMonth(p);
        int today = State.SignToday.Day;
        if (r.Int("stype") == 2)
        {
            int gift = r.Int("sipt");
            int signed = Enumerable.Range(0, 31).Count(i => (p.SignDays >> i & 1) == 1);
            if (gift < 1 || gift > 4 || p.SignGifts.Contains(gift.ToString()) || signed < TotalGiftDays[gift - 1])
                return Err(1, "不能领取");
            p.SignGifts += gift;
            p.Money += TotalGiftGold[gift - 1];
            return Ok();
        }
        int day = r.Int("sdid");
        if (day < 1 || day > today || (p.SignDays >> (day - 1) & 1) == 1 || (day < today && p.Retroactive <= 0))
            return Err(1, "不能签到");
        if (day < today)
            p.Retroactive--;
        p.SignDays |= 1 << (day - 1);
        var gifts = SignGifts.Split(' ').Select(g => g.Split(':', 'x')).FirstOrDefault(g => int.Parse(g[0]) == day);
        if (gifts == null)
            p.Money += 100;
        else
            AddItem(p, long.Parse(gifts[1]), int.Parse(gifts[2]));
        return Ok();
    }

    JObject RankReward(Req r)
    {
        if (r.Me.PendingReward == null)
            return Ok(new { NotTheFirst = 1 });
        var reply = Ok(new { theFirstOpen = r.Me.PendingReward });
        r.Me.PendingReward = null;
        return reply;
    }
}
