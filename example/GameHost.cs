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
        Page("gameCampaionPage", p =>
        {
            // the list; a row: the banner (its picture and button), then the red dot
            GameCampaionController page = p.GetComponent<GameCampaionController>();
            ListRows(p.transform.Find("CampaionListView").gameObject.AddComponent<ListView>(), page.ItemPrefab, 300);
            page.ItemPrefab.transform.Find("Banner").gameObject.AddComponent<RawImage>();
            page.ItemPrefab.transform.Find("Banner").gameObject.AddComponent<Button>();
            page.ItemPrefab.transform.Find("RedSpot").gameObject.AddComponent<Image>();
        }, typeof(GameCampaionController));
        Page("gameCampaionDeatailPage", typeof(GameCampaionDetailController));
        Page("ItemBagPage", typeof(ItemPageController));
        Page("ErrorNotePage", p =>
        {
            // a card's parts, told by their tags; the cards' scroll view tells the page where it is
            errorQuestionController page = p.GetComponent<errorQuestionController>();
            page.ScreenRect.GetComponent<ScrollRect>().onValueChanged.AddListener(page.onScroll);
            Transform card = page.ItemPrefab.transform;
            foreach (string tag in new[] { "QuestionBackground", "QuestionTextAnswers", "QuestionImageAnswers" }) card.Find(tag).gameObject.tag = tag;
            page.noQuestionAttion.SetActive(false);
        }, typeof(errorQuestionController));
        Page("RankMainPage", typeof(RankMainController));
        Page("RegionRankPage", typeof(AreaRankDetailController));
        Page("PersonalCenterPage", typeof(PlayerCenterController));
        Page("PersonalCenterEditPage", typeof(PlayerEditController));
        Page("HighLadderMatchPage", typeof(MatchSceneFromChallengeController));
        Page("HighLadderSelectTopicPage", typeof(SelectThemeBehaviourScript));
        Page("HighLadderAnswerPage", typeof(ArenaGameController));
        Page("HighLadderResultPage", typeof(ShowResult));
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
        Page("ContributePagePrefab", p =>
        {
            ContributeStartPageController page = p.GetComponent<ContributeStartPageController>();
            ListRows(page.contributeItemsListView, page.ItemPrefab, 160);
            page.ContributionNoticeImage.SetActive(false);
        }, typeof(ContributeStartPageController));
        Page("TopTopicPagePrefab", p =>
        {
            TopTopicController page = p.GetComponent<TopTopicController>();
            ListRows(page.TopTopicListview, page.ItemPrefab, 160);
        }, typeof(TopTopicController));
        Page("SecondTopicPagePrefab", p =>
        {
            SecondTopicController page = p.GetComponent<SecondTopicController>();
            ListRows(page.secondClassThemeListview, page.ItemPrefab, 160);
        }, typeof(SecondTopicController));
        Page("ContributeEditPage", p =>
        {
            ContributeEditController page = p.GetComponent<ContributeEditController>();
            page.ImageTypeDialog.SetActive(false);
            page.ImageCloseBtn.SetActive(false);
        }, typeof(ContributeEditController));
        Page("ContributeReviewPage", p => p.GetComponent<ContributeReviewPageController>().refuseReason.gameObject.SetActive(false),
            typeof(ContributeReviewPageController));
        Page("SettingMainPage");
        Page("SettingRulePage");
        Page("SettingAboutPage", typeof(SettingAboutController));
        Page("SettingFeedbackPage", typeof(SettingFeedBackController));
        Page("MatchGuider", typeof(MatchGuider));
        Page("SelectGuide", typeof(selectGuide));
        Page("GameGuide", typeof(gameGuider));
        Page("TeamBattleGuide", typeof(teamBattleGuider));
        Page("TeamBattleMatchGuide", typeof(teamMatchGuider));
        Page("TeamGameGuider", typeof(teamGameGuider));
        Page("TeamResultGuider", typeof(teamResultGuider));
        Page("TeamBattleDetailGuider", typeof(teamDetailGuider));

        // the share dialog
        Host.RegisterResource("Prefabs/Controls/ShareDialog", Host.CreatePrefab("ShareDialog", typeof(Animator), typeof(ShareDialog)));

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

    // a page's list as its prefab held it: no header or footer, a screenful of rows of that height
    static void ListRows(ListView list, GameObject row, float rowHeight)
    {
        list.ListviewHeaderPrefab = list.ListviewFooterPrefab = null;
        list.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1000);
        row.GetComponent<RectTransform>().sizeDelta = new Vector2(720, rowHeight);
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
