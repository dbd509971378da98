// Server stand-in, questions and the rest: topics, contributed questions (audited by State.Audit),
// the wrong-answer notebook, activities, feedback and the review switch (State.ReviewStatus).
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    void AddContributeApi()
    {
        Route("ques/get1Topic", r => Ok(new { topics = Enumerable.Range(1, 6).Select(t => TopicJson(t, State.TopicNames[t - 1])) }));
        Route("ques/get2Topic", r => Ok(new { topics = Enumerable.Range(1, 3).Select(n => r.Int("parent_id") * 100 + n)
            .Where(t => t > 100 && t < 700).Select(t => TopicJson(t, State.SubTopicName(t))) }));
        Route("ques/addQuesContribute", AddContribution);
        Route("ques/listQuesCon", r => Ok(new { question_details = State.Contributions.Where(c => c.UserId == r.Me.Id)
            .OrderByDescending(c => c.Id).Select(ContributionJson) }));
        Route("ques/modifyqcreviewed", r => {
            var c = State.Contributions.FirstOrDefault(x => x.Id == r.Long("ques_con_id") && x.UserId == r.Me.Id);
            if (c == null)
                return Err(1, "没有这道题");
            c.Reviewed = 1;
            return Ok();
        });
        Route("ques/quesByUserId", r => Ok(new { res = State.Contributions.Any(c => c.UserId == r.Me.Id && c.Audit != 0 && c.Reviewed == 0) ? 1 : 0 }));
        Route("ques/getNoteBook", r => Ok(new { list = r.Me.NoteBook.Select(id => State.QuestionJson(State.Questions.First(q => q.Id == id))) }));
        Route("ques/updateNoteBook", r => {
            foreach (var id in r.Array("wrongList").Select(t => (long)t).Where(id => State.Questions.Any(q => q.Id == id) && !r.Me.NoteBook.Contains(id)))
                r.Me.NoteBook.Add(id);
            foreach (var id in r.Array("rightList").Select(t => (long)t))
                r.Me.NoteBook.Remove(id);
            return Ok();
        });
        Route("ques/removeNoteBook", r => r.Me.NoteBook.Remove(r.Long("question_id")) ? Ok() : Err(1, "没有这道题"));
        Route("activity/activities", r => Ok(new { result = State.Activities }));
        Route("feedback/addFeedBack", r => { State.Feedbacks.Add(r.P); return Ok(); }, true);
        Route("config/getAdvertRate", r => Ok(new { result = State.ReviewStatus }), true);
    }

    JObject TopicJson(int id, string name)
    {
        return new JObject { { "topic_id", id }, { "topic_name", name }, { "topic_photo", State.BlankPicture } };
    }

    // details: the question as the client wrote it (a JSON string), kept as an object.
    JObject AddContribution(Req r)
    {
        State.Contributions.Add(new Contribution {
            Id = State.NewId(), UserId = r.Me.Id, CreateTime = State.Now(), Details = JObject.Parse(r.Str("details")),
            ParentId1 = r.Long("parent_id1"), ParentName1 = r.Str("parent_name1"), ParentId2 = r.Long("parent_id2"), ParentName2 = r.Str("parent_name2") });
        return Ok();
    }

    static JObject ContributionJson(Contribution c)
    {
        var j = new JObject { { "ques_con_id", c.Id }, { "parent_name1", c.ParentName1 }, { "parent_name2", c.ParentName2 },
            { "audit", c.Audit }, { "reviewed", c.Reviewed }, { "create_time", c.CreateTime }, { "details", c.Details } };
        if (c.RefuseContent != null)
            j["refuseContent"] = c.RefuseContent;
        return j;
    }
}
