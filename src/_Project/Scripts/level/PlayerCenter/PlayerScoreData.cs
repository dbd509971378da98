using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// One score record (win/lose/draw, best score, topics), either parsed from the server or generated
/// randomly.
/// </summary>
public class PlayerScoreData
{
    public int WinCount;
    public int LoseCount;
    public int DrawCount;
    public int MaxScore;
    public List<PlayerTopicData> TopicList;
    public bool isRandom;
    /// <summary>
    /// Stays int.MaxValue when there are no topics.
    /// </summary>
    public int minTopic = int.MaxValue;

    /// <summary>
    /// 正常的构造函数
    /// </summary>
    public PlayerScoreData(JsonData data)
    {
        WinCount = int.Parse(data["win"].ToString());
        LoseCount = int.Parse(data["lose"].ToString());
        DrawCount = int.Parse(data["draw"].ToString());
        MaxScore = int.Parse(data["maxscore"].ToString());
        
        TopicList = ParseTopicList(data["topics"]);
        // isRandom is true whenever any count is positive, and it decides whether generated topics
        // get random content.
        if (WinCount <= 0 && LoseCount <= 0 && DrawCount <= 0)
        {
            isRandom = false;
        }
        else
        {
            isRandom = true;
        }

        if (TopicList != null && TopicList.Count > 0)
        {
            for (int i = 0; i < TopicList.Count; i++)
            {
                if (TopicList[i].Score < minTopic)
                {
                    minTopic = TopicList[i].Score;
                }
            }
        }
    }

    /// <summary>
    /// 当日没有数据，则随机生成数据
    /// 若是之前已经有的数据，则需要调用重载方法
    /// </summary>
    /// <param name="data"></param>
    public PlayerScoreData(PlayerScoreData data)
    {
        // Unity's int Random.Range excludes the upper bound, so Range(-n, 0) gives -n..-1 and the
        // result is 0..n-1. A count of 10 becomes 0..9; a count of 0 stays 0.
        WinCount = data.WinCount + UnityEngine.Random.Range(-data.WinCount, 0);
        LoseCount = data.LoseCount + UnityEngine.Random.Range(-data.LoseCount, 0);
        DrawCount = data.DrawCount + UnityEngine.Random.Range(-data.DrawCount, 0);
        MaxScore = data.MaxScore + UnityEngine.Random.Range(-data.MaxScore, 0);
        if (WinCount <= 0 && LoseCount <= 0 && DrawCount <= 0)
        {
            isRandom = false;
        }
        else
        {
            isRandom = true;
        }
        // The source's lowest topic score caps the generated scores. With no source topics the cap
        // is 0, so all scores are 0.
        TopicList = RandomTopicList(data.TopicList.Count > 0 ? data.minTopic : 0);
        if (TopicList != null && TopicList.Count > 0)
        {
            for (int i = 0; i < TopicList.Count; i++)
            {
                if (TopicList[i].Score < minTopic)
                {
                    minTopic = TopicList[i].Score;
                }
            }
        }
    }

    /// <summary>
    /// 针对记录数据缺失的情况，通过两周的天梯记录反推出来的记录，也是随机数据
    /// </summary>
    /// <param name="lastData"></param>
    /// <param name="totalData"></param>
    public PlayerScoreData(PlayerScoreData lastData, PlayerScoreData totalData)
    {
        // The difference between the two records is clamped at 0. For total 30 and last 12 the
        // base is 18, giving 0..17.
        int winbase = (totalData.WinCount - lastData.WinCount) > 0 ? (totalData.WinCount - lastData.WinCount) : 0;
        WinCount = winbase + UnityEngine.Random.Range(-winbase, 0);

        int losebase = (totalData.LoseCount - lastData.LoseCount) > 0 ? (totalData.LoseCount - lastData.LoseCount) : 0;
        LoseCount = losebase + UnityEngine.Random.Range(-losebase, 0);

        int drawbase = (totalData.DrawCount - lastData.DrawCount) > 0 ? (totalData.DrawCount - lastData.DrawCount) : 0;
        DrawCount = drawbase + UnityEngine.Random.Range(-drawbase, 0);

        int Maxbase = (totalData.MaxScore - lastData.MaxScore) > 0 ? (totalData.MaxScore - lastData.MaxScore) : 0;
        MaxScore = Maxbase + UnityEngine.Random.Range(-Maxbase, 0);
        if (WinCount <= 0 && LoseCount <= 0 && DrawCount <= 0)
        {
            isRandom = false;
        }
        else
        {
            isRandom = true;
        }
        TopicList = RandomTopicList(totalData.TopicList.Count > 0 ? totalData.minTopic : 0);
        if (TopicList != null && TopicList.Count > 0)
        {
            for (int i = 0; i < TopicList.Count; i++)
            {
                if (TopicList[i].Score < minTopic)
                {
                    minTopic = TopicList[i].Score;
                }
            }
        }
    }

    /// <summary>
    /// 机器人战绩构造函数
    /// </summary>
    /// <param name="data"></param>
    public PlayerScoreData(JsonData data, JsonData Win_Mod, JsonData rankGrade)
    {
        List<int> FightRecord = new List<int>();
        int length = Win_Mod.Count;
        if (length > 0)
        {
            for (int i = 0;i < length;i++)
            {
                FightRecord.Add(int.Parse(Win_Mod[i].ToString()));
            }
        }
        // Win_Mod must hold at least three entries, in the order win, lose, draw; fewer throws.
        WinCount = FightRecord[0];
        LoseCount = FightRecord[1];
        DrawCount = FightRecord[2];
        MaxScore = int.Parse(rankGrade.ToString());
        TopicList = ParseTopicList(data);
        if (WinCount <= 0 && LoseCount <= 0 && DrawCount <= 0)
        {
            isRandom = false;
        }
        else
        {
            isRandom = true;
        }
        if (TopicList != null && TopicList.Count > 0)
        {
            for (int i = 0; i < TopicList.Count; i++)
            {
                if (TopicList[i].Score < minTopic)
                {
                    minTopic = TopicList[i].Score;
                }
            }
        }
    }

    private List<PlayerTopicData> ParseTopicList(JsonData topicListData)
    {
        List<PlayerTopicData> dataList = new List<PlayerTopicData>();
        int length = topicListData.Count;
        if (length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                PlayerTopicData data = new PlayerTopicData(topicListData[i]);
                dataList.Add(data);
            }
        }
        return dataList;
    }

    /// <summary>
    /// Always three topics. isRandom must be set before the call, which every constructor does.
    /// </summary>
    private  List<PlayerTopicData> RandomTopicList(int MaxTopic)
    {
        List<PlayerTopicData> dataList = new List<PlayerTopicData>();
        for (int i = 0; i < 3;i++)
        {
            PlayerTopicData data = new PlayerTopicData(MaxTopic,isRandom);
            dataList.Add(data);
        }
        return dataList;
    }
}

public class PlayerTopicData
{
    public long TopicId;
    public int Score;
    public string TopicName;

    public PlayerTopicData(JsonData data)
    {
        TopicId = long.Parse(data["topicId"].ToString());
        Score = int.Parse(data["score"].ToString());
        // A null topicName becomes "haha".
        TopicName = data["topicName"] == null ? "haha" : data["topicName"].ToString();
    }

    public PlayerTopicData(int MaxScore,bool isRandom)
    {
        if (isRandom)
        {
            // 1..6, matching the six rows of TopicNamesByTheme; row TopicId - 1 and a random
            // column 0..2 pick the name.
            TopicId = UnityEngine.Random.Range(1, 7);
            // Upper bound excluded, so scores stay below MaxScore. A MaxScore of 0 gives 0.
            Score = UnityEngine.Random.Range(0, MaxScore);
            TopicName = PublicDataType.getThemeById.ContainsKey((int) TopicId) ? TopicNamesByTheme[TopicId - 1, UnityEngine.Random.Range(0, 3)] : "???";
            
        }
        else
        {
            TopicId = 0;
            Score = 0;
            TopicName = "???";
        }
    }

    /// <summary>
    /// Six themes of three names each; the row index is the theme id minus one.
    /// </summary>
    public static string[,] TopicNamesByTheme = new string[,]
    {
        {
            "冷知识", "数学", "化学"
        },
        {
            "DOTA", "火影忍者", "电视剧"
        },
        {
            "中国古代史", "中国近代史", "世界历史"
        },
        {
            "世界地理", "中国地理", "自然地理"
        },
        {
            "诗词", "外国名著", "音乐艺术"
        },
        {
            "足球", "国际赛事", "篮球"
        },
    };
   
}
