using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 19-25: the ladder match (HighLadderMatchPage, its topic pick, answer and result pages) and its tutorial;
// the other player is the server's robot or another device at the wire
public class LadderTests : GameFixture
{
    // a new guest with its profile done, at home, with what else the server holds for it; the ladder tutorial seen
    Player Home(Action<Player> set = null, bool tutorialSeen = true)
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginSure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        Player me = Server.State.Find(LightDataRefrence.GetUserId());
        me.ProfileDone = true;
        if (tutorialSeen) me.GuidesDone.Add(1);
        if (set != null) set(me);
        Restart();
        Assert.True(RunUntil(() => TopPage == "GameMainPage" && Variables.UserInfo.userId == me.Id, 5));
        return me;
    }

    // another user, known to the server
    Player User(string name)
    {
        lock (Server.State)
        {
            Player p = Server.State.NewUser(0);
            p.Name = name;
            p.ProfileDone = true;
            return p;
        }
    }

    // from home, a ladder match: the page waits (2055); paired with the other device's player if given
    void Match(Device other = null)
    {
        GameHost.Play("OnStartPkClicked");
        Assert.True(RunUntil(() => Variables.IsFatherUser, 5));
        if (other != null) other.Send(LongConnectionParamsUtils.BuildBattleStartParam(other.User.Id, -1));
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 15));
    }

    // the question on the answer page, once its answers can be tapped
    static ArenaEventController Question()
    {
        ArenaEventController question = null;
        Assert.True(RunUntil(() => TopPage == "HighLadderAnswerPage" && (question = Top<ArenaGameController>().question.GetComponent<ArenaEventController>()).answerBtns[0].enabled
            && ArenaRecord.RoundQuestionList.Cast<QuestionInfo>().Any(q => q.question == question.question.text), 20));
        return question;
    }

    static int RightAnswer(ArenaEventController question)
    {
        return ArenaRecord.RoundQuestionList.Cast<QuestionInfo>().First(q => q.question == question.question.text).rightAnswerIndex;
    }

    static void Answer(bool right)
    {
        ArenaEventController question = Question();
        question.onAnswerClicked((RightAnswer(question) + (right ? 0 : 1)) % 4);
    }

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
            foreach (int code in new[] { 201, 204, 205, 207, 210, 211, 212, 214, 219 })
                connection.AddHandler(code, data => { lock (got) got.Add(data); });
            Send(LongConnectionParamsUtils.BuildConnectionParams());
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
        Device other = alone ? null : new Device(User("等待的人"), 5001);
        if (!alone)
        {
            other.Send(LongConnectionParamsUtils.BuildBattleStartParam(other.User.Id, -1));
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
        if (!alone) Assert.Equal(me.Id, (long)other.Wait(205, 2)["id"]);
        Assert.True(RunUntil(() => TopPage == "HighLadderSelectTopicPage", 5));
        Assert.Equal(4, me.Physical);
    }

    // job 20: the friend challenge from the friend list pushes the challenge and waits on 7001; the friend accepts
    // (the same battle), refuses (the dialog) or the challenger cancels (the finish message, the connection closed)
    [Theory]
    [InlineData("accept")]
    [InlineData("refuse")]
    [InlineData("cancel")]
    public void AChallengedFriendAcceptsOrRefusesOrTheChallengerCancels(string outcome)
    {
        Player friend = User("好朋友");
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
            Assert.True(LongConnectionManager.GetInstance().isClose());
            device.Send(LongConnectionParamsUtils.BuildLadderChallengeStartParam(friend.Id, me.Id));
            Assert.Equal(2055, (int)device.Wait(205)["errorCode"]);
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
        Device other = new Device(User("对手"), 5001);
        Match(other);
        SelectThemeBehaviourScript page = Top<SelectThemeBehaviourScript>();
        Host.Frame(0.05f);
        for (int i = 0; i < 6; i++)
            Assert.Equal(((TopicInfo)ArenaRecord.BattleTopics[i]).TopicName, page.TopicButtons[i].GetComponentsInChildren<Text>()[0].text);

        GameHost.Play("TopicClicked 2");
        Assert.Equal(card ? "X 1" : "X 20", page.moneyForTopicTxt.text);
        GameHost.Play("SureToBuyTopic");
        JsonData mine = other.Wait(214);
        Assert.Equal(1, (int)mine["direction"]);
        Assert.Equal(((TopicInfo)ArenaRecord.BattleTopics[2]).TopicId, (int)mine["topicId"]);
        Assert.True(RunUntil(() => card ? me.Items[25] == 0 : me.Money == 480, 2));
        Assert.Equal(card ? 500 : 480, me.Money);

        TopicInfo theirs = (TopicInfo)ArenaRecord.BattleTopics[4];
        other.Send(LongConnectionParamsUtils.BuildTopicSelectGoldParam(theirs.TopicId, theirs.ParentTopicId, ArenaRecord.Cid, 1));
        Assert.True(RunUntil(() => !page.TopicButtons[4].enabled && page.TopicButtons[2].enabled, 2));
        GameHost.Play("TopicClicked 1");
        Assert.Equal("X 60", page.moneyForTopicTxt.text);
        GameHost.Play("OnCloseClick");

        Assert.True(RunUntil(() => TopPage == "HighLadderAnswerPage", 10));
        Assert.All(ArenaRecord.RoundQuestionList.Cast<QuestionInfo>(), q => Assert.Equal(theirs.TopicName, q.sub_type));
        Assert.Equal(theirs.TopicName, (string)other.Wait(210)["subjectGroup"][0]["topicName"]);
    }

    // job 22: faces go to the opponent; each answer's score moves on both screens (a right one 20 + 5 per streak,
    // a wrong one -8); after three rounds the result page opens
    [Fact]
    public void ScoresAndFacesReachTheOpponentAndThreeRoundsEndOnTheResultPage()
    {
        Home();
        Device other = new Device(User("对手"), 5001);
        Match(other);
        SelectThemeBehaviourScript page = Top<SelectThemeBehaviourScript>();
        Host.Frame(0.05f);
        page.FacePanel.SendMessage("SelectSpriteToShow", 3);
        Assert.Equal(3, (int)other.Wait(212)["index"]);
        other.Send(LongConnectionParamsUtils.BuildEmojiParam(5, ArenaRecord.Cid));
        Assert.True(RunUntil(() => GameObject.Find("face5") != null, 2));

        Answer(true);
        Answer(true);
        Answer(false);
        Assert.Equal(new[] { 20, 25, -8 }, Enumerable.Range(1, 3).Select(n => (int)other.Wait(204, n)["score"]));
        other.Send(LongConnectionParamsUtils.BuildAnswerScoreParam(other.Cid, 0, 1, 20, ArenaRecord.Cid));
        UserInfoManager heads = Top<ArenaGameController>().headAreaObject.GetComponent<UserInfoManager>();
        Assert.True(RunUntil(() => heads.selfScoreText.text == "37" && heads.opponentScoreText.text == "20", 2));

        Assert.True(RunUntil(() => TopPage == "HighLadderResultPage", 150));
        FightResult.RoundScore first = FightResult.getRoundScoreOfRoundIndex(0);
        Assert.Equal(37, first.ownSideScore);
        Assert.Equal(20, first.opponentScore);
        Assert.Equal(3, FightResult.getRoundScore().Count);
    }

    // job 23: pass, remove two wrong answers and select the right one use a free card while one is left, else cost
    // their gold (20, 50, 100, doubled per use in the round), and do nothing when the gold is short
    [Fact]
    public void PropsUseAFreeCardElseGoldAndRefuseWhenTheGoldIsShort()
    {
        Player me = Home(p => p.Items[22] = 1);
        Match();
        ArenaEventController question = Question();
        string first = question.question.text;
        question.onPassClick();
        Assert.True(RunUntil(() => me.Items[22] == 0 && question.question.text != first, 2));

        question = Question();
        question.onRemoveTwoWrongAnswersClick();
        Assert.Equal(2, question.answerBtns.Take(4).Count(b => b.gameObject.activeSelf));
        Assert.True(question.answerBtns[RightAnswer(question)].gameObject.activeSelf);
        question.onSelectRightAnswerClick();
        Assert.True(RunUntil(() => me.Money == 0, 2));
        Assert.Equal(0, Variables.UserInfo.money);

        question = Question();
        string last = question.question.text;
        question.onPassClick();
        RunUntil(() => false, 1);
        Assert.Equal(last, question.question.text);
        Assert.Equal(3, Variables.usePropCount);
    }
}
