using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 48-52: my contributions and their review, writing a question, the wrong-answer notebook,
// activities, settings (about, feedback); the checks and length limits of a contribution
public class ContributeTests : GameFixture
{
    // a new player on the home page
    StartSceneController Home()
    {
        NewPlayerAtHome();
        Host.Frame(0.05f);
        return Top<StartSceneController>();
    }

    // the player types into the field
    static void Type(InputField field, string text) { GameHost.Play("type " + field.name + " " + text); }

    /// <summary>
    /// The edit page is opened from the contribute page's add button. One frame runs before its
    /// controller is read.
    /// </summary>
    ContributeEditController EditPage()
    {
        GameHost.Play("onShowContributePage");
        GameHost.Play("OnAddQuestionClicked");
        Assert.Equal("ContributeEditPage", TopPage);
        Host.Frame(0.05f);
        return Top<ContributeEditController>();
    }

    // from the edit page: a first-level topic, then a second-level one, each list from the server
    void PickTopics(int top, int second)
    {
        GameHost.Play("OnTopTopicChooseClicked");
        Transform tops = Top<TopTopicController>().TopTopicListview.ListviewContent.transform;
        // The first-level list is filled from the server, with six topics at the default list
        // size.
        Assert.True(RunUntil(() => tops.childCount == 6, 2));
        // A tap takes a 1-based position among objects of that name, hence top + 1.
        GameHost.Play("tap TopicContent " + (top + 1));
        Transform seconds = Top<SecondTopicController>().secondClassThemeListview.ListviewContent.transform;
        Assert.True(RunUntil(() => seconds.childCount == 3, 2));
        GameHost.Play("tap TopicContent " + (second + 1));
        // Choosing a second-level topic returns to the edit page.
        Assert.True(RunUntil(() => TopPage == "ContributeEditPage", 1));
    }

    // what the player contributed earlier, audited by the reviewers (State.Audit)
    Contribution Contributed(string title, int audit, string refuseContent)
    {
        // CreateTime is in milliseconds since the epoch, and a row shows it as year.month.day. The
        // answer "2" is the 1-based number of the right option.
        Contribution c = new Contribution { Id = Server.State.NewId(), UserId = LightDataRefrence.GetUserId(), CreateTime = 1466000000000,
            ParentId1 = 3, ParentName1 = "历史", ParentId2 = 301, ParentName2 = "中国古代史",
            Details = JObject.FromObject(new { answer = "2", optionType = 0, imageUrl = "", title, options = new[] { "汉武帝", "秦始皇", "唐太宗", "宋太祖" } }) };
        // The state is shared with the server, so additions take its lock.
        lock (Server.State) Server.State.Contributions.Add(c);
        // Audit 1 passes the contribution; 2 refuses it with the given reason.
        Server.State.Audit(c.Id, audit, refuseContent);
        return c;
    }

    // job 48
    [Fact]
    public void MyContributionsShowTheirAuditAndOpeningOneMarksItReadOnItsReviewPage()
    {
        Home();
        GameHost.Play("onShowContributePage");
        // The first visit shows the notice image. Leaving before adding contributions makes the
        // next visit load them.
        Assert.True(RunUntil(() => Top<ContributeStartPageController>().ContributionNoticeImage.activeSelf, 2));
        GameHost.Play("OnBackClicked");
        Contribution passed = Contributed("统一六国、建立秦朝的皇帝是哪一位？", 1, null);
        Contribution refused = Contributed("修建万里长城的是哪位皇帝呢？", 2, "题目有歧义");

        GameHost.Play("onShowContributePage");
        ContributeStartPageController list = Top<ContributeStartPageController>();
        Transform rows = list.contributeItemsListView.ListviewContent.transform;
        // The later contribution comes first, so the passed one is row 1 and the refused one row
        // 0.
        Assert.True(RunUntil(() => rows.childCount == 2, 2));
        Transform row = rows.GetChild(1).Find("Content");
        Assert.Equal("2016.06.15", row.Find("CreateTime").GetComponent<Text>().text);
        // The 17-character title is cut to its first 15 characters plus "...".
        Assert.Equal("统一六国、建立秦朝的皇帝是哪一...", row.Find("QuestionName").GetComponent<Text>().text);
        // ParentId1 3 (历史) picks the history sprite.
        Assert.Same(list.SubjectHistorySprite, row.Find("TopTopicArea").GetComponent<Image>().sprite);
        Assert.Equal("已通过", row.Find("AuditState").GetComponent<Text>().text);
        row = rows.GetChild(0).Find("Content");
        Assert.Equal("未通过", row.Find("AuditState").GetComponent<Text>().text);
        // Only the refused row carries the notice spot until it is opened.
        Assert.True(row.Find("NoticeSpot").gameObject.activeSelf);

        // The first Content is row 0, the refused contribution.
        GameHost.Play("tap Content 1");
        Host.Frame(0.05f);
        ContributeReviewPageController review = Top<ContributeReviewPageController>();
        // Opening it sets Reviewed on the server, and the row's spot goes out.
        Assert.True(RunUntil(() => refused.Reviewed == 1, 1));
        Assert.False(row.Find("NoticeSpot").gameObject.activeSelf);
        // The title joins ParentName1 and ParentName2 with a colon.
        Assert.Equal("历史:中国古代史", review.PageTitle.text);
        Assert.Equal("未通过原因：题目有歧义", review.refuseReason.text);
        // Only a passed contribution can be shared.
        Assert.False(review.shareBtn.gameObject.activeSelf);
        // Answer "2" marks the second option green.
        Assert.Same(review.greenBtn, review.CommonAnswerObject.transform.Find("AnswerTwo").GetComponent<Image>().sprite);

        GameHost.Play("OnBackClicked");
        GameHost.Play("tap Content 2");
        Host.Frame(0.05f);
        review = Top<ContributeReviewPageController>();
        Assert.True(RunUntil(() => passed.Reviewed == 1, 1));
        Assert.False(review.refuseReason.gameObject.activeSelf);
        Assert.True(review.shareBtn.gameObject.activeSelf);
    }

    // job 49
    [Fact]
    public void AQuestionWithTopicsAndAPictureIsSubmittedClearedAndShownInMyList()
    {
        Home();
        ContributeEditController edit = EditPage();
        PickTopics(0, 0);
        Assert.Equal("科学", edit.TopTopicNameText.text);
        Assert.Equal("冷知识", edit.SecondTopicNameText.text);
        GameHost.Play("OnImageTogglechoosed True");
        GameHost.Play("OnAddImageClicked");
        GameHost.Play("ChoosePictureFromAlbum");
        // The close button shows once the picture is in place.
        Assert.True(RunUntil(() => edit.ImageCloseBtn.activeSelf, 1));
        Type(edit.QuestionInputField, "图中是什么动物？");
        string[] options = { "猫", "狗", "兔", "鼠" };
        for (int i = 0; i < 4; i++) Type(edit.AnswerOptionsInput[i], options[i]);

        GameHost.Play("OnCommitClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() == "提交成功，等待审核", 2));
        GameHost.Play("sure");
        // After the success dialog, the page is cleared back to its placeholders.
        Assert.Equal("一级主题", edit.TopTopicNameText.text);
        Assert.Equal("", edit.QuestionInputField.text);
        Assert.Equal("", edit.AnswerOptionsInput[0].text);
        Contribution c = Server.State.Contributions.Single();
        Assert.Equal("冷知识", c.ParentName2);
        Assert.Equal("图中是什么动物？", (string)c.Details["title"]);
        Assert.Equal(options, c.Details["options"].ToObject<string[]>());
        Assert.Equal(Server.State.PictureUrl(2), (string)c.Details["imageUrl"]);   // the second upload: the first is the head picture

        GameHost.Play("onBack");
        Transform rows = Top<ContributeStartPageController>().contributeItemsListView.ListviewContent.transform;
        Assert.True(RunUntil(() => rows.childCount == 1, 2));
        Assert.Equal("图中是什么动物？", rows.GetChild(0).Find("Content/QuestionName").GetComponent<Text>().text);
        // A contribution not yet audited shows as 审核中.
        Assert.Equal("审核中", rows.GetChild(0).Find("Content/AuditState").GetComponent<Text>().text);
    }

    // a picture uploaded for a commit that the checks refused, then another picture chosen: the new one is uploaded and sent
    [Fact]
    public void APictureChosenAfterARefusedCommitIsUploadedInItsPlace()
    {
        Home();
        ContributeEditController edit = EditPage();
        PickTopics(3, 0);
        GameHost.Play("OnImageTogglechoosed True");
        GameHost.Play("OnAddImageClicked");
        GameHost.Play("ChoosePictureFromAlbum");
        Assert.True(RunUntil(() => edit.ImageCloseBtn.activeSelf, 1));
        Type(edit.QuestionInputField, "这是哪座城市？");
        string[] options = { "北京", "上海", "广州", "深圳" };
        // Only three options are filled, so the commit below is refused.
        for (int i = 0; i < 3; i++) Type(edit.AnswerOptionsInput[i], options[i]);
        GameHost.Play("OnCommitClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() == "每一个选项都要填写\n请补充完整", 2));
        GameHost.Play("sure");

        GameHost.Play("OnAddImageClicked");
        GameHost.Play("ChoosePictureFromAlbum");
        // This gives the second picture's upload time to finish.
        RunUntil(() => false, 0.5f);
        Type(edit.AnswerOptionsInput[3], options[3]);
        GameHost.Play("OnCommitClicked");
        Assert.True(RunUntil(() => GameHost.DialogText() == "提交成功，等待审核", 2));
        // This is the third upload: the head picture, the picture of the refused commit, then this
        // one.
        Assert.Equal(Server.State.PictureUrl(3), (string)Server.State.Contributions.Single().Details["imageUrl"]);
    }

    // on a screen of three rows, the topic list scrolled: the row that comes into view for another topic opens only that one
    [Fact]
    public void ATopicRowScrolledIntoViewOpensOnlyItsOwnTopic()
    {
        Home();
        ContributeEditController edit = EditPage();
        GameHost.Play("OnTopTopicChooseClicked");
        ListView list = Top<TopTopicController>().TopTopicListview;
        ((RectTransform)list.transform).sizeDelta = new Vector2(720, 480);
        // Only rows in view are built, so a 480-high list holds three row objects.
        Assert.True(RunUntil(() => list.ListviewContent.transform.childCount == 3, 2));
        list.mScrollRect.verticalNormalizedPosition = 0.6f;   // the first row out, the fourth (地理) in
        // After the scroll, the third row object shows the fourth topic. The tap must open that
        // topic, not the one the object was first made for.
        GameHost.Play("tap TopicContent 3");
        Host.Frame(0.05f);
        Assert.Equal("地理", Top<SecondTopicController>().txtTopTopic.text);
        Transform seconds = Top<SecondTopicController>().secondClassThemeListview.ListviewContent.transform;
        Assert.True(RunUntil(() => seconds.childCount == 3, 2));
        GameHost.Play("tap TopicContent 1");
        Assert.True(RunUntil(() => TopPage == "ContributeEditPage", 1));
        Assert.Equal("地理", edit.TopTopicNameText.text);
    }

    // the notebook filled with two wrong answers the way a ladder result fills it (ShowResult →
    // ServiceProvider.updateErrorQuestion), then opened from home once it shows both
    errorQuestionController Notebook(out Player me)
    {
        StartSceneController home = Home();
        // These are question ids 1 and 6, in the order a result page records them.
        FightResult.mWrongQuestionIdArray.Add(1L);
        FightResult.mWrongQuestionIdArray.Add(6L);
        home.StartCoroutine(ServiceProvider.updateErrorQuestion(r => { }));
        Player player = Server.State.Find(LightDataRefrence.GetUserId());
        Assert.True(RunUntil(() => player.NoteBook.Count == 2, 1));

        GameHost.Play("onerrorBtnTrapped");
        errorQuestionController page = Top<errorQuestionController>();
        // errorHolderList stays null until the notebook is loaded.
        Assert.True(RunUntil(() => page.errorHolderList != null && page.errorHolderList.Count == 2, 2));
        me = player;
        return page;
    }

    // job 50
    [Fact]
    public void TheNotebookShowsTheWrongAnswersWithTheRightOneMarkedAndRemovesThem()
    {
        Player me;
        errorQuestionController page = Notebook(out me);
        Assert.Equal("人体最大的器官是？", page.errorHolderList[0].question.text);
        // Question 1's right answer is its first option; question 6's is its second.
        Assert.Same(page.spriteRight, page.errorHolderList[0].QuestionBtn[0].sprite);
        Assert.Equal("三角形的内角和是多少度？", page.errorHolderList[1].question.text);
        Assert.Same(page.spriteRight, page.errorHolderList[1].QuestionBtn[1].sprite);

        // The buttons are disabled while the cards move and come back once the move ends.
        GameHost.Play("onNextQuestion");
        Assert.True(RunUntil(() => page.nextButton.interactable, 2));
        // This removes the second card, the one now in view.
        GameHost.Play("onDelete");
        Host.Frame(0.05f);
        Assert.Equal(2, page.ItemScrollRect.transform.childCount);   // the other card moves into its place
        Assert.True(RunUntil(() => page.deleteButton.interactable, 2));
        // Only id 1 is left in the server's notebook.
        Assert.Equal(new long[] { 1 }, me.NoteBook);
        Assert.Equal("人体最大的器官是？", page.errorHolderList.Single().question.text);

        GameHost.Play("onDelete");
        // Removing the last card leaves no cards and shows the empty notice.
        Assert.True(RunUntil(() => page.ItemScrollRect.transform.childCount == 0, 2));
        Assert.Empty(me.NoteBook);
        Assert.True(page.noQuestionAttion.activeSelf);
    }

    // the first of two wrong answers removed: the other one shows, at a scroll position of the cards
    [Fact]
    public void RemovingTheFirstOfTwoWrongAnswersLeavesTheOtherInView()
    {
        Player me;
        errorQuestionController page = Notebook(out me);
        GameHost.Play("onDelete");
        Assert.True(RunUntil(() => page.deleteButton.interactable, 2));
        Assert.Equal(new long[] { 6 }, me.NoteBook);
        Assert.Equal("三角形的内角和是多少度？", page.errorHolderList.Single().question.text);
        // After the removal, the scroll position must stay within the cards' 0..1 range.
        Assert.InRange(page.sRect.horizontalNormalizedPosition, 0f, 1f);
    }

    // job 51
    [Fact]
    public void AnActivityKeepsItsRedDotUntilOpenedInTheWebViewAndIsSharedFromThere()
    {
        Home();
        GameHost.Play("LoadGameCampaionPage");
        Transform rows = Top<GameCampaionController>().GetComponentInChildren<ListView>().ListviewContent.transform;
        Assert.True(RunUntil(() => rows.childCount == 2, 2));
        // The second activity is not yet opened, so it shows its red dot.
        Assert.True(rows.GetChild(1).Find("RedSpot").gameObject.activeSelf);
        GameHost.Play("tap Banner 2");
        Assert.Equal("gameCampaionDeatailPage", TopPage);
        Host.Frame(0.05f);
        WebViewObject web = GameCampaionDetailController.webViewObject;
        // The web view loads the activity's forward_url.
        Assert.Equal((string)Server.State.Activities[1]["forward_url"], web.Url);
        Assert.True(web.Visible);

        GameHost.Play("onShareBtnClicked");
        Assert.True(RunUntil(() => web.Margins[3] > 0, 1));   // room for the share dialog under the page
        GameObject.Find("ShareDialog(Clone)").GetComponent<ShareDialog>().shareByWechatFriend();
        Assert.True(RunUntil(() => AndroidDevice.Toasts.Contains("分享成功"), 1));
        // The bottom margin returns to 0 once the share is done.
        Assert.Equal(0, web.Margins[3]);

        // The first back leaves the detail page, the second the activity list; the list is then
        // reloaded.
        GameHost.Play("onBackBtnClicked");
        GameHost.Play("onBackBtnClicked");
        GameHost.Play("LoadGameCampaionPage");
        rows = Top<GameCampaionController>().GetComponentInChildren<ListView>().ListviewContent.transform;
        Assert.True(RunUntil(() => rows.childCount == 2, 2));
        Assert.True(rows.GetChild(0).Find("RedSpot").gameObject.activeSelf);
        // Only the activity opened in the web view loses its dot.
        Assert.False(rows.GetChild(1).Find("RedSpot").gameObject.activeSelf);
    }

    // job 52: the settings page opens the rule page, the about page and the feedback page
    [Fact]
    public void AboutFollowsTheReviewSwitchAndFeedbackRefusesAnEmptyTextAndSendsARealOne()
    {
        Home();
        // Review status 1 hides the check-update button on the about page.
        Server.State.ReviewStatus = 1;
        GameHost.Play("onShowSettingPage");
        GameHost.Play("onRuleClicked");
        Assert.Equal("SettingRulePage", TopPage);
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "SettingMainPage", 1));
        GameHost.Play("onAboutClicked");
        SettingAboutController about = Top<SettingAboutController>();
        Assert.True(RunUntil(() => !about.btnCheckUpdate.gameObject.activeSelf, 1));
        Assert.Equal("当前版本：1.1.0", about.mAppVersion.text);
        GameHost.Play("onBackClicked");

        GameHost.Play("onFeedbackClicked");
        Host.Frame(0.05f);
        // An empty feedback is refused with a single toast, and nothing is sent.
        GameHost.Play("onFeedBackConmmit");
        Assert.Equal(new[] { "请输入反馈内容" }, AndroidDevice.Toasts);
        GameHost.Play("onFeedBackEditEnd 希望多一些历史题");
        GameHost.Play("onFeedBackConmmit");
        // A sent feedback returns to the settings page.
        Assert.True(RunUntil(() => TopPage == "SettingMainPage", 2));
        Assert.Equal("反馈成功", AndroidDevice.Toasts.Last());
        Assert.Equal("希望多一些历史题", (string)Server.State.Feedbacks.Single()["content"]);
    }

    // the checks before a question is sent, in their order; nothing reaches the server
    [Fact]
    public void SubmittingChecksTheTopicsThenTheQuestionThenAllFourOptions()
    {
        Home();
        ContributeEditController edit = EditPage();
        // A second-level topic cannot be chosen before a first-level one.
        GameHost.Play("OnSecondTopicChooseClicked");
        Assert.Equal("请选择一级主题", GameHost.DialogText());
        GameHost.Play("sure");
        // Committing with no topic is refused first.
        GameHost.Play("OnCommitClicked");
        Assert.Equal("请选择主题", GameHost.DialogText());
        GameHost.Play("sure");

        PickTopics(2, 1);
        GameHost.Play("OnCommitClicked");
        // With topics chosen, the question text is checked next.
        Assert.Equal("请填写题干", GameHost.DialogText());
        GameHost.Play("sure");
        Type(edit.QuestionInputField, "辛亥革命发生在哪一年？");
        Type(edit.AnswerOptionsInput[0], "1911年");
        Type(edit.AnswerOptionsInput[1], "1840年");
        Type(edit.AnswerOptionsInput[2], "1919年");
        GameHost.Play("OnCommitClicked");
        Assert.Equal("每一个选项都要填写\n请补充完整", GameHost.DialogText());
        GameHost.Play("sure");
        // An option of only spaces counts as empty.
        Type(edit.AnswerOptionsInput[3], "   ");
        GameHost.Play("OnCommitClicked");
        Assert.Equal("每一个选项都要填写\n请补充完整", GameHost.DialogText());
        GameHost.Play("sure");

        GameHost.Play("OnImageTogglechoosed True");
        GameHost.Play("OnCommitClicked");
        // Picture mode with no picture chosen is refused last.
        Assert.Equal("请添加图片", GameHost.DialogText());
        // This waits in case any request was started.
        RunUntil(() => false, 0.5f);
        Assert.Empty(Server.State.Contributions);
    }

    // text mode: a question of 50 characters, options of 12; picture mode: 19 and 7
    [Fact]
    public void TextAndPictureModesLimitTheLengthOfTheQuestionAndTheOptions()
    {
        Home();
        ContributeEditController edit = EditPage();
        string question = new string('问', 50);
        Type(edit.QuestionInputField, question);
        Assert.Null(GameHost.DialogText());
        // The 51st character is refused, and the field keeps the first 50.
        Type(edit.QuestionInputField, question + "问");
        Assert.Equal("字数过多", GameHost.DialogText());
        Assert.Equal(question, edit.QuestionInputField.text);
        GameHost.Play("sure");
        Type(edit.AnswerOptionsInput[0], new string('答', 12));
        // Thirteen characters in an option are refused, and the field keeps twelve.
        Type(edit.AnswerOptionsInput[0], new string('答', 13));
        Assert.Equal("选项不能多于12个字", GameHost.DialogText());
        Assert.Equal(new string('答', 12), edit.AnswerOptionsInput[0].text);
        GameHost.Play("sure");

        GameHost.Play("OnImageTogglechoosed True");
        // Switching to picture mode with a 50-character question is refused and clears the
        // question.
        Assert.Equal("字数过多", GameHost.DialogText());
        Assert.Equal("", edit.QuestionInputField.text);
        GameHost.Play("sure");
        Type(edit.QuestionInputField, new string('问', 19));
        Assert.Null(GameHost.DialogText());
        // Nineteen characters fit picture mode; twenty are refused.
        Type(edit.QuestionInputField, new string('问', 20));
        Assert.Equal("字数过多", GameHost.DialogText());
        GameHost.Play("sure");
        // In picture mode an option holds at most 7 characters, so 8 are refused.
        Type(edit.AnswerOptionsInput[1], new string('答', 8));
        Assert.Equal("选项不能多于7个字", GameHost.DialogText());
    }
}
