// The host's part of the start, what Unity and the start scene do around the scripts: the scene's root
// canvas with the components the scripts find in their parents, and the page prefabs, each a placeholder
// carrying the scripts its prefab carried, under the path AssetsManager.LoadPagePrefab loads.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    // builds the start scene; its MemedaContainerController opens the welcome page at the first frame
    public static MemedaContainerController Boot()
    {
        Page("WelcomeFlashPage", typeof(AccountWelcomeController));
        Page("AccountLoginPage", typeof(AccountLoginController));
        Page("AccountPhonePage", typeof(AccountPhonePageController));
        Page("AccountPhoneLoginPage", typeof(AccountPhoneLoginController));
        Page("AccountPhoneRegisterPage", typeof(AccountRegisterController));
        Page("PhoneRegisterConfirmPage", typeof(AccountRegisterConfirmController));
        Page("AccountInfoInitPage", typeof(AccountInfoInitController));
        Page("GameMainPage", p =>
        {
            StartSceneController home = p.GetComponent<StartSceneController>();
            home.mAdvertController = null;   // left empty in the prefab: Start finds it in the parents
            // the sign-in calendar's day and its gifts: SignPageController tells their parts by their tags
            SignPageController sign = home.spController;
            Transform day = sign.signPreb.transform;
            foreach (string tag in new[] { "SignBtn", "SignDay", "HavingCount", "GottonImage" }) day.Find(tag).gameObject.tag = tag;
            day.Find("SignBtn/Product");
            day.Find("ResignSymbol");
            foreach (GameObject gift in new[] { sign.threeDayGift, sign.sevenDayGift, sign.fifteenDayGift, sign.twentyEightDayGift })
            {
                gift.transform.Find("GetGiftBtn").gameObject.tag = "GetGiftBtn";
                gift.transform.Find("Gotton");
            }
        }, typeof(StartSceneController));
        Page("gameCampaionPage", typeof(GameCampaionController));
        Page("gameCampaionDeatailPage", typeof(GameCampaionDetailController));
        Page("ItemBagPage", typeof(ItemPageController));
        Page("ErrorNotePage", typeof(errorQuestionController));
        Page("RankMainPage", typeof(RankMainController));
        Page("RegionRankPage", typeof(AreaRankDetailController));
        Page("PersonalCenterPage", typeof(PlayerCenterController));
        Page("PersonalCenterEditPage", typeof(PlayerEditController));
        Page("HighLadderMatchPage", typeof(MatchSceneFromChallengeController));
        Page("HighLadderSelectTopicPage", p => p.GetComponent<SelectThemeBehaviourScript>().FacePanel.AddComponent<FacePannelController>(),
            typeof(SelectThemeBehaviourScript));
        Page("HighLadderAnswerPage", p =>
        {
            // the question area's script, the two heads with their scores and the ratio bar between them
            ArenaGameController game = p.GetComponent<ArenaGameController>();
            game.question.AddComponent<ArenaEventController>();
            game.headAreaObject.AddComponent<UserInfoManager>().scoreRatioObject.AddComponent<ScoreRatioBarChange>();
        }, typeof(ArenaGameController));
        Page("HighLadderResultPage", p =>
        {
            // each result panel's arrow, tagged; the animation's four score panels (its own and the opponent's
            // score, the round's topic) with two bars each, tagged as resultAnimation finds them
            ShowResult result = p.GetComponent<ShowResult>();
            foreach (GameObject panel in new[] { result.sciencePannel, result.entertainmentPannel, result.historyPannel,
                result.geographyPannel, result.artPannel, result.exercisePannel, result.rankPannel, result.gradePannel })
                panel.transform.Find("Arrow").gameObject.AddComponent<Image>().tag = "ArrowTag";
            resultAnimation animation = result.reAnimation;
            for (int i = 0; i < 4; i++)
            {
                Transform compare = animation.transform.Find("ScoreCompare" + i);
                compare.gameObject.AddComponent<Image>().tag = "scoreComparePanel";
                foreach (string side in new[] { "Left", "Right" })
                {
                    compare.Find(side + "Score").gameObject.AddComponent<Text>().tag = "scoreValue";
                    compare.Find(side + "Bar/Slider").gameObject.AddComponent<Slider>();
                }
                if (i < 3) compare.Find("Topic").gameObject.AddComponent<Text>().tag = "QuestionTypeTag";
            }
            animation.facePannel.AddComponent<FacePannelController>();
            animation.AnimationPannel.AddComponent<StateChangeAnimation>();
            animation.LoserPlanner.AddComponent<LoserResultAnimation>();
        }, typeof(ShowResult));
        Page("FriendMainPage", typeof(FriendController));
        Page("AddFriendPage", typeof(AddFriendController));
        Page("FriendsPlatformChoosePage", typeof(FriendPlatformChooseController));
        Page("GoldShopPage", typeof(ShopController));
        Page("PowerShopPage", typeof(ShopController));
        Page("ToolShopPage", typeof(ShopController));
        Page("TeamBattleExportChallengePage", typeof(ExpertChallengeController));
        Page("TeamBattleMatchPage", typeof(BattleMatchController));
        Page("TeamBattleAnswerPage", typeof(TeamBattleQuestionController));
        Page("TeamBattleResultPage", typeof(TeamBattleResultController));
        Page("TeamBattleInviteFriendsPage", typeof(InviteFriendsController));
        Page("TeamBattleRunningPage", typeof(BattleUnderwayController));
        Page("TeamBattleDetailPage", typeof(BattleDetailPageController));
        Page("TeamBattleFinishPage", typeof(TeamBattleFinishController));
        Page("ContributePagePrefab", typeof(ContributeStartPageController));
        Page("TopTopicPagePrefab", typeof(TopTopicController));
        Page("SecondTopicPagePrefab", typeof(SecondTopicController));
        Page("ContributeEditPage", typeof(ContributeEditController));
        Page("ContributeReviewPage", typeof(ContributeReviewPageController));
        Page("SettingMainPage");
        Page("SettingRulePage");
        Page("SettingAboutPage", typeof(SettingAboutController));
        Page("SettingFeedbackPage", typeof(SettingFeedBackController));
        Page("MatchGuider", typeof(MatchGuider));
        Page("SelectGuide", p => p.GetComponent<selectGuide>().FacePanel.AddComponent<FacePannelController>(), typeof(selectGuide));
        Page("GameGuide", p => p.GetComponent<gameGuider>().scoreRatioObject.AddComponent<ScoreRatioBarChange>(), typeof(gameGuider));
        Page("TeamBattleGuide", typeof(teamBattleGuider));
        Page("TeamBattleMatchGuide", typeof(teamMatchGuider));
        Page("TeamGameGuider", typeof(teamGameGuider));
        Page("TeamResultGuider", typeof(teamResultGuider));
        Page("TeamBattleDetailGuider", typeof(teamDetailGuider));

        new GameObject("Main Camera").AddComponent<Camera>();   // the scene's camera, which pages find by name
        GameObject canvas = (GameObject)UnityEngine.Object.Instantiate(Host.CreatePrefab("Canvas", typeof(Canvas),
            typeof(AudioController), typeof(PowerController), typeof(AdvertController), typeof(PushController),
            typeof(SsoController), typeof(MemedaContainerController)));
        canvas.name = "Canvas";
        return canvas.GetComponent<MemedaContainerController>();
    }

    // a page prefab carrying these scripts; setup makes what else the prefab held (children, sizes)
    static void Page(string name, params Type[] scripts) { Page(name, null, scripts); }

    static void Page(string name, Action<GameObject> setup, params Type[] scripts)
    {
        GameObject prefab = Host.CreatePrefab(name, scripts);
        if (setup != null) setup(prefab);
        Host.RegisterResource("Prefabs/Pages/" + name, prefab);
    }

    // the page on top (its NewPageName, its controller BaseBehaviour), null before the first frame
    public static LevelIntent Top() { return LevelManager.GetInstance().GetIntent(); }

    // the text of the Dialog control that is showing, else null
    public static string DialogText()
    {
        GameObject dialog = GameObject.Find("Dialog(Clone)");
        return dialog == null ? null : dialog.transform.Find("DialogShowArea/DialogContent").GetComponent<Text>().text;
    }

    // a line of the player's input: "back" (the back key, down during the next frame), "sure" or "cancel" (the
    // showing dialog's buttons), "<Handler> [argument]" (the top page's button or field wired to that handler)
    public static void Play(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        GameObject dialog = GameObject.Find("Dialog(Clone)");
        if (line == "back") Host.PressKey(KeyCode.Escape);
        else if (dialog != null && (line == "sure" || line == "cancel"))
        {
            Transform sure = dialog.transform.Find("DialogShowArea/SureSingleBtn");
            if (!sure.gameObject.activeSelf) sure = dialog.transform.Find("DialogShowArea/SureDoubleBtn");
            (line == "sure" ? sure : dialog.transform.Find("DialogShowArea/CancelDoubleBtn")).GetComponent<Button>().onClick.Invoke();
        }
        else if (Top() != null)
        {
            // the argument as the handler takes it (a toggle's bool, a field's text...)
            BaseLevelBehaviour page = Top().BaseBehaviour;
            MethodInfo handler = Array.Find(page.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                m => m.Name == words[0] && m.GetParameters().Length == 1);
            object argument = words.Length < 2 ? null : handler == null ? words[1] : Convert.ChangeType(words[1], handler.GetParameters()[0].ParameterType);
            page.SendMessage(words[0], argument);
        }
    }
}
