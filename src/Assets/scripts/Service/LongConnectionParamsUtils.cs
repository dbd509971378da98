using LitJson;

// The requests sent on the long connection (see LongConnectionManager), each with its own code in "type".
// The server answers each with the same code, except the friend challenge start (206), answered with 205.
public class LongConnectionParamsUtils
{
    // 连接: answered with the connection's cid (201)
    public static string BuildConnectionParams()
    {
        return JsonMapper.ToJson(new { type = 201 });
    }

    // 注册 (天梯, 好友挑战)
    public static string BuildRegisterPramas(long userId, string cid, string name, string headUrl, int gender, string region, float rankscore, int rankNum, int level, int[] curScores)
    {
        return JsonMapper.ToJson(new { type = 207, userId, cid, name, headUrl, gender, region, rankscore, rankNum, level, curScores });
    }

    // 注册 (团战)
    public static string BuildRegisterPramas(string cid, long userId, string name)
    {
        return JsonMapper.ToJson(new { type = 207, cid, userId, name });
    }

    // 好友团战的房间号
    public static string BuildRequestRoomIdPramas(string cid, long userId, string name)
    {
        return JsonMapper.ToJson(new { type = 433, cid, userId, name });
    }

    // 天梯匹配 (opponentId -1)
    public static string BuildBattleStartParam(long userId, long opponentId)
    {
        return JsonMapper.ToJson(new { type = 205, userId, opponentId });
    }

    // 团战匹配, examType: the room (0, 1, 2)
    public static string BuildBattleStartParam(string name, long userId, int examType)
    {
        return JsonMapper.ToJson(new { type = 205, name, userId, examType });
    }

    // 好友挑战: the challenger and the challenged each name the other
    public static string BuildLadderChallengeStartParam(long userId, long opponentId)
    {
        return JsonMapper.ToJson(new { type = 206, userId, opponentId });
    }

    // 机器人模式
    public static string BuildRobotModeParam(long userId)
    {
        return JsonMapper.ToJson(new { type = 213, userId });
    }

    // 本轮主题: answered to both players with the round's questions
    public static string BuildTopicSelectParam(int parentTopicId, int topicId, string opponentCid)
    {
        return JsonMapper.ToJson(new { type = 210, parentTopicId, topicId, opponentCid });
    }

    // 金币/选题卡选主题, count: the picks already bought in this round
    public static string BuildTopicSelectGoldParam(int topicId, int parentTopicId, string opponentCid, int goldSelectCount)
    {
        return JsonMapper.ToJson(new { type = 214, topicId, parentTopicId, opponentCid, count = goldSelectCount });
    }

    // 答题得分
    public static string BuildAnswerScoreParam(string cid, int choice, int index, int score, string opponentCid)
    {
        return JsonMapper.ToJson(new { type = 204, cid, choice, index, score, opponentCid });
    }

    // 表情
    public static string BuildEmojiParam(int index, string opponentCid)
    {
        return JsonMapper.ToJson(new { type = 212, index, opponentCid });
    }

    // 拒绝挑战
    public static string BuildRefuseChallengeParam(string cid, long challengerId)
    {
        return JsonMapper.ToJson(new { type = 219, cid, challengerId });
    }

    // 结束对战 / 退出匹配
    public static string BuildBattleFinishParam(string cid, long userId, string name)
    {
        return JsonMapper.ToJson(new { type = 211, cid, userId, name });
    }
}
