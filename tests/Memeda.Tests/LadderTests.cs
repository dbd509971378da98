using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 19-25: the ladder match (HighLadderMatchPage, its topic pick, answer and result pages) and its tutorial;
// the other player is the server's robot or another device at the wire
public class LadderTests : GameFixture
{
    // a new player at home, with what else the server holds for it; the ladder tutorial seen
    Player Home(Action<Player> set = null, bool tutorialSeen = true)
    {
        return NewPlayerAtHome(me =>
        {
            // Guide 1 marks the ladder tutorial as seen. Without it, starting a match opens
            // MatchGuider instead.
            if (tutorialSeen) me.GuidesDone.Add(1);
            if (set != null) set(me);
        });
    }


    // from home, a ladder match: the page waits (2055); paired with the other device's player if given
    void Match(Device other = null)
    {
        GameHost.Play("OnStartPkClicked");
        // The other device starts only after this client waits, so it is paired with this client
        // rather than left waiting itself.
        Assert.True(RunUntil(() => Variables.IsFatherUser, 5));
        if (other != null) other.Send(LongConnectionParamsUtils.BuildBattleStartParam(other.User.Id, -1));
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 15));
    }

    // the round's question the question area shows, else null
    static QuestionInfo Shown(ArenaEventController question)
    {
        // Questions are matched by their text, so two questions with the same text would resolve
        // to the first.
        return ArenaRecord.RoundQuestionList.Cast<QuestionInfo>().FirstOrDefault(q => q.question == question.question.text);
    }

    // the answer page's question area while its answers can be tapped, else null
    static ArenaEventController Ready()
    {
        if (TopPage != "HighLadderAnswerPage") return null;
        ArenaEventController question = Top<ArenaGameController>().question.GetComponent<ArenaEventController>();
        // The first answer button is disabled between questions. This keeps a tap from landing on
        // a question that is being replaced.
        return question.answerBtns[0].enabled && Shown(question) != null ? question : null;
    }

    static ArenaEventController Question()
    {
        ArenaEventController question = null;
        Assert.True(RunUntil(() => (question = Ready()) != null, 20));
        return question;
    }

    static QuestionInfo Answer(bool right)
    {
        ArenaEventController question = Question();
        QuestionInfo shown = Shown(question);
        // A wrong tap takes the answer after the right one, wrapping past the fourth, so a right
        // index of 3 taps answerBtns0.
        GameHost.Play("tap answerBtns" + (shown.rightAnswerIndex + (right ? 0 : 1)) % 4);
        return shown;
    }

    // the robot's answers as the server could have sent them: right (1) or wrong (0), by round
    static void RobotAnswers(params string[] rounds)
    {
        // The robot's list is split into three equal rounds: nine answers give three a round,
        // answer i falls in round i / 3, and any answer past the third in a round reuses the
        // round's third letter. Only 'R' counts as right.
        int perRound = ArenaRecord.RobotAnswerList.Count / 3;
        for (int i = 0; i < ArenaRecord.RobotAnswerList.Count; i++)
            ((RobotAnswer)ArenaRecord.RobotAnswerList[i]).RightWrong = rounds[i / perRound][Math.Min(i % perRound, 2)] == 'R' ? 1 : 0;
    }

    // the prices on the three prop buttons
    static string[] Prices(ArenaEventController question) { return question.propTexts.Take(3).Select(t => t.text).ToArray(); }

    // the opponent card the match page shows once paired
    static string OpponentCard(MatchSceneFromChallengeController match)
    {
        Transform panel = match.oLowerPanel.transform;
        return panel.childCount == 0 ? null : panel.GetChild(0).GetComponent<TmplUserInfoController>().txtUserName.text;
    }

    // another device's player at the wire (its own LongConnectionManager): connected and registered on the port
    sealed class Device
    {
        public readonly Player User;
        public readonly string Cid;
        readonly LongConnectionManager connection = new LongConnectionManager();
        readonly List<JsonData> got = new List<JsonData>();

        public Device(Player user, int port)
        {
            User = user;
            connection.Connect(port);
            // Handlers are added before the first message, so the 201 reply cannot be missed. The
            // list is locked because the handlers and the test both touch it.
            foreach (int code in new[] { 201, 204, 205, 207, 210, 211, 212, 214, 219 })
                connection.AddHandler(code, data => { lock (got) got.Add(data); });
            Send(LongConnectionParamsUtils.BuildConnectionParams());
            // The cid from 201 is needed to register, and later to refuse a challenge.
            Cid = Wait(201)["cid"].ToString();
            Send(LongConnectionParamsUtils.BuildRegisterPramas(user.Id, Cid, user.Name, "", 1, "", 0, 0, 0, new int[6]));
            Wait(207);
        }

        public void Send(string message) { connection.Send(message); }

        // the messages of this code got so far
        public List<JsonData> Got(int code) { lock (got) return got.FindAll(d => (int)d["type"] == code); }

        // the n-th message of this code, waiting for it while the game runs
        public JsonData Wait(int code, int n = 1)
        {
            // n counts from 1.
            Assert.True(RunUntil(() => Got(code).Count >= n, 10));
            return Got(code)[n - 1];
        }
    }

    // job 19 (and issue 7's ladder match against a robot): the match spends one stamina, connects on 5001, registers
    // and waits; alone it asks for a robot, with a player waiting the two are paired; the opponent card shows and
    // the topic selection opens
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLadderMatchPairsWithAWaitingPlayerOrElseARobot(bool alone)
    {
        Player me = Home();
        // The other device registers and starts first, so it is the player already waiting.
        Device other = alone ? null : new Device(OtherUser("等待的人"), 5001);
        if (!alone)
        {
            other.Send(LongConnectionParamsUtils.BuildBattleStartParam(other.User.Id, -1));
            // 2055 means it is waiting for an opponent.
            Assert.Equal(2055, (int)other.Wait(205)["errorCode"]);
        }
        GameHost.Play("OnStartPkClicked");
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage", 1));
        MatchSceneFromChallengeController match = Top<MatchSceneFromChallengeController>();
        Assert.True(RunUntil(() => OpponentCard(match) != null, 10));

        Assert.Equal(alone, ArenaRecord.IsRobotMode);
        Player opponent = Server.State.Find(ArenaRecord.OpponentInfo.userId);
        Assert.Equal(alone, opponent.IsRobot);
        Assert.Equal(opponent.Name, OpponentCard(match));
        // The waiting player's second 205 names the player it was paired with.
        if (!alone) Assert.Equal(me.Id, (long)other.Wait(205, 2)["id"]);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 5));
        // A match spends one stamina, from 5 to 4.
        Assert.Equal(4, me.Physical);
    }

    // job 20: the friend challenge from the friend list pushes the challenge and waits on 7001; the friend accepts
    // (the same battle), refuses (the dialog) or the challenger cancels (the finish message, the connection closed:
    // the friend accepting then is told the challenge is over)
    [Theory]
    [InlineData("accept")]
    [InlineData("refuse")]
    [InlineData("cancel")]
    public void AChallengedFriendAcceptsOrRefusesOrTheChallengerCancels(string outcome)
    {
        Player friend = OtherUser("好朋友");
        Player me = Home(p => { p.Friends.Add(friend.Id); friend.Friends.Add(p.Id); });
        GameHost.Play("onShowFriend");
        Assert.True(RunUntil(() => TopPage == "FriendMainPage", 5));
        Top<FriendController>().OnChallengeFriendClicked(friend.Id, friend.Name);
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage" && Variables.IsFatherUser, 5));
        Assert.Contains(Server.State.Pushes, push => (long)push["userId"] == friend.Id && (string)push["msgId"] == "7310");

        Device device = new Device(friend, 7001);
        if (outcome == "accept")
        {
            device.Send(LongConnectionParamsUtils.BuildLadderChallengeStartParam(friend.Id, me.Id));
            Assert.Equal(me.Id, (long)device.Wait(205)["id"]);
            Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 10));
            Assert.Equal(friend.Id, ArenaRecord.OpponentInfo.userId);
            // The challenger's stamina stays at 5 when the challenge is accepted.
            Assert.Equal(5, me.Physical);
        }
        else if (outcome == "refuse")
        {
            device.Send(LongConnectionParamsUtils.BuildRefuseChallengeParam(device.Cid, me.Id));
            Assert.True(RunUntil(() => GameHost.DialogText() != null, 5));
            Assert.Equal("好朋友拒绝了你的挑战，下次再挑战他吧！", GameHost.DialogText());
            GameHost.Play("sure");
            Assert.True(RunUntil(() => TopPage == "FriendMainPage", 5));
        }
        else
        {
            GameHost.Play("onFriendChallengeCancelBySelfClicked");
            Assert.True(RunUntil(() => TopPage == "FriendMainPage", 5));
            // After cancelling, the connection is closed, so a late acceptance gets 2056.
            Assert.True(LongConnectionManager.GetInstance().isClose());
            device.Send(LongConnectionParamsUtils.BuildLadderChallengeStartParam(friend.Id, me.Id));
            Assert.Equal(2056, (int)device.Wait(205)["errorCode"]);
        }
    }

    // job 20, the challenged side: a friend's challenge push reaches the player as a dialog; accepting opens the match
    // page on 7001, paired with the waiting challenger; refusing tells the challenger (219)
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AChallengePushAsksThePlayerWhoAcceptsOrRefuses(bool accept)
    {
        Player friend = OtherUser("好朋友");
        Player me = Home(p => { p.Friends.Add(friend.Id); friend.Friends.Add(p.Id); });
        JObject push = JObject.FromObject(new { userId = me.Id, msgId = "7310", @params = new { username = friend.Name, @params = "0|好朋友|" + friend.Id + "|nil" } });
        // The push is added before the challenger connects, and the dialog comes from this push.
        lock (Server.State) Server.State.Pushes.Add(push);
        Device device = new Device(friend, 7001);
        device.Send(LongConnectionParamsUtils.BuildLadderChallengeStartParam(friend.Id, me.Id));
        // The challenger is waiting before the player ever sees the dialog.
        Assert.Equal(2055, (int)device.Wait(205)["errorCode"]);
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 5));
        Assert.Equal("好朋友向你发起挑战，是否接受？", GameHost.DialogText());
        GameHost.Play(accept ? "sure" : "cancel");
        if (accept)
        {
            Assert.Equal(me.Id, (long)device.Wait(205, 2)["id"]);
            Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 10));
            Assert.Equal(friend.Id, ArenaRecord.OpponentInfo.userId);
        }
        else
        {
            // The refusal reaches the challenger as a 219 carrying 2191.
            Assert.Equal(2191, (int)device.Wait(219)["errorCode"]);
            Assert.Equal("GameMainPage", TopPage);
        }
    }

    // job 21: six topics for the round; buying one costs 20 x (n+1) gold, or a topic card when there is one, and
    // shows on both sides; when the time runs out the round's questions (of the last pick) open the answer page
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BuyingATopicWithGoldOrACardShowsOnBothSidesAndItsQuestionsArrive(bool card)
    {
        Player me = Home(p => { if (card) p.Items[25] = 1; });
        Device other = new Device(OtherUser("对手"), 5001);
        Match(other);
        SelectThemeBehaviourScript page = Top<SelectThemeBehaviourScript>();
        // One frame lets the page fill its topic buttons.
        Host.Frame(0.05f);
        for (int i = 0; i < 6; i++)
            Assert.Equal(((TopicInfo)ArenaRecord.BattleTopics[i]).TopicName, page.TopicButtons[i].GetComponentsInChildren<Text>()[0].text);

        GameHost.Play("TopicClicked 2");
        // The first topic bought costs 20 x 1 gold, or one card when the player has one.
        Assert.Equal(card ? "X 1" : "X 20", page.moneyForTopicTxt.text);
        GameHost.Play("SureToBuyTopic");
        JsonData mine = other.Wait(214);
        Assert.Equal(1, (int)mine["direction"]);
        Assert.Equal(((TopicInfo)ArenaRecord.BattleTopics[2]).TopicId, (int)mine["topicId"]);
        Assert.True(RunUntil(() => card ? me.Items[25] == 0 : me.Money == 480, 10));
        Assert.Equal(card ? 500 : 480, me.Money);

        TopicInfo theirs = (TopicInfo)ArenaRecord.BattleTopics[4];
        other.Send(LongConnectionParamsUtils.BuildTopicSelectGoldParam(theirs.TopicId, theirs.ParentTopicId, ArenaRecord.Cid, 1));
        // The opponent's pick disables its topic button on this side.
        Assert.True(RunUntil(() => !page.TopicButtons[4].enabled && page.TopicButtons[2].enabled, 10));
        GameHost.Play("TopicClicked 1");
        // Two topics are now bought, one on each side, so the next costs 20 x 3 = 60.
        Assert.Equal("X 60", page.moneyForTopicTxt.text);
        GameHost.Play("OnCloseClick");

        Assert.True(RunUntil(() => TopPage == "HighLadderAnswerPage", 10));
        // The questions that arrive are those of the opponent's pick, the last one made.
        Assert.All(ArenaRecord.RoundQuestionList.Cast<QuestionInfo>(), q => Assert.Equal(theirs.TopicName, q.sub_type));
        Assert.Equal(theirs.TopicName, (string)other.Wait(210)["subjectGroup"][0]["topicName"]);
    }

    // job 21 against a player: a topic picked when the time runs out that has no questions (-1) is sent again with
    // another topic, whose questions open the answer page
    [Fact]
    public void ATopicPickWithoutQuestionsIsSentAgainWithAnotherTopic()
    {
        Home();
        Device other = new Device(OtherUser("对手"), 5001);
        Match(other);
        int[] topics = ArenaRecord.BattleTopics.Cast<TopicInfo>().Take(6).Select(t => t.TopicId).ToArray();
        List<Question> removed;
        lock (Server.State)
        {
            removed = Server.State.Questions.FindAll(q => topics.Contains(q.SubTopicId));
            Server.State.Questions.RemoveAll(removed.Contains);
        }
        // With the questions of all six shown topics gone, the server answers -1. They are put
        // back so the pick sent again can find questions.
        Assert.Equal(-1, (int)other.Wait(210)["errorCode"]);
        lock (Server.State) Server.State.Questions.AddRange(removed);
        Assert.True(RunUntil(() => TopPage == "HighLadderAnswerPage", 15));
        // The last 210 is the one that was sent again with another topic.
        JsonData answered = other.Got(210).Last();
        Assert.Equal(0, (int)answered["errorCode"]);
        Assert.All(ArenaRecord.RoundQuestionList.Cast<QuestionInfo>(), q => Assert.Equal((string)answered["subjectGroup"][0]["topicName"], q.sub_type));
    }

    // job 22: faces go to the opponent; each answer's score moves on both screens (a right one 20 + 5 per streak,
    // a wrong one -8); after three rounds the result page opens
    [Fact]
    public void ScoresAndFacesReachTheOpponentAndThreeRoundsEndOnTheResultPage()
    {
        Home();
        Device other = new Device(OtherUser("对手"), 5001);
        Match(other);
        SelectThemeBehaviourScript page = Top<SelectThemeBehaviourScript>();
        Host.Frame(0.05f);
        page.FacePanel.SendMessage("SelectSpriteToShow", 3);
        // The face chosen here reaches the opponent as 212.
        Assert.Equal(3, (int)other.Wait(212)["index"]);
        other.Send(LongConnectionParamsUtils.BuildEmojiParam(5, ArenaRecord.Cid));
        Assert.True(RunUntil(() => GameObject.Find("face5") != null, 10));

        Answer(true);
        Answer(true);
        Answer(false);
        // A right answer scores 20, a second in a row 20 + 5 = 25, and the wrong one that breaks
        // the streak -8.
        Assert.Equal(new[] { 20, 25, -8 }, Enumerable.Range(1, 3).Select(n => (int)other.Wait(204, n)["score"]));
        other.Send(LongConnectionParamsUtils.BuildAnswerScoreParam(other.Cid, 0, 1, 20, ArenaRecord.Cid));
        UserInfoManager heads = Top<ArenaGameController>().headAreaObject.GetComponent<UserInfoManager>();
        // Own score is 20 + 25 - 8 = 37. The opponent's is the single 20 it sent.
        Assert.True(RunUntil(() => heads.selfScoreText.text == "37" && heads.opponentScoreText.text == "20", 10));

        // The long wait covers the timeouts of the rounds left.
        Assert.True(RunUntil(() => TopPage == "HighLadderResultPage", 150));
        FightResult.RoundScore first = FightResult.getRoundScoreOfRoundIndex(0);
        Assert.Equal(37, first.ownSideScore);
        Assert.Equal(20, first.opponentScore);
        Assert.Equal(3, FightResult.getRoundScore().Count);
    }

    // job 23: pass, remove two wrong answers and select the right one use a free card while one is left, else cost
    // their gold (20, 50, 100, doubled per use in the round, on their buttons too); removing two leaves no other prop
    // for the question; with the gold short the button cannot be tapped; the prices start over in the next round
    [Fact]
    public void PropsUseAFreeCardElseGoldAndRefuseWhenTheGoldIsShort()
    {
        Player me = Home(p => p.Items[22] = 1);
        Match();
        ArenaEventController question = Question();
        Assert.Equal(new[] { "20", "50", "100" }, Prices(question));
        string first = question.question.text;
        GameHost.Play("tap propBtns0");
        // The free card pays for the pass, so the gold stays the same and the next question shows.
        Assert.True(RunUntil(() => me.Items[22] == 0 && question.question.text != first, 2));

        question = Question();
        // Each price doubles after a use in the round, even when a free card paid for the pass.
        Assert.Equal(new[] { "40", "100", "200" }, Prices(question));
        GameHost.Play("tap propBtns1");
        // Two of the four answers remain, and the right one is among them.
        Assert.Equal(2, question.answerBtns.Take(4).Count(b => b.gameObject.activeSelf));
        Assert.True(question.answerBtns[Shown(question).rightAnswerIndex].gameObject.activeSelf);
        // With two answers removed, the right-answer prop cannot be tapped, so playing it throws.
        Assert.Throws<InvalidOperationException>(() => GameHost.Play("onSelectRightAnswerClick"));
        Answer(true);

        question = Question();
        // The gold went from 500 to 400 for removing two, so the 400 for the right answer leaves
        // exactly 0.
        Assert.Equal(new[] { "80", "200", "400" }, Prices(question));
        GameHost.Play("tap propBtns2");
        Assert.True(RunUntil(() => me.Money == 0, 2));
        Assert.Equal(0, Variables.UserInfo.money);
        Assert.Equal(3, Variables.usePropCount);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 40));
        // Prices start over in the next round, but with no gold left even the 20 pass cannot be
        // tapped.
        Assert.Equal(new[] { "20", "50", "100" }, Prices(Question()));
        Assert.Throws<InvalidOperationException>(() => GameHost.Play("onPassClick"));
    }

    // job 23: after a pass, the right answer's prop or an answer, the question takes no other tap until the next one
    // shows: no prop is paid again, no answer scores (none shows after a pass), and the next question is the round's second
    [Theory]
    [InlineData("propBtns0", "propBtns0")]
    [InlineData("propBtns0", "right")]
    [InlineData("propBtns2", "propBtns0")]
    [InlineData("right", "propBtns0")]
    public void AfterAPassOrAnAnswerTheQuestionTakesNoOtherTap(string first, string then)
    {
        Home();
        Match();
        ArenaEventController question = Question();
        string right = "answerBtns" + Shown(question).rightAnswerIndex;
        GameHost.Play("tap " + (first == "right" ? right : first));
        GameHost.Play("tap " + (then == "right" ? right : then));
        question = Question();
        // The answer page must now show the round's second question, so the second tap neither
        // scored nor moved past it.
        Assert.Same(ArenaRecord.RoundQuestionList[1], Shown(question));
        // Only the first tap is paid, at the round's first prices: 20 for a pass, 100 for the
        // right answer.
        Assert.Equal(500 - (first == "propBtns0" ? 20 : first == "propBtns2" ? 100 : 0), Variables.UserInfo.money);
        UserInfoManager heads = Top<ArenaGameController>().headAreaObject.GetComponent<UserInfoManager>();
        // A pass shows no score at all. The right answer, by tap or by prop, shows 20.
        Assert.Equal(first == "propBtns0" ? "" : "20", heads.selfScoreText.text);
    }

    // job 24: a won match against a robot: the result, reported to the server (ladder/updateData, ladder/updateRobot,
    // the notebook); adding the opponent as a friend; playing again without stamina, then with it
    [Fact]
    public void TheResultIsReportedAndPlayingAgainTakesStamina()
    {
        Player me = Home();
        Match();
        // Every robot answer is wrong, so the player wins every round.
        RobotAnswers("WWW", "WWW", "WWW");
        Player robot = Server.State.Find(ArenaRecord.OpponentInfo.userId);
        int robotLosses = robot.Total.Lose;
        QuestionInfo wrong = Answer(false);
        Assert.True(RunUntil(() =>
        {
            ArenaEventController question = Ready();
            // The remaining questions are answered right directly through the question area until
            // the result page opens.
            if (question != null) question.onAnswerClicked(Shown(question).rightAnswerIndex);
            return TopPage == "HighLadderResultPage";
        }, 150));
        Assert.True(RunUntil(() => me.Total.Win == 1 && robot.Total.Lose == robotLosses + 1, 2));
        ShowResult result = Top<ShowResult>();
        Assert.Equal(1, result.isWinner);
        Assert.Equal("你赢了", result.reAnimation.result_Text.text);
        // Against the robot the EXP is 3 + 3 x 3 rounds won + 3 for the match = 15.
        Assert.Equal(15, me.Exp);
        Assert.Equal((long)Variables.UserInfo.rankscore, (long)me.RankScore);
        // Only the one question answered wrong goes to the notebook.
        Assert.Equal(new[] { wrong.questionId }, me.NoteBook);

        GameHost.Play("AddNewFriend");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("添加成功", GameHost.DialogText());
        Assert.Contains(robot.Id, me.Friends);
        GameHost.Play("sure");

        // With no stamina, playing again is refused with a dialog. Four stamina is enough to start
        // again.
        me.Physical = 0;
        GameHost.Play("OnPlayerAgain");
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
        Assert.Equal("体力不足，请先去购买体力！", GameHost.DialogText());
        GameHost.Play("cancel");
        me.Physical = 4;
        GameHost.Play("OnPlayerAgain");
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage", 1));
    }

    // job 25: a new player's first ladder match from home is the tutorial, then a real match
    [Fact]
    public void ANewPlayersFirstLadderMatchIsTheTutorialThenARealMatch()
    {
        Player me = Home(tutorialSeen: false);
        GameHost.Play("OnStartPkClicked");
        Assert.True(RunUntil(() => TopPage == "MatchGuider", 1));
        Host.Frame(0.05f);
        GameHost.Play("GotoSelectTopicGuider");
        Assert.Equal("SelectGuide", TopPage);
        Host.Frame(0.05f);
        foreach (string tap in new[] { "disableMask_1", "disableMask_2", "disableMask_3", "TopicGuideClicked", "SureToBuyGuiderTopic" })
            GameHost.Play(tap);
        Assert.True(RunUntil(() => TopPage == "GameGuide", 5));
        Host.Frame(0.05f);
        GameHost.Play("onOutSideAnswerClicked");
        Assert.True(RunUntil(() => Top<gameGuider>().selfScoreText.text == "20", 1));
        GameHost.Play("onMask2Clicked");
        GameHost.Play("gotoMatch");
        Assert.Equal("HighLadderMatchPage", TopPage);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 15));
        Assert.Equal(4, me.Physical);
    }

    // job 17: back home from a ladder result the interstitial shows when the starts' ladder count is 1, 4, 7...
    // (LadderResult2 counts them): after the first result, not after the second
    [Fact]
    public void TheInterstitialComesHomeAfterTheFirstLadderResultOfEachThree()
    {
        Home();
        foreach (bool shown in new[] { true, false })
        {
            Match();
            Question();
            // Leaving mid-question and confirming opens the result page.
            GameHost.Play("back");
            Assert.True(RunUntil(() => GameHost.DialogText() != null, 1));
            GameHost.Play("sure");
            Assert.True(RunUntil(() => TopPage == "HighLadderResultPage", 2));
            // The interstitial does not show on the result page itself.
            Assert.False(Admob.GetInstance().InstlShown);
            GameHost.Play("onGoBackToMainClicked");
            Assert.True(RunUntil(() => TopPage == "GameMainPage", 2));
            // This runs the game for a full second, ignoring the result, to give the interstitial
            // time to show.
            RunUntil(() => false, 1);
            Assert.Equal(shown, Admob.GetInstance().InstlShown);
        }
    }

    // a right answer scores 20 and 5 more for each right answer before it in a row, a wrong one -8, and a round's
    // score does not go below zero; the robot scores alike from its list, each round from that round's part
    [Fact]
    public void AnswersScoreWithStreaksAndTheRobotScoresFromEachRoundsList()
    {
        Home();
        Match();
        RobotAnswers("RRR", "WRR", "RRR");
        Answer(false);
        Answer(true);
        Answer(true);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 40));
        Answer(true);
        Answer(false);
        Answer(true);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 40));
        // Round one is a wrong answer held at 0, then 20 and 25, for 45. Round two is 20, then 12
        // after the wrong one, then 20 again as the streak restarts, for 32.
        Assert.Equal(new[] { 45, 32 }, FightResult.getRoundScore().Cast<FightResult.RoundScore>().Select(r => r.ownSideScore));
        // The robot scores 20 + 25 + 30 = 75 in round one. In round two it scores 0 for the wrong
        // answer, then 20 + 25, for 45.
        Assert.Equal(new[] { 75, 45 }, FightResult.getRoundScore().Cast<FightResult.RoundScore>().Select(r => r.opponentScore));
    }

    // quitting during a round reports the rounds played, this one included, to ladder/updateData as a loss
    [Fact]
    public void QuittingDuringTheSecondRoundReportsBothRoundsPlayed()
    {
        Player me = Home();
        Match();
        Answer(true);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 40));
        Answer(true);
        // The topics are taken before quitting. Two rounds have been played.
        int[] topics = Variables.topicRecord.Cast<TopicRecordInfo>().Select(t => t.ParentTopicId).ToArray();
        GameHost.Play("back");
        Assert.True(RunUntil(() => GameHost.DialogText() == "是否中途离开游戏？", 1));
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "HighLadderResultPage" && me.Total.Lose == 1, 2));
        Assert.Equal(2, topics.Length);
        // Topic ids start at 1, so each is indexed one lower.
        Assert.All(topics, t => Assert.Equal(6, me.TopicScores[t - 1]));
    }

    // ShowResult from the round scores: win, draw or lose (a quit loses); EXP 3, +3 a round won, +3 after a won match,
    // +3 a match won, none for a quit; the rank score moves by the score difference weighted by the rank difference
    // (+100 unless lost or quit); a topic's score 0.7 of the old and 0.3 of the round's; a level up past upEXP
    [Theory]
    [InlineData("60:20 40:50 30:10", true, true, 0, 1, 1160, 15, 1, 25)]
    [InlineData("40:40 40:40 40:40", true, false, 0, 0, 1100, 3, 1, 19)]
    [InlineData("10:30 20:40 0:50", true, false, 0, -1, 928, 3, 1, 10)]
    [InlineData("60:20", false, false, 0, -1, 1032, 0, 1, 25)]
    [InlineData("60:20 40:50 30:10", true, false, 30, 1, 1160, 2, 2, 15)]
    public void TheResultGivesTheOutcomeRankScoreExpAndLevel(string rounds, bool finished, bool wonLastTime, int exp,
        int winner, int rank, int newExp, int level, int science)
    {
        // A quit gives no EXP, and only the rounds played are counted.
        Player other = OtherUser("对手");
        other.RankScore = 1200;
        Player me = Home(p => { p.RankScore = 1000; p.Level = 1; p.Exp = exp; p.TopicScores = new[] { 10, 10, 10, 10, 10, 10 }; });
        // This sets the +3 EXP for a match after a won one.
        Variables.UserInfo.isWinLastTime = wonLastTime;
        ArenaRecord.OpponentInfo = new UserBean { userId = other.Id, name = other.Name, rankscore = 1200, curScores = new int[6] };
        string[] scores = rounds.Split(' ');
        for (int i = 0; i < 3; i++)
        {
            // Rounds use topics 1, 3 and 5, so the first round's topic is the one in curScores[0].
            Variables.topicRecord.Add(new TopicRecordInfo { ParentTopicId = 2 * i + 1, TopicName = "" });
            if (i < scores.Length)
                FightResult.addRoundScore(new FightResult.RoundScore { ownSideScore = int.Parse(scores[i].Split(':')[0]),
                    opponentScore = int.Parse(scores[i].Split(':')[1]), selectQuesType = (QuestionType)(2 * i + 1) });
        }
        LevelIntent intent = new LevelIntent();
        intent.NewPageName = "HighLadderResultPage";
        intent.AddParams("isFinishBattle", finished);
        intent.AddParams("CurrentRound", scores.Length);
        Top<StartSceneController>().StartPage(intent);
        // The rank score changing shows the result has reached the server.
        Assert.True(RunUntil(() => me.RankScore != 1000, 2));

        Assert.Equal(winner, Top<ShowResult>().isWinner);
        Assert.Equal(rank, me.RankScore);
        Assert.Equal(newExp, me.Exp);
        Assert.Equal(newExp, Variables.UserInfo.EXP);
        Assert.Equal(level, me.Level);
        Assert.Equal(science, Variables.UserInfo.curScores[0]);
    }
}
