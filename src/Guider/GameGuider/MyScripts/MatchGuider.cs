/*
 * Shows the current user's profile on the matching screen, together with a radar chart of their
 * scores. Start fills in the name, level text, score, region and gender icon from
 * Variables.UserInfo and starts an asynchronous head-image download. It then draws two charts in
 * oRadarPanel: the user's rightCurrentScores, and a second series with every axis at 100 as the
 * full-scale outline. GotoSelectTopicGuider replaces this page with SelectGuide, while back and
 * cancel both finish the page and stop the game.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 进入匹配界面的自定义代码类
/// </summary>
public class MatchGuider : BaseLevelBehaviour
{

    /// <summary>
    /// 雷达图
    /// </summary>
    public GameObject oRadarPanel;
   
    public Text userName;
    public Image userSex;
    public RawImage userImage;
    public Text userRank;
    public Text userScroe;
    public Text userLocation;
    //两种性别的图片设置为公有变量可以更加简便直观地调整图片匹配到客户端
    public Sprite manSprite;
    public Sprite womanSprite;

    private RadarController radarController;
    public Image AnimationImage;

    void Awake()
    {
    }

    /// <summary>
    /// Draw the Radar and load all user data
    /// </summary>
    /// - Create the Radar 
    void Start()
    {
        base.Start();
        StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(Variables.UserInfo.headerURL, this.userImage));
        userName.text = Variables.UserInfo.name;
        
        userRank.text = Variables.UserInfo.levelDescription;
        // The rich-text color tag tints only the score value.
        userScroe.text = "综合分:<color='#FFEF01'>"+Variables.UserInfo.rankscore+"</color>";
        userLocation.text = Variables.UserInfo.region;
        
        if (Variables.UserInfo.gender == PublicDataType.Man) 
        {
            userSex.sprite = manSprite; 
        } 
        else 
        { 
            userSex.sprite = womanSprite;
        }
        
        // Six axes at 100 each form the outer reference drawn as the second chart.
        int[] fullIndex = new int[6] { 100, 100, 100, 100, 100, 100 };

        radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, null);
        radarController.drawRaderChart(Methods.ConvertArrayIntToFloat(Variables.UserInfo.rightCurrentScores));
        radarController.drawSecondRaderChart(Methods.ConvertArrayIntToFloat(fullIndex));

    }

    /// <summary>
    /// for 梯队匹配的修改
    /// </summary>
    public void GotoSelectTopicGuider()
    {
        LevelIntent nextPage = new LevelIntent();
        nextPage.NewPageName = "SelectGuide";
        StartPageAndFinishSelf(nextPage);
    }
    /// <summary>
    /// Finishes this page and then stops the game. onMatchCancelClicked plays its sounds and then
    /// reuses this path.
    /// </summary>
    public override void onBackKeyDown()
    {
        AudioPageChange();
        Finish();
        StopGame();
    }

    public void onMatchCancelClicked()
    {
        AudioClickSound();
        AudioPageChange();
        onBackKeyDown();
        Umeng.Analytics.Event("matchSceneCancel");
    }
}
