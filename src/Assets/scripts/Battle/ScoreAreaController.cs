/*
 * Shows one of three sets of win/draw/loss statistics, plus up to three topic entries, from a
 * PlayerCenterInfo. setScoreList stores the info and shows set 0. ShowScoreContent can then be
 * called again with 1 or 2 to switch sets, and it reads the stored PlayerInfo each time.
 * SetSubjectIcon chooses each topic icon by mapping a topic id to one of the assigned sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreAreaController : MonoBehaviour {

    private const int RATIO_CHANGE_TIME = 500;

    //刷新次数
    private const int UPDATE_TIMES = 10;

    public Image FailBar;

    public Text WinRatio;

    public Text WinTimes;
    public Text DrawTimes;
    public Text FailTimes;
    public Text HighestScore;

    public Image SubjectOneIcon;
    public Text SubjectOneDesc;
    public Text SubjectOneScore;

    public Image SubjectTwoIcon;
    public Text SubjectTwoDesc;
    public Text SubjectTwoScore;

    public Image SubjectThreeIcon;
    public Text SubjectThreeDesc;
    public Text SubejctThreeScore;

    /// <summary>
    /// These arrays drive the topic rows. ShowScoreContent fills slots 0 to 2, so each array needs
    /// at least three elements.
    /// </summary>
    public Image[] SubjectIcon;
    public Text[] SubjectDesc;
    public Text[] SubejctScore;

    public Sprite SubjectScienceSprite;
    public Sprite SubjectArtSprite;
    public Sprite SubjectHistorySprite;
    public Sprite SubjectEntertainmentSprite;
    public Sprite SubjectGeographySprite;
    public Sprite SubjectSportSprite;
    public Sprite SubjectNogameSprite;

    private PlayerCenterInfo PlayerInfo;
    private int mCurrentIndex;

    public void setScoreList(PlayerCenterInfo info)
    {
        // A null info is ignored, so any earlier PlayerInfo and its display stay as they were.
        if (info == null)
        {
            return;
        }

        PlayerInfo = info;

        ShowScoreContent(0);
    }

    //显示本周战绩详情
    public void ShowScoreContent(int index)
    {
        if (PlayerInfo == null)
        {
            Debug.Log("player score list is null");
            return;
        }

        PlayerScoreData data;
        // Any index other than 0, 1 or 2 returns without touching the UI.
        switch (index)
        {

            case 0:
               
                data = PlayerInfo.ThisWeekScoreData;
                break;
            case 1:
              
                data = PlayerInfo.LastWeekScoreData;
                break;
            case 2:
               
                data = PlayerInfo.TotalScoreData;
                break;
            default:
                return;
        }

        // The zero-win check also covers zero games and avoids a 0/0 division. For example, 3
        // wins, 1 draw and 1 loss give 3/5 = 0.6, so FailBar fills 0.4 and the label reads 60.
        float winRatio = data.WinCount == 0 ? 0 : (float)data.WinCount / (data.WinCount + data.DrawCount + data.LoseCount);
        FailBar.fillAmount = 1 - winRatio;
        // The int cast truncates, so 2 wins in 3 games shows 66, not 67. The size tag uses Unity
        // rich text to shrink the percent sign.
        WinRatio.text = ((int)(winRatio * 100)).ToString() + "<size=14>%</size> ";

        WinTimes.text = data.WinCount.ToString();
        DrawTimes.text = data.DrawCount.ToString();
        FailTimes.text = data.LoseCount.ToString();
        HighestScore.text = data.MaxScore.ToString();

        int topCount = data.TopicList.Count;
        // Precondition: at most three topics, because each index i addresses the UI arrays
        // directly.
        for (int i = 0; i < topCount; i++)
        {
            SetSubjectIcon(SubjectIcon[i], data.TopicList[i].TopicId);
            // An empty topic name shows "???" instead of blank text. A null name would throw here,
            // since Equals is called on it.
            SubjectDesc[i].text = data.TopicList[i].TopicName.Equals(string.Empty) ? "???" : data.TopicList[i].TopicName;
            SubejctScore[i].text = data.TopicList[i].Score.ToString();
        }

        // Fills the slots left over after the topics. For example, with 1 topic, slot 0 is filled
        // and slots 1 and 2 get the no-game icon, "???" and 0.
        for (int i = topCount; i < 3; i++)
        {
            SetSubjectIcon(SubjectIcon[i], PublicDataType.TopicNogame);
            SubjectDesc[i].text = "???";
            SubejctScore[i].text = 0.ToString();
        }
    }

    private void SetSubjectIcon(Image icon, long type)
    {
        Sprite topicSprite = null;
        Debug.Log("type :" + type);
        // Each case label is a compile-time constant from PublicDataType. An id matching none of
        // them leaves topicSprite null.
        switch (type)
        {
            case PublicDataType.TopicArt:
                topicSprite = SubjectArtSprite;
                break;
            case PublicDataType.TopicEntertainment:
                topicSprite = SubjectEntertainmentSprite;
                break;
            case PublicDataType.TopicGeography:
                topicSprite = SubjectGeographySprite;
                break;
            case PublicDataType.TopicHistory:
                topicSprite = SubjectHistorySprite;
                break;
            case PublicDataType.TopicScience:
                topicSprite = SubjectScienceSprite;
                break;
            case PublicDataType.TopicSport:
                topicSprite = SubjectSportSprite;
               
                break;
            case PublicDataType.TopicNogame:
                topicSprite = SubjectNogameSprite;
                break;
        }

        // Unknown ids and unassigned sprite fields leave the icon's current sprite in place
        // instead of clearing it.
        if (topicSprite != null)
        {
            icon.sprite = topicSprite;
        }
    }
}
