// The host's part of the start, what Unity and the start scene do around the scripts: the scene's root
// canvas with the components the scripts find in their parents, and the page prefabs, each a placeholder
// carrying the scripts its prefab carried, under the path AssetsManager.LoadPagePrefab loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameHost
{
    // builds the start scene; its MemedaContainerController opens the welcome page at the first frame
    public static MemedaContainerController Boot()
    {
        Page("WelcomeFlashPage", typeof(AccountWelcomeController));
        Page("AccountLoginPage", typeof(AccountLoginController));
        Page("AccountPhonePage", typeof(AccountPhonePageController));
        // each page's fields, toggles and buttons call the handlers its prefab wired them to
        Page("AccountPhoneLoginPage", p =>
        {
            AccountPhoneLoginController page = p.GetComponent<AccountPhoneLoginController>();
            page.UserNameText.onEndEdit.AddListener(page.OnUserNameEnd);
            page.UserNameText.onValueChanged.AddListener(page.OnUseNameInputValueChanged);
            page.PasswordText.onEndEdit.AddListener(page.OnPasswordEnd);
        }, typeof(AccountPhoneLoginController));
        Page("AccountPhoneRegisterPage", p =>
        {
            AccountRegisterController page = p.GetComponent<AccountRegisterController>();
            page.PhoneNumberInput.onEndEdit.AddListener(page.OnPhoneNumberEnd);
            page.PhoneNumberInput.onValueChanged.AddListener(page.OnInputValueChanged);
            page.CheckCodeInput.onEndEdit.AddListener(page.OnCheckCodeEnd);
            page.CheckCodeInput.onValueChanged.AddListener(page.OnCheckCodeValueChange);
            page.CheckCodeBtn.onClick.AddListener(page.OnCheckCodeClicked);
            page.CommitCodeBtn.onClick.AddListener(page.OnLoginClicked);
        }, typeof(AccountRegisterController));
        Page("PhoneRegisterConfirmPage", p =>
        {
            AccountRegisterConfirmController page = p.GetComponent<AccountRegisterConfirmController>();
            page.PasswordInput.onEndEdit.AddListener(page.PasswordInputEnd);
            page.PasswordConfirmInput.onEndEdit.AddListener(page.PasswordConfirmInputEnd);
        }, typeof(AccountRegisterConfirmController));
        Page("AccountInfoInitPage", p =>
        {
            AccountInfoInitController page = p.GetComponent<AccountInfoInitController>();
            page.NameInput.onEndEdit.AddListener(page.NameEditEnd);
        }, typeof(AccountInfoInitController));
        Page("GameMainPage", p =>
        {
            StartSceneController home = p.GetComponent<StartSceneController>();
            home.mAdvertController = null;   // left empty in the prefab: Start finds it in the parents
            home.RadarAnimationButton.onClick.AddListener(home.startRadarAnimation);
            home.morePlaneButton.onClick.AddListener(home.OnMoreButtonClick);
            home.itemBagPage.onClick.AddListener(home.entryIntoBagePage);
            // the sign-in calendar's day and its gifts: SignPageController tells their parts by their tags
            SignPageController sign = home.spController;
            Transform day = sign.signPreb.transform;
            Tag(sign.signPreb, "SignBtn", "SignDay", "HavingCount", "GottonImage");
            day.Find("SignBtn/Product");
            day.Find("ResignSymbol");
            foreach (GameObject gift in new[] { sign.threeDayGift, sign.sevenDayGift, sign.fifteenDayGift, sign.twentyEightDayGift })
            {
                Tag(gift, "GetGiftBtn");
                gift.transform.Find("Gotton");
            }
            Tag(sign.ensureToSign, "GiftRawImage");   // the confirmation's gift picture, then its button
            sign.sureBtn.transform.SetParent(sign.ensureToSign.transform);
            sign.sureBtn.GetComponent<Button>().onClick.AddListener(sign.ensureToSignDay);
            // the home page's panels are the sign-in page's own; they start hidden, with the day's signed mark and the popups
            home.signPlane = sign.signPnl;
            home.ensureSignPlane = sign.ensureToSign;
            home.sign3DaysPlane = sign.ThreeDayGiftPnl;
            home.sign7DaysPlane = sign.SevenDayGiftPnl;
            home.sign15DaysPlane = sign.FifteenDayGiftPnl;
            home.sign28DaysPlane = sign.TwentyEightDayGiftPnl;
            foreach (GameObject hidden in new[] { day.Find("GottonImage").gameObject, sign.signPnl, sign.BackGround, sign.ensureToSign, sign.ensureToGetGift,
                sign.ThreeDayGiftPnl, sign.SevenDayGiftPnl, sign.FifteenDayGiftPnl, sign.TwentyEightDayGiftPnl, home.exitPnl,
                home.trPromotionInfoWin.gameObject, home.rankAttention.gameObject, home.oPnlPhysicalNotEnough, home.oMenuMorePanel,
                home.RedPoint, home.ExamRedPoint })
                hidden.SetActive(false);
        }, typeof(StartSceneController));
        // the level-up award window that the home page makes for each level gained; its animator's take-award clip ends
        // with the award's event, then the fade-out's
        GameObject award = Host.CreatePrefab("UpgradeAwardAnimation", typeof(Animator), typeof(UpgradeAwardAnimationController));
        // This sets both the controller's animator and the local variable in one assignment.
        Animator animator = award.GetComponent<UpgradeAwardAnimationController>().mainAnimator = award.GetComponent<Animator>();
        Host.AnimationEvent(animator, "triAwardAnimation", "onAnimationEvent", UpgradeAwardAnimationController.ANIMATE_STATUS.AWARDANIM_DONE);
        Host.AnimationEvent(animator, "triAwardAnimation", "onAnimationEvent", UpgradeAwardAnimationController.ANIMATE_STATUS.FADEOUT_DONE);
        Host.RegisterResource("Prefabs/Controls/UpgradeAwardAnimation", award);
        Page("gameCampaionPage", p =>
        {
            // the list; a row: the banner (its picture and button), then the red dot
            GameCampaionController page = p.GetComponent<GameCampaionController>();
            // Campaign rows are 300 high, so there are fewer on a screen than in the 160-high
            // lists.
            ListRows(p.transform.Find("CampaionListView").gameObject.AddComponent<ListView>(), page.ItemPrefab, 300);
            page.ItemPrefab.transform.Find("Banner").gameObject.AddComponent<RawImage>();
            page.ItemPrefab.transform.Find("Banner").gameObject.AddComponent<Button>();
            page.ItemPrefab.transform.Find("RedSpot").gameObject.AddComponent<Image>();
        }, typeof(GameCampaionController));
        Page("gameCampaionDeatailPage", typeof(GameCampaionDetailController));
        Page("ItemBagPage", p =>
        {
            ItemPageController bag = p.GetComponent<ItemPageController>();
            bag.attention.SetActive(false);
            // The bag's scroll area is 660 wide, narrower than the 720 of the other lists.
            Size(bag.ItemScrollRect, 660, 1000);
            // a card of the bag, whose parts ItemHolder tells by their tags; the rest of its uses shows while it is in use
            bag.ItemPrefab = Size(Host.CreatePrefab("ItemPrefab"), 200, 240);
            Tag(bag.ItemPrefab, "HavingCount", "RestCount", "MyItemName", "MyItemImage", "MyItemNameTime", "MyItemNameAmount", "MyItemNameTmp");
            bag.ItemPrefab.transform.Find("RestCount").gameObject.SetActive(false);
        }, typeof(ItemPageController));
        Page("ErrorNotePage", p =>
        {
            // a card's parts, told by their tags; the cards' scroll view tells the page where it is
            errorQuestionController page = p.GetComponent<errorQuestionController>();
            page.ScreenRect.GetComponent<ScrollRect>().onValueChanged.AddListener(page.onScroll);
            page.deleteButton.onClick.AddListener(page.onDelete);
            page.nextButton.onClick.AddListener(page.onNextQuestion);
            Tag(page.ItemPrefab, "QuestionBackground", "QuestionTextAnswers", "QuestionImageAnswers");
            page.noQuestionAttion.SetActive(false);
        }, typeof(errorQuestionController));
        Page("RankMainPage", p =>
        {
            // the friend, country and province tabs: each a list with its week header (the country's with the segments),
            // the friend list's footer; only the friend tab shows at first, and no panel over it
            RankMainController rank = p.GetComponent<RankMainController>();
            // One notice prefab serves as the header of both the friend list and the area list.
            GameObject notice = Host.CreatePrefab("TimeNotice", typeof(TimeNoticeController));
            RankList(rank.RankFriendPage.AddComponent<ListView>(), notice, Host.CreatePrefab("RankFooter", typeof(RankFooterController)));
            // The friend list and the country list share this one row prefab.
            GameObject row = RankRow("RankItem");
            rank.RankFriendPage.AddComponent<RankFriendController>().ItemPrefab = row;
            TimeSegmentController segment = Host.CreatePrefab("TimeSegment", typeof(TimeSegmentController)).GetComponent<TimeSegmentController>();
            UnityAction<bool>[] triggers = { segment.onSTrigger, segment.onATrigger, segment.onBTrigger, segment.onCTrigger, segment.onDTrigger };
            // Each option's index matches its handler's: SegmentOptions[0] goes to onSTrigger and
            // so on. There must be at least five options.
            for (int i = 0; i < triggers.Length; i++) Group(segment.SegmentOptions[i]).onValueChanged.AddListener(triggers[i]);
            // The country list has no footer; its header is the segments.
            RankList(rank.RankCountryPage.AddComponent<ListView>(), segment.gameObject, null);
            RankCountryController country = rank.RankCountryPage.AddComponent<RankCountryController>();
            country.ItemPrefab = row;
            country.NoDataAttention.SetActive(false);
            RankList(rank.RankAreaPage.AddComponent<ListView>(), notice, null);
            rank.RankAreaPage.AddComponent<RankAreaController>().ItemPrefab = RankRow("AreaRankItem", "ListOrder", "AreaFlag", "EntryButton", "InfoArea");
            p.transform.Find("RankTab").gameObject.AddComponent<RankTabController>().MainControllerObject = p;
            foreach (GameObject hidden in new[] { rank.RankCountryPage, rank.RankAreaPage, rank.ProgressBar, rank.ReloadPanel, rank.Introduciton })
                hidden.SetActive(false);
        }, typeof(RankMainController));
        Page("RegionRankPage", p =>
        {
            AreaRankDetailController region = p.GetComponent<AreaRankDetailController>();
            RankList(region.AreaListView, Host.CreatePrefab("TimeNotice", typeof(TimeNoticeController)), null);
            region.ItemPrefab = RankRow("RankItem");
            region.ProgressBar.SetActive(false);
            region.reloadObject.SetActive(false);
        }, typeof(AreaRankDetailController));
        Page("PersonalCenterPage", p =>
        {
            // the basic-info and score-record panels carry the scripts the page sends its messages to
            PlayerCenterController page = p.GetComponent<PlayerCenterController>();
            page.BasicInfoObject.AddComponent<BasicInfoController>();
            page.ScoreRecordObject.AddComponent<ScoreAreaController>();
        }, typeof(PlayerCenterController));
        Page("PersonalCenterEditPage", p =>
        {
            p.transform.Find("ProvinceList").gameObject.AddComponent<ProvinceListCreator>();
            PlayerEditController page = p.GetComponent<PlayerEditController>();
            page.choosePhotoPanel.SetActive(false);
            page.NameInputField.onEndEdit.AddListener(page.NameEditEnd);
            Group(page.manTog).onValueChanged.AddListener(page.setPlayerMen);
            Group(page.womanTog).onValueChanged.AddListener(page.setPlayerWomen);
        }, typeof(PlayerEditController));
        Page("HighLadderMatchPage", typeof(MatchSceneFromChallengeController));
        Page("HighLadderSelectTopicPage", p =>
        {
            SelectThemeBehaviourScript page = p.GetComponent<SelectThemeBehaviourScript>();
            page.FacePanel.AddComponent<FacePannelController>();
            Wire(page.TopicButtons, 6, page.TopicClicked);
        }, typeof(SelectThemeBehaviourScript));
        Page("HighLadderAnswerPage", p =>
        {
            // the question area's script, the two heads with their scores and the ratio bar between them
            ArenaGameController game = p.GetComponent<ArenaGameController>();
            ArenaEventController question = game.question.AddComponent<ArenaEventController>();
            // The first four answer buttons are moved under the text answer area. Answers then
            // finds them there by name.
            for (int i = 0; i < 4; i++) question.answerBtns[i].transform.SetParent(question.stringQuestionAnswerArea.transform);   // the text answers
            Wire(Answers(question.stringQuestionAnswerArea), 4, question.onAnswerClicked);
            Wire(Answers(question.imageQuestionAnswerArea), 4, question.onAnswerClicked);
            Wire(question.propBtns, question.onPassClick, question.onRemoveTwoWrongAnswersClick, question.onSelectRightAnswerClick);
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
                // Only the first three panels have a Topic child; the fourth has none.
                if (i < 3) compare.Find("Topic").gameObject.AddComponent<Text>().tag = "QuestionTypeTag";
            }
            animation.facePannel.AddComponent<FacePannelController>();
            animation.AnimationPannel.AddComponent<StateChangeAnimation>();
            animation.LoserPlanner.AddComponent<LoserResultAnimation>();
        }, typeof(ShowResult), typeof(LadderResult2));
        Page("FriendMainPage", p =>
        {
            // the list, without header or footer, ten rows high; a row's parts are told by their tags
            ListView list = p.transform.Find("FriendList").gameObject.AddComponent<ListView>();
            // This list draws rows only, with no header or footer.
            list.ListviewHeaderPrefab = list.ListviewFooterPrefab = null;
            Size(list.gameObject, 720, 1000);
            Tag(p.GetComponent<FriendController>().itemPrefab, "Player", "HeadImage", "FriendId", "FriendRightButton");
        }, typeof(FriendController));
        Page("AddFriendPage", p =>
        {
            // the list (mFriendListView), without header or footer, ten rows high; a row's parts are told by their tags
            AddFriendController page = p.GetComponent<AddFriendController>();
            ListView list = page.mFriendListView.AddComponent<ListView>();
            list.ListviewHeaderPrefab = list.ListviewFooterPrefab = null;
            Size(list.gameObject, 720, 1000);
            Tag(page.itemGameObject, "Player", "HeadImage", "FriendRightButton");
        }, typeof(AddFriendController));
        Page("FriendsPlatformChoosePage", typeof(FriendPlatformChooseController));
        // Of the three shops, only the gold shop shows the VIP header.
        Page("GoldShopPage", p => ShopPage(p, true), typeof(ShopController));
        Page("PowerShopPage", p => ShopPage(p, false), typeof(ShopController));
        Page("ToolShopPage", p => ShopPage(p, false), typeof(ShopController));
        Page("TeamBattleExportChallengePage", p =>
        {
            ExpertChallengeController rooms = p.GetComponent<ExpertChallengeController>();
            rooms.RulePanelObject.SetActive(false);
            rooms.PowerBuyDialog.SetActive(false);
        }, typeof(ExpertChallengeController));
        Page("TeamBattleMatchPage", typeof(BattleMatchController));
        Page("TeamBattleAnswerPage", p =>
        {
            // the head, the round's preview and the answer area, hidden until the round's questions come
            TeamBattleQuestionController battle = p.GetComponent<TeamBattleQuestionController>();
            battle.HeadObject.AddComponent<TeamBattleAnswerHeadController>();
            battle.PreviewObject.AddComponent<TeamBattlePreviewController>();
            TeamBattleAnswerController answers = battle.AnswerContentObject.AddComponent<TeamBattleAnswerController>();
            Wire(Answers(answers.QuestionAreaObject), 4, answers.onAnswerClicked);
            Wire(Answers(answers.ImageQuestionAreaObject), 4, answers.onAnswerClicked);
            Wire(answers.PropBtns, answers.onPassClick, answers.onRemoveTwoWrongAnswersClick, answers.onSelectRightAnswerClick);
            battle.AnswerContentObject.SetActive(false);
        }, typeof(TeamBattleQuestionController));
        Page("TeamBattleResultPage", typeof(TeamBattleResultController));
        // the list pages: a row prefab whose parts the adapter tells by their tags, a list area of fifteen rows
        Page("TeamBattleInviteFriendsPage", p =>
        {
            InviteFriendsController invite = p.GetComponent<InviteFriendsController>();
            Tag(invite.ItemPrefab, "TeamBattleChallengeHeadArea", "TeamBattleChallengeInfoArea", "TeamBattleChallengeState");
            // These list areas are 100 wide by 1500 high.
            Size(invite.FriendListArea, 100, 1500);
            invite.NoFriendArea.SetActive(false);
            invite.challenge.onClick.AddListener(invite.ChooseChallengers);
        }, typeof(InviteFriendsController));
        Page("TeamBattleRunningPage", p =>
        {
            BattleUnderwayController running = p.GetComponent<BattleUnderwayController>();
            Tag(running.ItemPrefab, "TeamBattleUnderwayHead", "TeamBattleUnderwayName", "TeamBattleUnderwayRestTime", "TeamBattleUnderwayCreateTime");
            Size(running.BattleListObject, 100, 1500);
        }, typeof(BattleUnderwayController));
        Page("TeamBattleDetailPage", p =>
        {
            BattleDetailPageController detail = p.GetComponent<BattleDetailPageController>();
            Tag(detail.ItemPrefab, "TeamBattleDetailOrder", "TeamBattleDetailHeadArea", "TeamBattleDetailName", "TeamBattleDetailLevel", "TeamBattleDetailScore");
            Size(detail.ListviewAreaObject, 100, 1500);
            // shown by the page as the battle's state and award come
            foreach (GameObject part in new[] { detail.RestTimeText.gameObject, detail.CommonBattleState.gameObject, detail.ChallengeFriendBattleState.gameObject,
                detail.ReceiveAwardBtnObject, detail.ReceivedAwardBtnObject, detail.NoAwardObject, detail.AwardAreaObject })
                part.SetActive(false);
        }, typeof(BattleDetailPageController));
        Page("TeamBattleFinishPage", p =>
        {
            TeamBattleFinishController finished = p.GetComponent<TeamBattleFinishController>();
            Tag(finished.ItemPrefab, "TeamBattleFinishName", "TeamBattleFinishRank", "TeamBattleFinishPoint", "TeamBattleFinishTime", "TeamBattleFinishBg");
            Size(finished.BattleListObject, 100, 1500);
        }, typeof(TeamBattleFinishController));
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
            page.QuestionInputField.onValueChanged.AddListener(page.OnQuestionEditValueChange);
            page.QuestionInputField.onEndEdit.AddListener(page.OnQuestionEditValueEnded);
            UnityAction<string>[] changed = { page.OnAnswerOneValueChange, page.OnAnswerTwoValueChange, page.OnAnswerThreeValueChange, page.OnAnswerFourValueChange };
            UnityAction<string>[] ended = { page.OnAnswerOneEditEnded, page.OnAnswerTwoEditEnded, page.OnAnswerThreeEditEnded, page.OnAnswerFourEditEnded };
            for (int i = 0; i < 4; i++)
            {
                page.AnswerOptionsInput[i].onValueChanged.AddListener(changed[i]);
                page.AnswerOptionsInput[i].onEndEdit.AddListener(ended[i]);
            }
        }, typeof(ContributeEditController));
        Page("ContributeReviewPage", p => p.GetComponent<ContributeReviewPageController>().refuseReason.gameObject.SetActive(false),
            typeof(ContributeReviewPageController));
        Page("SettingMainPage", typeof(SettingMainController));
        // This page carries no script.
        Page("SettingRulePage");
        Page("SettingAboutPage", typeof(SettingAboutController));
        Page("SettingFeedbackPage", typeof(SettingFeedBackController));
        Page("MatchGuider", typeof(MatchGuider));
        Page("SelectGuide", p =>
        {
            selectGuide guide = p.GetComponent<selectGuide>();
            guide.FacePanel.AddComponent<FacePannelController>();
            Wire(guide.TopicButtons, 6, guide.TopicClicked);
        }, typeof(selectGuide));
        Page("GameGuide", p =>
        {
            gameGuider guide = p.GetComponent<gameGuider>();
            guide.scoreRatioObject.AddComponent<ScoreRatioBarChange>();
            Wire(guide.answerBtns, 4, guide.onAnswerClicked);
        }, typeof(gameGuider));
        Page("TeamBattleGuide", typeof(teamBattleGuider));
        Page("TeamBattleMatchGuide", typeof(teamMatchGuider));
        Page("TeamGameGuider", p =>
        {
            teamGameGuider guide = p.GetComponent<teamGameGuider>();
            guide.scoreRatioObject.AddComponent<ScoreRatioBarChange>();
            Wire(guide.answerBtns, 4, guide.onAnswerClicked);
        }, typeof(teamGameGuider));
        Page("TeamResultGuider", typeof(teamResultGuider));
        Page("TeamBattleDetailGuider", typeof(teamDetailGuider));

        // the share dialog; the clip its hide trigger plays ends by dismissing it
        GameObject share = Host.CreatePrefab("ShareDialog", typeof(Animator), typeof(ShareDialog));
        Host.AnimationEvent(share.GetComponent<Animator>(), "triHideShareDialog", "onShareDialogDissmissed");
        Host.RegisterResource("Prefabs/Controls/ShareDialog", share);

        // The camera is made before the canvas is instantiated. Instantiate runs the canvas
        // scripts' Awake, and those may look for the camera by its name.
        new GameObject("Main Camera").AddComponent<Camera>();   // the scene's camera, which pages find by name
        // All page and control prefabs are registered above, before the canvas's scripts wake and
        // the container opens the welcome page.
        GameObject canvas = (GameObject)UnityEngine.Object.Instantiate(Host.CreatePrefab("Canvas", typeof(Canvas),
            typeof(AudioController), typeof(PowerController), typeof(AdvertController), typeof(PushController),
            typeof(SsoController), typeof(MemedaContainerController)));
        // Instantiate names the copy "Canvas(Clone)". It is renamed so that it carries the
        // prefab's name.
        canvas.name = "Canvas";
        return canvas.GetComponent<MemedaContainerController>();
    }

    // a page prefab carrying these scripts; setup makes what else the prefab held (children, sizes)
    static void Page(string name, params Type[] scripts) { Page(name, null, scripts); }

    static void Page(string name, Action<GameObject> setup, params Type[] scripts)
    {
        GameObject prefab = Host.CreatePrefab(name, scripts);
        // setup runs before the prefab is registered, so whatever loads the page gets it already
        // wired, sized and tagged.
        if (setup != null) setup(prefab);
        Host.RegisterResource("Prefabs/Pages/" + name, prefab);
    }

    // a rank list (ListView), sized as the prefab was: rows of 120 under a header of 120, 1120 high
    static void RankList(ListView list, GameObject header, GameObject footer)
    {
        Size(list.gameObject, 720, 1120);
        list.ListviewHeaderPrefab = Size(header, 720, 120);
        // Only the friend list passes a footer; the others get none.
        list.ListviewFooterPrefab = footer == null ? null : Size(footer, 720, 120);
    }

    // a rank row prefab: the parts the adapters tell by their tags
    static GameObject RankRow(string name, params string[] tags)
    {
        // With no tags given, a row gets the parts of the friend and country rows.
        return Tag(Size(Host.CreatePrefab(name), 720, 120), tags.Length > 0 ? tags : new[] { "ListOrder", "HeadImage", "RankAreaShort", "InfoArea" });
    }

    // a shop page: its panels hidden; its list of rows, in the gold shop under the header of the VIP cards
    static void ShopPage(GameObject p, bool vipHeader)
    {
        ShopController shop = p.GetComponent<ShopController>();
        foreach (GameObject panel in new[] { shop.ensureToBuyStrengthPnl, shop.ensureToBuyGoldPnl, shop.ensureToBuyVipPnl,
            shop.ensureToBuyToolPnl, shop.successGoToBag, shop.payRmbPnl, shop.lackOfGoldPnl })
            panel.SetActive(false);
        // the pay panel's buttons, each paying by the way it stands for (PublicDataType's operators, 4 Alipay)
        Button[] pay = { shop.Alipay, shop.ChinaMobile, shop.ChinaUnicom, shop.ChinaTelecom };
        for (int i = 0; i < pay.Length; i++)
        {
            pay[i].transform.SetParent(shop.payRmbPnl.transform);
            // The persistent listener records the pay way with the click, so the button calls
            // PayForGold with it.
            UnityEventTools.AddIntPersistentListener(pay[i].onClick, shop.PayForGold, i == 0 ? 4 : i);
        }
        shop.ItemPrefab = Size(Host.CreatePrefab("ShopItem"), 640, 120);
        shop.goldItemPrefab = Size(Host.CreatePrefab("GoldShopItem"), 640, 120);
        ListView list = Size(p.transform.Find("ShopListView").gameObject, 640, 1000).AddComponent<ListView>();
        list.ListviewFooterPrefab = null;
        list.ListviewHeaderPrefab = null;
        if (!vipHeader) return;
        // Only the gold shop gets this header. The other shops return above with no header.
        list.ListviewHeaderPrefab = Size(Host.CreatePrefab("ShopVipHeader", typeof(ShopVipController)), 640, 300);
        ShopVipController vip = list.ListviewHeaderPrefab.GetComponent<ShopVipController>();
        foreach (GameObject mark in new[] { vip.monthVipLimit, vip.quaterVipLimit, vip.yearVipLimit, vip.monthGotton, vip.quaterGotton, vip.yearGotton })
            mark.SetActive(false);
    }

    // each named child tagged with its name, for the scripts that tell a prefab's parts by their tags
    static GameObject Tag(GameObject go, params string[] tags)
    {
        // Each child must be named exactly as its tag. The tag must be defined in the project, or
        // Unity throws on the assignment. A missing child fails at Find.
        foreach (string tag in tags) go.transform.Find(tag).gameObject.tag = tag;
        return go;
    }

    // buttons wired each to its handler, or the first count of them to one handler with their index
    static void Wire(Button[] buttons, params UnityAction[] handlers)
    {
        // Buttons and handlers pair by index. There must be at least as many buttons as handlers.
        for (int i = 0; i < handlers.Length; i++) buttons[i].onClick.AddListener(handlers[i]);
    }

    static void Wire(Button[] buttons, int count, UnityAction<int> handler)
    {
        // The listeners are added as persistent calls carrying their index, so each button passes
        // its own number: buttons[2] calls handler(2). count must not exceed buttons.Length.
        for (int i = 0; i < count; i++) UnityEventTools.AddIntPersistentListener(buttons[i].onClick, handler, i);
    }

    // a toggle of the group on its (placeholder) parent, one of which is on
    static Toggle Group(Toggle toggle)
    {
        // If the parent has no ToggleGroup, the toggle is left in no group.
        toggle.group = toggle.transform.parent.GetComponent<ToggleGroup>();
        return toggle;
    }

    // an answer area's four answer buttons
    static Button[] Answers(GameObject area)
    {
        // The area must hold children named answerBtns0 to answerBtns3, each with a Button.
        return Enumerable.Range(0, 4).Select(i => area.transform.Find("answerBtns" + i).GetComponent<Button>()).ToArray();
    }

    static GameObject Size(GameObject go, float width, float height)
    {
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    // a page's list as its prefab held it: no header or footer, a screenful of rows of that height
    static void ListRows(ListView list, GameObject row, float rowHeight)
    {
        list.ListviewHeaderPrefab = list.ListviewFooterPrefab = null;
        Size(list.gameObject, 720, 1000);
        Size(row, 720, rowHeight);
    }

    // the page on top (its NewPageName, its controller BaseBehaviour), null before the first frame
    public static LevelIntent Top() { return LevelManager.GetInstance().GetIntent(); }

    // the text of the Dialog control that is showing, else null
    public static string DialogText()
    {
        // Shown controls are copies, named with "(Clone)" added to the prefab's name.
        GameObject dialog = GameObject.Find("Dialog(Clone)");
        return dialog == null ? null : dialog.transform.Find("DialogShowArea/DialogContent").GetComponent<Text>().text;
    }

    // the methods that only the billing side's answer to a payment reaches: no button of the player's, only the
    // billing stand-in sends that answer
    static readonly string[] BillingAnswer = { "onOperatorPaySuccess", "isFirstPayAndSetTotalMoney", "setCardChange",
        "MonthGotton", "QuaterGotton", "YearGotton" };

    // a line of the player's input: "back" (the back key, down during the next frame), "sure" or "cancel" (the
    // showing dialog's buttons), "tap <name> [n]" (the n-th showing button, toggle or list row of that name), "type <field>
    // <text>" (the showing input field of that name), "<Handler> [argument]" (the top page's button or field wired to that handler,
    // refused when the page shows parts wired to it and none of them is interactable and enabled)
    public static void Play(string line)
    {
        // The line is split in two so that a handler's argument keeps its spaces. Touch splits in
        // three, so "type UserName a b" types "a b".
        string[] words = line.Split(new[] { ' ' }, 2);
        GameObject dialog = GameObject.Find("Dialog(Clone)");
        // "back" is taken before any dialog is looked at, so it reaches the key even while a
        // dialog is showing.
        if (line == "back") Host.PressKey(KeyCode.Escape);
        else if (dialog != null && (line == "sure" || line == "cancel"))
        {
            Transform sure = dialog.transform.Find("DialogShowArea/SureSingleBtn");
            // A dialog with one button shows SureSingleBtn; otherwise the sure button is
            // SureDoubleBtn. This checks activeSelf, not activeInHierarchy.
            if (!sure.gameObject.activeSelf) sure = dialog.transform.Find("DialogShowArea/SureDoubleBtn");
            (line == "sure" ? sure : dialog.transform.Find("DialogShowArea/CancelDoubleBtn")).GetComponent<Button>().onClick.Invoke();
        }
        else if (Array.IndexOf(BillingAnswer, words[0]) >= 0) Debug.LogError("[Input] not a player's input: " + line);
        else if (words[0] == "tap" || words[0] == "type") Touch(line.Split(new[] { ' ' }, 3));
        else if (Top() != null)
        {
            // the script with the handler: the page's, else one on a part of the page (a tab, a list header) or on the
            // share dialog over it; the argument as the handler takes it (a toggle's bool, a field's text...)
            BaseLevelBehaviour page = Top().BaseBehaviour;
            List<Selectable> wired = Host.Showing<Selectable>(page.gameObject).FindAll(s => Wired(s, words[0]));
            // This refuses only when some showing part is wired to the handler and every such part
            // is disabled or not interactable. A handler that no showing part is wired to is still
            // sent.
            if (wired.Count > 0 && !wired.Exists(s => s.enabled && s.interactable)) throw new InvalidOperationException("not interactable: " + line);
            GameObject share = GameObject.Find("ShareDialog(Clone)");
            List<MonoBehaviour> scripts = new List<MonoBehaviour>(page.GetComponentsInChildren<MonoBehaviour>());
            if (share != null) scripts.AddRange(share.GetComponentsInChildren<MonoBehaviour>());
            // The page's own scripts come first in this list and the share dialog's come last, so
            // a handler on the page wins over one of the same name on a part. When no script has
            // the method, the message still goes to the page, and SendMessage reports that no
            // receiver took it.
            MonoBehaviour target = scripts.Find(b => Handlers(b, words[0]).Length > 0) ?? page;
            MethodInfo handler = Array.Find(Handlers(target, words[0]), m => m.GetParameters().Length == 1);
            // Only a handler with one parameter gets its argument converted. With none, the word
            // goes on as a string. Convert.ChangeType throws when the word doesn't parse as the
            // parameter's type: "yes" for a bool throws, while "true" or "True" gives true.
            object argument = words.Length < 2 ? null : handler == null ? words[1] : Convert.ChangeType(words[1], handler.GetParameters()[0].ParameterType);
            target.SendMessage(words[0], argument);
        }
    }

    // "tap <name> [n]": the n-th showing button, toggle or other tappable part of that name (a list row's clone by its
    // prefab's name too) on the top page, the dialog or the share dialog over it, top to bottom, tapped as the player
    // does: nothing when not interactable; "type <name> <text>": the showing input field's text, and its end-edit event
    static void Touch(string[] words)
    {
        List<MonoBehaviour> shown = new List<MonoBehaviour>();
        foreach (GameObject root in new[] { Top() == null ? null : Top().BaseBehaviour.gameObject, GameObject.Find("Dialog(Clone)"), GameObject.Find("ShareDialog(Clone)") })
            if (root != null)
            {
                List<MonoBehaviour> parts = Host.Showing<MonoBehaviour>(root).FindAll(c => words[0] == "type" ? c is InputField : c is IPointerClickHandler);
                // Parts are sorted only within one root. Their paths therefore always part below
                // that root, so Index never reaches a transform without a parent.
                parts.Sort(ScreenOrder);
                shown.AddRange(parts);
            }
        // A list's rows are copies named after the row prefab with "(Clone)" added, so the
        // prefab's name finds them too.
        List<MonoBehaviour> named = shown.FindAll(c => words.Length > 1 && (c.name == words[1] || c.name == words[1] + "(Clone)"));
        // n counts from 1 and defaults to the first match. A word that is not a number makes
        // int.Parse throw.
        int n = words[0] == "tap" && words.Length > 2 ? int.Parse(words[2]) : 1;
        // This also covers no match at all, and a bare "tap" or "type" with no name.
        if (n < 1 || n > named.Count)
        {
            // what can be tapped (or typed into): each name once, with its count
            List<string> names = shown.ConvertAll(c => c.name).Distinct().ToList();
            // The message repeats the name and the n, or for "type" the name and the text. "tap Ok
            // 3" with two showing gives "no showing Ok 3; showing: Ok ×2, …".
            throw new FormatException((words.Length > 1 ? "no showing " + string.Join(" ", words, 1, Math.Min(2, words.Length - 1)) : "which one?")
                + "; showing: " + string.Join(", ", names.ConvertAll(a => a + " ×" + shown.Count(c => c.name == a)).ToArray()));
        }
        InputField field = named[n - 1] as InputField;
        if (field == null) ((IPointerClickHandler)named[n - 1]).OnPointerClick(null);
        else if (field.interactable)
        {
            // With no text given, the field is emptied.
            field.text = words.Length > 2 ? words[2] : "";
            // Assigning text does not end the edit, so the end-edit handlers are called here with
            // the new text.
            field.onEndEdit.Invoke(field.text);
        }
    }

    // the order a player reads two parts of one page in: of the two children where their paths from the page part ways,
    // the higher one first (a list places its rows by their offsets), else the earlier one
    static int ScreenOrder(Component a, Component b)
    {
        List<Transform> pa = Path(a.transform), pb = Path(b.transform);
        int i = 0;
        while (i < pa.Count && i < pb.Count && pa[i] == pb[i]) i++;
        // When one path holds the other, the part that is the other's ancestor comes first. The
        // same part compares equal.
        if (i == pa.Count || i == pb.Count) return pa.Count - pb.Count;
        // These are the first children where the two paths part ways, compared by the top edges of
        // their rects. A transform that is not a RectTransform counts as 0.
        float ya = pa[i] is RectTransform ? ((RectTransform)pa[i]).offsetMax.y : 0, yb = pb[i] is RectTransform ? ((RectTransform)pb[i]).offsetMax.y : 0;
        // A higher top edge sorts first, so rows at -120 and -240 read -120 first. With equal
        // edges, the earlier sibling comes first.
        return ya != yb ? yb.CompareTo(ya) : Index(pa[i]).CompareTo(Index(pb[i]));
    }

    static List<Transform> Path(Transform t)
    {
        List<Transform> path = new List<Transform>();
        // The root comes first, so paths from one root compare from the top down.
        for (; t != null; t = t.parent) path.Insert(0, t);
        return path;
    }

    static int Index(Transform t)
    {
        int i = 0;
        while (t.parent.GetChild(i) != t) i++;
        return i;
    }

    // the part's events (a button's click, a toggle's change, a field's end-edit and change) call the handler, by the
    // prefab's wiring or by a listener the scripts added
    static bool Wired(Selectable part, string handler)
    {
        UnityEventBase[] events = part is Button ? new UnityEventBase[] { ((Button)part).onClick }
            : part is Toggle ? new UnityEventBase[] { ((Toggle)part).onValueChanged }
            : part is InputField ? new UnityEventBase[] { ((InputField)part).onEndEdit, ((InputField)part).onValueChanged } : new UnityEventBase[0];
        return events.Any(e => Enumerable.Range(0, e.calls.Count).Any(i => e.GetPersistentMethodName(i) == handler));
    }

    static MethodInfo[] Handlers(MonoBehaviour script, string name)
    {
        // Private and protected methods count too, as they do for SendMessage. Only overloads with
        // no parameter or one are kept, since SendMessage passes at most one value.
        return Array.FindAll(script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
            m => m.Name == name && m.GetParameters().Length <= 1);
    }
}
