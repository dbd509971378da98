// Server stand-in, ranks (region/getrank), computed from the users and robots of the State:
// rank_type 0 friends and the player (best match score of the week), 1 country by segment (rank_id 1..5 = S..D),
// 2 the 34 regions (their players' rank scores added), 3 one region (region_id); time_type 0 this week, -1 last week.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    void AddRankApi()
    {
        Route("region/getrank", GetRank);
    }

    JObject GetRank(Req r)
    {
        int time = r.Int("time_type"), type = r.Int("rank_type");
        bool last = time == -1;
        Func<Player, double> score = p => last ? p.LastRankScore : p.RankScore;
        switch (type)
        {
            case 0:
                // with no friends nobody is ranked (the game then shows the player's own row)
                var friends = r.Me.Friends.Select(State.Find).Where(p => p != null).ToList();
                if (friends.Count > 0) friends.Add(r.Me);
                Func<Player, double> best = p => (last ? p.LastWeek : p.ThisWeek).MaxScore;
                int dow = (int)DateTime.Now.DayOfWeek;
                return Ok(new { timeType = time, weekDay = dow == 0 ? 1 : 8 - dow, result = RankRows(friends, best) });
            case 1:
                int segment = r.Int("rank_id");
                return Ok(new { timeType = time, rankid = segment,
                    result = RankRows(State.Players.Values.Where(p => State.SegmentCode(score(p)) == segment), score).Take(50) });
            case 2:
                var regions = State.Regions.Select((name, i) => new {
                    region_id = (i + 1).ToString(), region_name = name.Substring(0, name.Length - 1), nick_name = name.Substring(name.Length - 1),
                    score = State.Players.Values.Where(p => p.RegionId == i + 1).Sum(score) });
                return Ok(new { timeType = time, result = regions.OrderByDescending(x => x.score) });
            default:
                return Ok(new { timeType = time, result = RankRows(State.Players.Values.Where(p => p.RegionId == r.Int("region_id")), score).Take(50) });
        }
    }

    static IEnumerable<JObject> RankRows(IEnumerable<Player> players, Func<Player, double> score)
    {
        return players.OrderByDescending(score).Select((p, i) => new JObject {
            { "rank", i + 1 }, { "userid", p.Id }, { "gender", p.Gender }, { "headurl", p.HeadUrl }, { "name", p.Name },
            { "score", (int)score(p) }, { "levelname", State.LevelName(p.Level) }, { "regionname", State.RegionShort(p.Region) } });
    }
}
