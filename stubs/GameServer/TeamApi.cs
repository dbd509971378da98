// Server stand-in, team battles (created by the long-connection side with State.CreateTeamBattle):
// running and finished lists, records per exam, room status, questions per round, final scores,
// awards, marking reviewed and deleting.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    void AddTeamApi()
    {
        Route("team/getProcessedExamList", r => ExamList(r, false));
        Route("team/getFinishedExamList", r => ExamList(r, true));
        Route("team/getExamRecordList", ExamRecords);
        Route("team/roomStatus", r => Battle(r) == null ? Err(1, "没有这场考试") : Ok(new { status = Battle(r).Finished ? 1 : 0 }), true);
        Route("team/getExamQuestionList", ExamQuestions, true);
        Route("team/entryexam", r => { if (Battle(r) != null && !Battle(r).Members.Contains(r.Me.Id)) Battle(r).Members.Add(r.Me.Id); return Ok(); });
        Route("team/finalscore", FinalScore);
        Route("team/modifyreviewed", r => { if (Battle(r) != null && r.Int("reviewed") == 1) Battle(r).Reviewed.Add(r.Me.Id); return Ok(); });
        Route("team/receivebonus", ReceiveBonus);
        Route("team/delcompleted", r => {
            foreach (var id in r.Array("exam_id"))
                if (State.TeamBattles.ContainsKey((long)id)) State.TeamBattles[(long)id].Deleted.Add(r.Me.Id);
            return Ok();
        });
    }

    TeamBattle Battle(Req r)
    {
        TeamBattle b;
        return State.TeamBattles.TryGetValue(r.Long("exam_id"), out b) ? b : null;
    }

    List<long> Ranking(TeamBattle b)
    {
        return b.Members.OrderByDescending(m => b.Scores.ContainsKey(m) ? b.Scores[m] : 0).ToList();
    }

    int BonusGold(TeamBattle b, long userId)
    {
        int rank = Ranking(b).IndexOf(userId) + 1;
        return b.ExamType == 3 || !b.Finished || rank > 3 ? 0 : (4 - rank) * 50 * (b.ExamType + 1);
    }

    // An empty list is answered with errorCode -1, as the callers expect.
    JObject ExamList(Req r, bool finished)
    {
        var exams = new JArray();
        foreach (var b in State.TeamBattles.Values.Where(x => x.Finished == finished && x.Members.Contains(r.Me.Id) && !x.Deleted.Contains(r.Me.Id))
            .OrderByDescending(x => x.CreateTime))
        {
            var e = new JObject { { "create_time", b.CreateTime }, { "exam_id", b.ExamId }, { "exam_type", b.ExamType }, { "status", 1 } };
            if (finished)
            {
                int rank = Ranking(b).IndexOf(r.Me.Id) + 1;
                e["status"] = rank == 1 ? -1 : -3;
                e["reviewed"] = b.Reviewed.Contains(r.Me.Id) ? 1 : 0;
                e["user_rank"] = rank;
                e["user_count"] = b.Members.Count;
                e["end_time"] = b.EndTime;
            }
            exams.Add(e);
        }
        var reply = exams.Count == 0 ? Err(-1, "暂无考试") : Ok();
        reply["exam"] = exams;
        return reply;
    }

    JObject ExamRecords(Req r)
    {
        var b = Battle(r);
        if (b == null)
            return Err(1, "没有这场考试");
        var records = new JArray(Ranking(b).Select(State.Find).Where(p => p != null).Select(p => new JObject {
            { "user_id", p.Id }, { "head_url", p.HeadUrl }, { "user_name", p.Name }, { "level_name", State.LevelName(p.Level) },
            { "gender", p.Gender }, { "score", b.Scores.ContainsKey(p.Id) ? b.Scores[p.Id] : 0 } }));
        int gold = BonusGold(b, r.Me.Id);
        return Ok(new { create_time = b.CreateTime, totalNum = b.Members.Count, rank = Ranking(b).IndexOf(r.Me.Id) + 1,
            user_gold = gold, bonus_status = gold == 0 ? 0 : b.BonusTaken.Contains(r.Me.Id) ? 2 : 1, examRecords = records });
    }

    // The questions of round topic_id (1..6 = the topic ids), in an order fixed by the exam.
    JObject ExamQuestions(Req r)
    {
        var random = new Random((int)r.Long("exam_id"));
        var questions = State.Questions.Where(q => q.TopicId == r.Int("topic_id")).OrderBy(q => random.Next());
        return Ok(new { result = questions.Select(State.QuestionJson) });
    }

    JObject FinalScore(Req r)
    {
        var b = Battle(r);
        if (b == null || !b.Members.Contains(r.Me.Id))
            return Err(1, "没有这场考试");
        if (!b.Finished)
            b.Scores[r.Me.Id] = r.Int("score");
        State.Tick();
        return Ok();
    }

    JObject ReceiveBonus(Req r)
    {
        var b = Battle(r);
        int gold = b == null ? 0 : BonusGold(b, r.Me.Id);
        if (gold == 0 || b.BonusTaken.Contains(r.Me.Id))
            return Err(1, "没有可领取的奖励");
        b.BonusTaken.Add(r.Me.Id);
        r.Me.Money += gold;
        return Ok(new { money = r.Me.Money });
    }
}
