// Server stand-in, ladder (1v1): gold spent in a match, the result of a match for the player and for
// a robot opponent, the robot's profile, and the rank score with the bag before the result.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    static readonly double[] ExpCardRate = { 1.2, 1.5, 2.0 };

    void AddLadderApi()
    {
        Route("ladder/reduceGold", ReduceGold);
        Route("ladder/updateData", r => { ApplyResult(r.Me, r); return Ok(); });
        Route("ladder/updateRobot", r => { ApplyResult(r.Me, r); return Ok(); });
        Route("ladder/getRobot", GetRobot, true);
        Route("user/package/game/user", r => Ok(new { rankgrade = (long)r.Me.RankScore, packageList = PackageList(r.Me) }));
    }

    JObject ReduceGold(Req r)
    {
        long money = r.Long("money");
        if (r.Me.Money < money)
            return Err(1, "金币不足");
        r.Me.Money -= money;
        return Ok(new { money = r.Me.Money });
    }

    // rankgrade: the new rank score; topic_info: the round scores by topic; isWinStatus 1/0/-1; EXP gained.
    void ApplyResult(Player p, Req r)
    {
        p.RankScore = r.Long("rankgrade");
        int sum = 0;
        foreach (var t in r.Array("topic_info"))
        {
            int i = (int)t["topic_id"] - 1, grade = (int)t["topic_grade"];
            if (i < 0 || i > 5)
                continue;
            p.TopicScores[i] = (int)(p.TopicScores[i] * 0.7 + grade * 0.3);
            p.ThisWeek.TopicBest[i] = Math.Max(p.ThisWeek.TopicBest[i], grade);
            p.Total.TopicBest[i] = Math.Max(p.Total.TopicBest[i], grade);
            sum += grade;
        }
        foreach (var rec in new[] { p.ThisWeek, p.Total })
        {
            int win = r.Int("isWinStatus");
            if (win > 0) rec.Win++; else if (win < 0) rec.Lose++; else rec.Draw++;
            rec.MaxScore = Math.Max(rec.MaxScore, sum);
        }
        long exp = r.Long("EXP");
        if (p.ActiveExpCard != 0)
        {
            exp = (long)(exp * ExpCardRate[p.ActiveExpCard - 13]);
            if (--p.ExpCardTimes <= 0) p.ActiveExpCard = 0;
        }
        if (p.ActiveRadarCard != 0 && --p.RadarCardTimes <= 0)
            p.ActiveRadarCard = 0;
        p.Exp += exp;
        if (r.Bool("isUpLevel") && p.Level < 20)
        {
            // as ShowResult.UpperNewRank: the level's EXP and topic scores are used up
            p.Exp -= State.UpExp(p.Level);
            for (int i = 0; i < 6; i++)
                p.TopicScores[i] -= State.UpperScore(p.Level);
            p.Level++;
            p.Money += State.Award(p.Level);
        }
    }

    JObject GetRobot(Req r)
    {
        var robot = State.Find(r.Long("id"));
        if (robot == null)
            return Err(1, "没有这个机器人");
        return Ok(new { result = new {
            aiuser_id = robot.Id, url = robot.HeadUrl, name = robot.Name, level = robot.Level, region = robot.Region, sex = robot.Gender,
            scores = TopTopics(robot.TopicScores), win_mod_lose = new[] { robot.Total.Win, robot.Total.Lose, robot.Total.Draw },
            rank_grade = (int)robot.RankScore, isFriend_flag = r.Me != null && r.Me.Friends.Contains(robot.Id) ? 1 : 0 } });
    }

    // The (at most) three best topics, as the player centre shows them.
    static JArray TopTopics(int[] scores)
    {
        return new JArray(Enumerable.Range(0, 6).Where(i => scores[i] > 0).OrderByDescending(i => scores[i]).Take(3)
            .Select(i => new JObject { { "topicId", i + 1 }, { "score", scores[i] }, { "topicName", State.TopicNames[i] } }));
    }
}
