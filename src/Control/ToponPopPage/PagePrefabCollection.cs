using UnityEngine;

/// <summary>
/// Page names passed as LevelIntent.NewPageName. Only the string values decide which page loads,
/// and several differ from their constant names: AccountInitPage is "AccountInfoInitPage" and
/// WelcomePage is "WelcomeFlashPage". Values must keep their exact spelling and case.
/// </summary>
public class PagePrefabCollection {
    //主页
    public const string GameMainPage = "GameMainPage";

    //闯关模式
    public const string GameCampaion = "gameCampaionPage";
    /// <summary>
    /// This value starts in lower case, unlike most others.
    /// </summary>
    public const string GameCampaionDetail = "gameCampaionDeatailPage";

//道具
    public const string ItemBagPage = "ItemBagPage";

    //错题本
    public const string ErrorQuestionPage = "ErrorNotePage";

    //排行榜
    public const string RankMainPage = "RankMainPage";
    public const string RegionRankPage = "RegionRankPage";

    //个人信息
    public const string PersonalCenterPage = "PersonalCenterPage";
    public const string PersonalCenterEditPage = "PersonalCenterEditPage";

    //天梯赛匹配
    public const string HighLadderMatchPage = "HighLadderMatchPage";

    //天梯赛选择题目
    public const string HighLadderSelectTopic = "HighLadderSelectTopicPage";

    //天梯赛答题页面
    public const string HighLadderAnswerPage = "HighLadderAnswerPage";

    //天梯赛结果页面
    public const string HighLadderResultPage = "HighLadderResultPage";

    //好友页面
    public const string FriendMainPage = "FriendMainPage";

    //添加好友
    public const string AddFriendPage = "AddFriendPage";

    //添加好友推荐平台页面
    public const string FriendsPlatformChoosePage = "FriendsPlatformChoosePage";

    //金币商店
    public const string GoldShopPage = "GoldShopPage";

    //体力商店
    public const string PowerShopPage = "PowerShopPage";

    //道具商店
    public const string ToolShopPage = "ToolShopPage";

    //多人对战挑战战书页面
    public const string TeamBattleExportChallengePage = "TeamBattleExportChallengePage";
    //多人对战匹配
    public const string TeamBattleMatchPage = "TeamBattleMatchPage";
    //多人对战问题页面
    public const string TeamBattleAnswerPage = "TeamBattleAnswerPage";
    //多人对战结果页面
    public const string TeamBattleResultPage = "TeamBattleResultPage";
    //多人对战邀请页面
    public const string TeamBattleInviteFriendsPage = "TeamBattleInviteFriendsPage";
//多人对战等待页面
    public const string TeamBattleRunningPage = "TeamBattleRunningPage";
    //多人对战详情页面
    public const string TeamBattleDetailPage = "TeamBattleDetailPage";
    //多人对战全部比赛完成页面
    public const string TeamBattleFinishPage = "TeamBattleFinishPage";

    //投稿页面
    public const string ContributePagePrefab = "ContributePagePrefab";
    //投票页面
    public const string TopTopicPagePrefab = "TopTopicPagePrefab";
    public const string SecondTopicPagePrefab = "SecondTopicPagePrefab";
    public const string ContributeEditPage = "ContributeEditPage";
    /// <summary>
    /// The constant name ends in lower-case "page", but the value is "ContributeReviewPage".
    /// </summary>
    public const string ContributeReviewpage = "ContributeReviewPage";

//手机账号选择界面
    public const string AccountPhonePage = "AccountPhonePage";
//账号完善页面
    public const string AccountInitPage = "AccountInfoInitPage";
//手机号登录页面
    public const string AccountPhoneLogin = "AccountPhoneLoginPage";
//手机号注册页面
    public const string AccountPhoneRegister = "AccountPhoneRegisterPage";
//注册确认
    public const string AccountRegisterConfirm = "PhoneRegisterConfirmPage";
//账号登录界面
    public const string AccountLogin = "AccountLoginPage";
//欢迎界面
    public const string WelcomePage = "WelcomeFlashPage";
//规则页面
    public const string SettingRulePage = "SettingRulePage";
//关于页面
    public const string SettingAboutPage = "SettingAboutPage";
//反馈页面
    public const string SettingFeedbackPage = "SettingFeedbackPage";
//设置页面
    public const string SettingMainPage = "SettingMainPage";


    //首次进入，主页遮罩
    public const string MatchGuidePage = "MatchGuider";

    //首次进入 选择题目遮罩页面
    public const string SelectGuidePage = "SelectGuide";

    //首次进入 游戏中遮罩界面
    public const string GameGuidePage = "GameGuide";

    //首次进入多人挑战，
    public const string TeamBattleGuidePage = "TeamBattleGuide";

    //首次进入，多人挑战匹配页面
    public const string TeamBattleMatchGuidePage = "TeamBattleMatchGuide";

    //首次进入多人挑战游戏中页面
    public const string TeamBattleGameGuidePage = "TeamGameGuider";

    //首次进入，多人对战结算页面
    //首次进入 结果页面遮罩界面
    public const string TeamBattleResultGuidePage = "TeamResultGuider";

    /// <summary>
    /// The value drops the "Page" suffix of the constant name.
    /// </summary>
    public const string TeamBattleDetailGuiderPage = "TeamBattleDetailGuider";

}//end public class
