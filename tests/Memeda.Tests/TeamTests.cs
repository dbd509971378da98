using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// issue 13, jobs 26-34: the team battle from the home page (rooms, friend challenge, matchmaking on 6001, six
// rounds, result, running and finished battles, detail, tutorial); issue 7's team half: two devices paired
public class TeamTests : GameFixture
{
    /// <summary>
    /// Read from the server state on each use, so changes made by the server are seen.
    /// </summary>
    Player Me { get { return Server.State.Find(Variables.UserInfo.userId); } }

    // the home page's room choice, for a player who has had the tutorial
    void Rooms(int stamina = 5)
    {
        NewPlayerAtHome(me => me.Physical = stamina);
        // Guide 2 marked done, so the room choice opens instead of the tutorial.
        Me.GuidesDone.Add(2);
        GameHost.Play("onExportChallengeClicked");
        Assert.True(RunUntil(() => TopPage == "TeamBattleExportChallengePage", 5));
        // One frame runs the page's Start.
        Host.Frame(0.05f);
    }

    // the page opened, its Start run
    static void Open(string page)
    {
        // On failure the message gives the page actually on top.
        Assert.True(RunUntil(() => TopPage == page, 5), TopPage);
        Host.Frame(0.05f);
    }

    // another device's player on the team battle port, at the wire: connect, register, start; on its room, done
    static LongConnectionManager Rival(long userId, int examType, Action<long> onRoom)
    {
        LongConnectionManager rival = new LongConnectionManager();
        string cid = null;
        // The 201 message gives the connection id; registering needs it.
        rival.AddHandler(201, d => { cid = d["cid"].ToString(); rival.Send(LongConnectionParamsUtils.BuildRegisterPramas(cid, userId, "对手")); });
        rival.AddHandler(207, d => rival.Send(LongConnectionParamsUtils.BuildBattleStartParam("对手", userId, examType)));
        rival.AddHandler(205, d =>
        {
            // A room reply with an error is ignored; onRoom runs only for a real room.
            if ((int)d["errorCode"] != 0) return;
            onRoom(long.Parse(d["roomId"].ToString()));
            // The rival finishes at once, so it never holds the battle open.
            rival.Send(LongConnectionParamsUtils.BuildBattleFinishParam(cid, userId, "对手"));
        });
        // The handlers are added before Connect, so no early message goes unhandled.
        rival.Connect(6001);
        rival.Send(LongConnectionParamsUtils.BuildConnectionParams());
        return rival;
    }

    // 学霸场 against a rival, to the answer page
    TeamBattleQuestionController Battle()
    {
        Rooms();
        return Rematch();
    }

    TeamBattleQuestionController Rematch()
    {
        GameHost.Play("OnSuperScholarChoosed");
        Open("TeamBattleMatchPage");
        // The rival comes after the match page opened, so the player is already waiting when the
        // pairing happens.
        Rival(Server.State.NewUser(1).Id, 0, room => { });
        Open("TeamBattleAnswerPage");
        return Top<TeamBattleQuestionController>();
    }

    static TeamBattleAnswerController Answers(TeamBattleQuestionController battle)
    {
        return battle.AnswerContentObject.GetComponent<TeamBattleAnswerController>();
    }

    // the question on show answered right or wrong, and its answer's 0.6 s
    void Answer(TeamBattleAnswerController answers, bool right)
    {
        // The right index comes from the server's question. A wrong answer is the next index mod
        // 4; for example, 3 gives 0.
        int index = Server.State.Questions.First(q => q.Title == answers.QuextionText.text).Answer;
        GameHost.Play("tap answerBtns" + (right ? index : (index + 1) % 4));
        // 0.7 s covers the answer's 0.6 s display.
        RunUntil(() => false, 0.7f);
    }

    static List<Transform> Rows(GameObject list)
    {
        return list.GetComponent<ListView>().ListviewContent.transform.Cast<Transform>().Where(r => r.name == "ItemPrefab(Clone)").ToList();
    }

    static string Text(Transform row, string path) { return row.Find(path).GetComponent<Text>().text; }

    // the player taps the row: the n-th showing row of its list
    static void Tap(Transform row) { GameHost.Play("tap ItemPrefab " + (row.parent.Cast<Transform>().Where(r => r.name == row.name).ToList().IndexOf(row) + 1)); }

    // from home, the running battles page's rows once it lists this many
    static List<Transform> RunningBattles(int count)
    {
        GameHost.Play("ShowTeamBattleRunning");
        Open("TeamBattleRunningPage");
        BattleUnderwayController running = Top<BattleUnderwayController>();
        Assert.True(RunUntil(() => Rows(running.BattleListObject).Count == count, 5));
        return Rows(running.BattleListObject);
    }

    List<Player> Friends(int count)
    {
        // Each friend is a new user, and the friendship is set both ways.
        List<Player> friends = Enumerable.Range(0, count).Select(i => Server.State.NewUser(1)).ToList();
        foreach (Player f in friends)
        {
            Me.Friends.Add(f.Id);
            f.Friends.Add(Me.Id);
        }
        return friends;
    }

    // a battle of the player and robots, finished unless the player has no score yet
    TeamBattle Exam(int type, int? myScore, params int[] robotScores)
    {
        // Robots are the players with ids under 10000. If fewer exist than scores given, the loop
        // uses only robots.Length.
        long[] robots = Server.State.Players.Keys.Where(id => id < 10000).Take(robotScores.Length).ToArray();
        TeamBattle b = Server.State.CreateTeamBattle(Server.State.NewId(), type, new[] { Me.Id }.Concat(robots).ToList());
        for (int i = 0; i < robots.Length; i++) b.Scores[robots[i]] = robotScores[i];
        // A null score leaves the player without a score, so the battle stays running.
        if (myScore != null) b.Scores[Me.Id] = myScore.Value;
        // Tick lets the server update the battle's state after the scores.
        Server.State.Tick();
        return b;
    }

    // job 26
    [Fact]
    public void ARoomWithEnoughStaminaOpensTheMatchElseTheDialogLeadsToTheStaminaShop()
    {
        // With stamina 2 the first room opens and the second shows the buy dialog.
        Rooms(2);
        ExpertChallengeController rooms = Top<ExpertChallengeController>();
        GameHost.Play("OnLearnGodChoosed");
        Open("TeamBattleMatchPage");
        Assert.Equal(1, GameHost.Top().GetParams("examine_status"));
        GameHost.Play("OnBackClicked");
        Open("TeamBattleExportChallengePage");

        GameHost.Play("OnProfessorChoosed");
        Assert.True(RunUntil(() => rooms.PowerBuyDialog.activeSelf, 5));
        Assert.Equal("TeamBattleExportChallengePage", TopPage);
        GameHost.Play("onDialogSure");
        Open("PowerShopPage");
        // The stamina shop opens with type 0.
        Assert.Equal(0, GameHost.Top().GetParams("type"));
    }

    // job 27, and job 28's friend challenge: the invited friends are members of its battle, which runs until they play
    [Fact]
    public void InvitedFriendsGetTheChallengeRoomsInvitationAndJoinItsBattle()
    {
        NewPlayerAtHome();
        List<Player> friends = Friends(2);
        GameHost.Play("onFriendsChallegeClicked");
        Open("TeamBattleInviteFriendsPage");
        InviteFriendsController invite = Top<InviteFriendsController>();
        Assert.True(RunUntil(() => Rows(invite.FriendListArea).Count == 2, 5));
        List<Transform> rows = Rows(invite.FriendListArea);
        Assert.Equal(friends.Select(f => f.Name), rows.Select(r => Text(r, "TeamBattleChallengeInfoArea/InviteFriendName")));
        Assert.False(invite.challenge.interactable);
        Assert.Throws<InvalidOperationException>(() => GameHost.Play("ChooseChallengers"));   // no friend ticked

        rows.ForEach(Tap);
        Assert.True(invite.challenge.interactable);
        GameHost.Play("tap challenge");
        Assert.Equal("TeamBattleMatchPage", TopPage);
        Assert.Equal(friends.Select(f => f.Id), (long[])GameHost.Top().GetParams("friendId_list"));
        Open("TeamBattleAnswerPage");
        TeamBattle room = Server.State.TeamBattles[TeamBattleRecord.CurrentRoomId];
        // A friend challenge's battle has exam type 3.
        Assert.Equal(3, room.ExamType);
        Newtonsoft.Json.Linq.JObject push = Server.State.Pushes.Single();
        Assert.Equal(friends.Select(f => f.Id), push["bachUsersId"].Select(id => (long)id));
        // The invitation carries "1|name|user id|exam id".
        Assert.Equal("1|新玩家|" + Me.Id + "|" + room.ExamId, (string)push["params"]["params"]);

        // the challenger leaves early: the battle runs on, the invited friends in it without a score
        GameHost.Play("back");
        Host.Frame(0.05f);
        // "sure" confirms leaving, which sends the score.
        GameHost.Play("sure");
        Assert.True(RunUntil(() => room.Scores.ContainsKey(Me.Id), 2));
        GameHost.Play("back");
        Open("GameMainPage");
        List<Transform> battles = RunningBattles(1);
        // A fresh battle shows its full 10 minutes.
        Assert.Equal(new[] { "挑战好友", "剩余时间：10分钟" }, new[] { Text(battles[0], "TeamBattleUnderwayName"), Text(battles[0], "TeamBattleUnderwayRestTime") });
        Tap(battles[0]);
        Open("TeamBattleDetailPage");
        BattleDetailPageController detail = Top<BattleDetailPageController>();
        Assert.True(RunUntil(() => Rows(detail.ListviewAreaObject).Count == 3, 5));
        // The invited friends are in the battle with score 0, listed after the first row.
        Assert.Equal(friends.Select(f => f.Name + " 0"), Rows(detail.ListviewAreaObject).Skip(1).Select(r => Text(r, "TeamBattleDetailName") + " " + Text(r, "TeamBattleDetailScore")));
        Assert.Equal("正在进行", detail.DetailPageTitle.text);
    }

    // job 28 (and issue 7: two devices paired on 6001, the first through the pages' own handlers)
    [Fact]
    public void MatchmakingWaitsAgainThenPairsTwoPlayersAndSpendsTheStamina()
    {
        Rooms();
        GameHost.Play("OnSuperScholarChoosed");
        Open("TeamBattleMatchPage");
        // With no opponent, the dialog asking to keep waiting comes within 31 s.
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 31));
        Assert.Equal("小伙伴可能在吃饭。。睡觉。。打豆豆。。。要继续等待吗？", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.Null(GameHost.DialogText());

        long rivalRoom = 0;
        Player other = Server.State.NewUser(1);
        Rival(other.Id, 0, room => rivalRoom = room);
        Open("TeamBattleAnswerPage");
        Assert.Equal(rivalRoom, TeamBattleRecord.CurrentRoomId);
        Assert.Equal(new[] { Me.Id, other.Id }, Server.State.TeamBattles[rivalRoom].Members);
        // Pairing spends one stamina on the server, 5 to 4, and the client follows.
        Assert.True(RunUntil(() => Me.Physical == 4, 1));
        Assert.Equal(4, Variables.UserInfo.physical);
    }

    // job 29
    [Fact]
    public void SixRoundsOfTwentyTwoSecondsFromTheServersQuestionsThenTheResult()
    {
        TeamBattleQuestionController battle = Battle();
        TeamBattleAnswerController answers = Answers(battle);
        TeamBattleAnswerHeadController head = battle.HeadObject.GetComponent<TeamBattleAnswerHeadController>();
        for (int round = 1; round <= 6; round++)
        {
            Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
            // Each round is timed from when its questions show.
            float start = Time.time;
            Host.Frame(0.05f);
            Assert.Contains(Server.State.Questions, q => q.TopicId == round && q.Title == answers.QuextionText.text);
            if (round == 1)
            {
                Answer(answers, true);
                Answer(answers, true);
                Answer(answers, false);
                // One wrong answer gives 37: 20 + (20 + 5) - 8.
                Assert.Equal("37", head.PlayerScoreText.text);   // +20, +20+5, -8
            }
            // !battle holds once the controller is destroyed at the last round; each round gets up
            // to 23 s.
            Assert.True(RunUntil(() => !battle || battle.RoundCount > round, 23));
            // A round lasts 21 to 22 s.
            Assert.InRange(Time.time - start, 20.9f, 22.1f);
        }
        Assert.Equal("TeamBattleResultPage", TopPage);
    }

    // job 29: back after just the round's time left away, the battle is left as after a longer time
    [Fact]
    public void AwayForJustTheRoundsTimeLeftTheBattleIsLeft()
    {
        TeamBattleQuestionController battle = Battle();
        TeamBattleAnswerHeadController head = battle.HeadObject.GetComponent<TeamBattleAnswerHeadController>();
        // Rest time "1" means about one second of the round is left.
        Assert.True(RunUntil(() => head.RestTimeText.text == "1", 25));
        Host.Pause(true);
        // The pause sleeps 1.3 s of wall time, more than the second left, so the round runs out
        // while the game is away.
        System.Threading.Thread.Sleep(1300);
        Host.Pause(false);
        Assert.True(RunUntil(() => GameHost.DialogText() != null, 2));
        Assert.Equal("由于您中途离开了团战, 即将退出", GameHost.DialogText());
    }

    // job 29: the network down when a round's questions are due and back within five seconds, the round comes
    [Fact]
    public void TheNetworkBackWithinFiveSecondsTheRoundComes()
    {
        TeamBattleQuestionController battle = Battle();
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        AndroidDevice.NetworkAvailable = false;
        // The network goes down as round 2 becomes due, and stays down 2 s more.
        Assert.True(RunUntil(() => battle.RoundCount == 2, 23));
        RunUntil(() => false, 2);
        AndroidDevice.NetworkAvailable = true;
        // Back within five seconds, the round's questions must still come.
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 6));
    }

    // job 30
    [Fact]
    public void TheResultShowsEachRoundAndTheTotalsSendsTheScoreAndOpensTheRank()
    {
        TeamBattleQuestionController battle = Battle();
        long room = TeamBattleRecord.CurrentRoomId;
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        Host.Frame(0.05f);
        Answer(Answers(battle), true);
        // 160 s covers six rounds of about 22 s each (132 s).
        Assert.True(RunUntil(() => TopPage == "TeamBattleResultPage", 160));
        // 4 s for the result page's counting to finish.
        RunUntil(() => false, 4);
        TeamBattleResultController result = Top<TeamBattleResultController>();

        Assert.Equal(new[] { "20", "0", "0", "0", "0", "0" }, result.Score.Select(t => t.text));
        Assert.Equal(new[] { "1", "0" }, new[] { result.RightAnswerCount[0].text, result.WrongAnswerCount[0].text });
        Assert.Equal(1f, result.RightBarObjects[0].transform.localScale.x);
        Assert.Equal(0.5f, result.RightBarObjects[1].transform.localScale.x);
        Assert.Equal(new[] { "20", "1", "0" }, new[] { result.TotalScoreText.text, result.TotalRightAnswer.text, result.TotalWrongAnswer.text });
        // The server holds the one right answer's 20.
        Assert.Equal(20, Server.State.TeamBattles[room].Scores[Me.Id]);

        GameHost.Play("CheckRank");
        Open("TeamBattleDetailPage");
        Assert.Equal(room, GameHost.Top().GetParams("examine_id"));
        Assert.Equal("学霸场", Top<BattleDetailPageController>().BattleName.text);
    }

    // job 31
    [Fact]
    public void RunningBattlesShowTheirNameTimeLeftOrWaitingAndStartAndOpenTheirDetail()
    {
        NewPlayerAtHome();
        TeamBattle waiting = Exam(3, null);
        // Eleven minutes old, past the 10-minute window, so the row shows waiting instead of the
        // time left.
        waiting.CreateTime -= 11 * 60 * 1000;
        TeamBattle fresh = Exam(1, null, 300);
        List<Transform> rows = RunningBattles(2);

        // The newer battle is listed first.
        Assert.Equal(new[] { "学神场", "剩余时间：10分钟", "开始时间:" + Methods.FormatTimeByMillisecond(fresh.CreateTime) },
            new[] { "TeamBattleUnderwayName", "TeamBattleUnderwayRestTime", "TeamBattleUnderwayCreateTime" }.Select(p => Text(rows[0], p)));
        Assert.Equal(new[] { "挑战好友", "等待答题中的小伙伴" }, new[] { Text(rows[1], "TeamBattleUnderwayName"), Text(rows[1], "TeamBattleUnderwayRestTime") });

        Tap(rows[1]);
        Open("TeamBattleDetailPage");
        Assert.Equal(waiting.ExamId, GameHost.Top().GetParams("examine_id"));
        Assert.True(Top<BattleDetailPageController>().BattleWaitOpponent.activeSelf);
    }

    // job 32
    [Fact]
    public void FinishedBattlesShowTheRankAndNewOnesTappedAreReviewedAndPickedOnesDeleted()
    {
        NewPlayerAtHome();
        TeamBattle second = Exam(0, 200, 300, 100);
        TeamBattle first = Exam(2, 400, 300);
        // The second battle is made 1 s older, so the first is listed first.
        second.CreateTime -= 1000;
        GameHost.Play("ShowTeamBattleFinished");
        Open("TeamBattleFinishPage");
        TeamBattleFinishController finished = Top<TeamBattleFinishController>();
        Assert.True(RunUntil(() => Rows(finished.BattleListObject).Count == 2, 5));
        List<Transform> rows = Rows(finished.BattleListObject);
        // First: own 400 against 300, so 1/2. Second: own 200 among 300 and 100, so 2/3.
        Assert.Equal(new[] { "叫兽场", "排名：1/2" }, new[] { Text(rows[0], "TeamBattleFinishName"), Text(rows[0], "TeamBattleFinishRank") });
        Assert.Equal("排名：2/3", Text(rows[1], "TeamBattleFinishRank"));
        // The point marks a finished battle not yet reviewed.
        Assert.True(rows[0].Find("TeamBattleFinishPoint").gameObject.activeSelf);

        Tap(rows[0]);
        Open("TeamBattleDetailPage");
        Assert.Equal(1, GameHost.Top().GetParams("record_type"));
        Assert.Contains(Me.Id, first.Reviewed);
        Assert.False(rows[0].Find("TeamBattleFinishPoint").gameObject.activeSelf);
        GameHost.Play("back");
        Open("TeamBattleFinishPage");

        // The first onDelete enters delete mode; the tap picks a row; the second onDelete deletes
        // the picks.
        GameHost.Play("onDelete");
        Tap(rows[1]);
        GameHost.Play("onDelete");
        Assert.True(RunUntil(() => second.Deleted.Contains(Me.Id), 1));
        Assert.Equal(new[] { "叫兽场" }, Rows(finished.BattleListObject).Select(r => Text(r, "TeamBattleFinishName")));
    }

    // job 33
    [Fact]
    public void AFinishedBattlesDetailRanksTheRecordsMarksTheOwnAndGivesTheAwardOnce()
    {
        NewPlayerAtHome();
        Exam(0, 300, 500, 100);
        GameHost.Play("ShowTeamBattleFinished");
        Open("TeamBattleFinishPage");
        TeamBattleFinishController finished = Top<TeamBattleFinishController>();
        Assert.True(RunUntil(() => Rows(finished.BattleListObject).Count == 1, 5));
        Tap(Rows(finished.BattleListObject)[0]);
        Open("TeamBattleDetailPage");
        BattleDetailPageController detail = Top<BattleDetailPageController>();
        Assert.True(RunUntil(() => Rows(detail.ListviewAreaObject).Count == 3, 5));

        List<Transform> rows = Rows(detail.ListviewAreaObject);
        // Sorted by score; only the own row is in the highlight colour.
        Assert.Equal(new[] { "500", "<color=#fca22a>300</color>", "100" }, rows.Select(r => Text(r, "TeamBattleDetailScore")));
        Assert.Equal("<color=#fca22a>2</color>", Text(rows[1], "TeamBattleDetailOrder"));
        Assert.Equal("<color=#fca22a>新玩家</color>", Text(rows[1], "TeamBattleDetailName"));
        Assert.True(detail.ReceiveAwardBtnObject.activeSelf);

        GameHost.Play("OnReceiveAward");
        Assert.Equal("$100", detail.AwardGoldCountText.text);
        // The award of 100 reaches the server, bringing the player's gold to 600.
        Assert.True(RunUntil(() => Me.Money == 600, 1));
        Assert.False(detail.ReceiveAwardBtnObject.activeSelf);
        Assert.True(detail.ReceivedAwardBtnObject.activeSelf);
        // The award area hides by itself within 6 s.
        Assert.True(RunUntil(() => !detail.AwardAreaObject.activeSelf, 6));
    }

    // job 33: a running battle's countdown, then waiting for the room to close
    [Fact]
    public void ARunningBattlesDetailCountsDownThenShowsTheRoomClosed()
    {
        NewPlayerAtHome();
        TeamBattle exam = Exam(0, null, 300);
        // 3 s of the 10 minutes left, so the countdown reads "00:0" followed by a single digit.
        exam.CreateTime -= (10 * 60 - 3) * 1000;
        Tap(RunningBattles(1)[0]);
        Open("TeamBattleDetailPage");
        BattleDetailPageController detail = Top<BattleDetailPageController>();
        Assert.True(RunUntil(() => detail.RestTimeText.gameObject.activeSelf, 1));
        Assert.Contains("00:0", detail.RestTimeText.text);

        // After the countdown the page waits for the room to close.
        Assert.True(RunUntil(() => detail.BattleWaitOpponent.activeSelf, 4));
        Assert.Equal("正在进行", detail.DetailPageTitle.text);
        exam.Scores[Me.Id] = 100;
        // Up to 200 s for the server to close the room once the own score is in.
        Assert.True(RunUntil(() => detail.CommonBattleState.gameObject.activeSelf, 200));
        Assert.Equal("已完成", detail.DetailPageTitle.text);
    }

    // job 33: a running battle's detail opened after its countdown, waiting or not as the list last showed it, learns when the room closes
    [Fact]
    public void ARunningBattlesDetailOpenedAfterItsCountdownShowsTheRoomClosed()
    {
        NewPlayerAtHome();
        TeamBattle waiting = Exam(0, null, 300);
        waiting.CreateTime -= 11 * 60 * 1000;
        TeamBattle ending = Exam(1, null, 300);
        ending.CreateTime -= (10 * 60 - 30) * 1000;
        foreach (TeamBattle exam in new[] { waiting, ending })
        {
            List<Transform> rows = RunningBattles(exam == waiting ? 2 : 1);
            ending.CreateTime -= exam == ending ? 60 * 1000 : 0;   // its countdown over since the list showed it
            Tap(rows.Last());
            Open("TeamBattleDetailPage");
            BattleDetailPageController detail = Top<BattleDetailPageController>();
            Assert.True(RunUntil(() => detail.BattleWaitOpponent.activeSelf, 2));
            exam.Scores[Me.Id] = 100;
            Assert.True(RunUntil(() => detail.CommonBattleState.gameObject.activeSelf, 200));
            GameHost.Play("back");
            Open("TeamBattleRunningPage");
            GameHost.Play("back");
            Open("GameMainPage");
        }
    }

    // job 34
    [Fact]
    public void TheTeamTutorialEndsOnTheRoomChoiceAndComesOnce()
    {
        NewPlayerAtHome();
        GameHost.Play("onExportChallengeClicked");
        Open("TeamBattleGuide");
        GameHost.Play("OnSuperScholarChoosed");
        Open("TeamBattleMatchGuide");
        Open("TeamGameGuider");
        GameHost.Play("onOutSideAnswerClicked");
        // 1.1 s for the tutorial answer's display to end.
        RunUntil(() => false, 1.1f);
        teamGameGuider game = Top<teamGameGuider>();
        Assert.Equal("20", game.selfScoreText.text);
        // The tutorial's opponent bar ends at scale 0.
        Assert.Equal(0f, game.scoreRatioObject.GetComponent<ScoreRatioBarChange>().mOpponentObject.transform.localScale.x);
        GameHost.Play("onMask2Clicked");
        Open("TeamResultGuider");
        RunUntil(() => false, 4);
        Assert.Equal("15", Top<teamResultGuider>().TotalRightAnswer.text);
        GameHost.Play("gotoRank");
        Open("TeamBattleDetailGuider");
        GameHost.Play("OnReceiveAward");
        Assert.Equal("$100", Top<teamDetailGuider>().AwardGoldCountText.text);
        RunUntil(() => false, 5);
        GameHost.Play("gotoTeamBattle");
        Open("TeamBattleExportChallengePage");

        GameHost.Play("back");
        Open("GameMainPage");
        // The tutorial came once; the second visit opens the room choice directly.
        GameHost.Play("onExportChallengeClicked");
        Open("TeamBattleExportChallengePage");
    }

    // rules: the rounds kept by TeamBattleRecord, played out or left early
    [Fact]
    public void TeamBattleRecordKeepsSixRoundsAndLeavingFillsTheRestAsLost()
    {
        TeamBattleRecord.RightAnswer = 2;
        TeamBattleRecord.WrongAnswer = 1;
        TeamBattleRecord.SorceRecord = 37;
        // Stores the round played and starts a new one.
        TeamBattleRecord.AddBattleRecord();
        TeamBattleRecord.RightAnswer = 1;
        TeamBattleRecord.SorceRecord = 20;
        // 6 - 2 rounds are left after the two played. The pending round (20) is stored, and the
        // rest are filled with zeros up to six records.
        TeamBattleRecord.AddBattleFakeRecord(6 - 2);

        Assert.True(TeamBattleRecord.isFinished());
        // The total is 37 + 20 = 57.
        Assert.Equal(57, TeamBattleRecord.totalRecord);
        Assert.Equal(new[] { 37, 20, 0, 0, 0, 0 }, TeamBattleRecord.BattleRecord.Cast<BattleMissionRecord>().Select(r => r.SorceRecord));
        Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, TeamBattleRecord.BattleRecord.Cast<BattleMissionRecord>().Select(r => r.RightAnswer));
        Assert.Equal(0, TeamBattleRecord.SorceRecord);

        TeamBattleRecord.CurrentRoomId = 9;
        // ClearBattle empties the records, sets the total to 0 and the room to -1.
        TeamBattleRecord.ClearBattle();
        Assert.Empty(TeamBattleRecord.BattleRecord);
        Assert.Equal(new long[] { 0, -1 }, new long[] { TeamBattleRecord.totalRecord, TeamBattleRecord.CurrentRoomId });
    }

    // job 29: leaving during a round sends the score so far; the next battle's props are priced afresh
    [Fact]
    public void LeavingEarlySendsTheScoreSoFar()
    {
        TeamBattleQuestionController battle = Battle();
        long room = TeamBattleRecord.CurrentRoomId;
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        Host.Frame(0.05f);
        // A pass, then a right answer: the score so far is 20.
        Answers(battle).onPassClick();
        RunUntil(() => false, 0.7f);
        Answer(Answers(battle), true);

        GameHost.Play("back");
        Host.Frame(0.05f);
        Assert.Equal("是否中途离开游戏？", GameHost.DialogText());
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "TeamBattleExportChallengePage", 1));
        Assert.True(RunUntil(() => Server.State.TeamBattles[room].Scores.ContainsKey(Me.Id), 1));
        Assert.Equal(20, Server.State.TeamBattles[room].Scores[Me.Id]);

        Host.Frame(0.05f);
        battle = Rematch();
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        Host.Frame(0.05f);
        // The new battle's first prop is back at 50, not doubled.
        Assert.Equal("50", Answers(battle).propTexts[0].text);
    }

    // job 29: props cost 50, 100, 500 gold doubled with each prop used in the round; a card goes first
    [Fact]
    public void PropsCostTheirTeamPricesDoublingWithEachUse()
    {
        TeamBattleQuestionController battle = Battle();
        TeamBattleAnswerController answers = Answers(battle);
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        Host.Frame(0.05f);
        Assert.Equal(new[] { "50", "100", "500" }, answers.propTexts.Take(3).Select(t => t.text));

        GameHost.Play("tap PropBtns0");
        // 500 - 50 = 450. The next prop doubles, 100 to 200, so 450 - 200 = 250.
        Assert.True(RunUntil(() => Me.Money == 450, 1));
        Assert.True(RunUntil(() => answers.propTexts[1].text == "200", 1));
        GameHost.Play("tap PropBtns1");
        Assert.True(RunUntil(() => Me.Money == 250, 1));
        // Prop 1 hides two of the four answer buttons.
        Assert.Equal(2, answers.QuestionAreaObject.GetComponentsInChildren<Button>().Take(4).Count(b => !b.gameObject.activeSelf));

        answers.onSelectRightAnswerClick();   // 2000 > 250
        Assert.Equal(250, Variables.UserInfo.money);
        // With cards held, a card is used first and no gold is spent.
        Variables.SelectRightAnswerCount = 4;
        answers.onSelectRightAnswerClick();
        Assert.Equal(0, Variables.SelectRightAnswerCount);
        Assert.Equal(250, Variables.UserInfo.money);
    }

    // job 29: an answer or a prop ends the question: no other prop or answer counts until the next one shows
    [Fact]
    public void AnAnswerOrAPropEndsTheQuestionsAnswersAndProps()
    {
        TeamBattleQuestionController battle = Battle();
        TeamBattleAnswerController answers = Answers(battle);
        Me.Money = 5000;
        Variables.UserInfo.money = 5000;
        Assert.True(RunUntil(() => battle.AnswerContentObject.activeSelf, 3));
        Host.Frame(0.05f);
        GameHost.Play("tap PropBtns2");   // the right answer, 500
        // The second tap of the same prop does not count: the question has already ended.
        GameHost.Play("tap PropBtns2");
        RunUntil(() => false, 0.7f);
        GameHost.Play("tap answerBtns" + Server.State.Questions.First(q => q.Title == answers.QuextionText.text).Answer);
        // A prop after the answer does not count either.
        GameHost.Play("tap PropBtns2");
        RunUntil(() => false, 0.7f);
        GameHost.Play("tap PropBtns0");   // pass, 100 after one prop
        GameHost.Play("tap PropBtns0");
        Answer(answers, true);

        // 5000 - 500 - 100 = 4400: only one prop per question was paid.
        Assert.Equal(4400, Variables.UserInfo.money);
        Assert.Equal("45", battle.HeadObject.GetComponent<TeamBattleAnswerHeadController>().PlayerScoreText.text);   // +20, +20+5
    }

    // job 27: at most 11 friends, at least one to challenge
    [Fact]
    public void TheInviteListTakesOneToElevenFriends()
    {
        NewPlayerAtHome();
        Friends(12);
        GameHost.Play("onFriendsChallegeClicked");
        Open("TeamBattleInviteFriendsPage");
        InviteFriendsController invite = Top<InviteFriendsController>();
        Assert.True(RunUntil(() => Rows(invite.FriendListArea).Count == 12, 5));
        List<Transform> rows = Rows(invite.FriendListArea);

        // Eleven friends ticked: the twelfth row and its state button turn off, while the ticked
        // ones stay tappable.
        rows.Take(11).ToList().ForEach(Tap);
        Assert.True(invite.challenge.interactable);
        Assert.False(rows[11].GetComponent<Button>().interactable);
        Assert.False(rows[11].Find("TeamBattleChallengeState").GetComponent<Button>().interactable);
        Assert.True(rows[10].GetComponent<Button>().interactable);

        // Unticking one makes room, so the twelfth turns on again.
        Tap(rows[10]);
        Assert.True(rows[11].GetComponent<Button>().interactable);
        // With all eleven unticked, nobody is left to challenge.
        rows.Take(10).ToList().ForEach(Tap);
        Assert.False(invite.challenge.interactable);
    }

    // job 27: with no friends the page leads to adding some
    [Fact]
    public void WithNoFriendsTheInvitePageLeadsToAddingSome()
    {
        NewPlayerAtHome();
        GameHost.Play("onFriendsChallegeClicked");
        Open("TeamBattleInviteFriendsPage");
        Assert.True(RunUntil(() => Top<InviteFriendsController>().NoFriendArea.activeSelf, 5));
        GameHost.Play("NoFriendSure");
        Open("FriendsPlatformChoosePage");
    }

    // job 32: a cancelled delete mode forgets its picks
    [Fact]
    public void CancellingDeleteModeForgetsItsPicks()
    {
        NewPlayerAtHome();
        TeamBattle kept = Exam(0, 100, 200);
        TeamBattle deleted = Exam(1, 100, 200);
        kept.CreateTime -= 1000;
        GameHost.Play("ShowTeamBattleFinished");
        Open("TeamBattleFinishPage");
        TeamBattleFinishController finished = Top<TeamBattleFinishController>();
        Assert.True(RunUntil(() => Rows(finished.BattleListObject).Count == 2, 5));
        List<Transform> rows = Rows(finished.BattleListObject);
        // The kept battle is older, so it is the second row.
        Image keptBackground = rows[1].Find("TeamBattleFinishBg").GetComponent<Image>();

        GameHost.Play("onDelete");
        Tap(rows[1]);
        // Cancel forgets the pick, so the next tap in delete mode picks the row again rather than
        // unpicking it.
        GameHost.Play("onDeleteCancel");
        GameHost.Play("onDelete");
        Tap(rows[1]);
        Assert.Equal("TeamBattle_DeleteActiveState", keptBackground.sprite.name);
        GameHost.Play("setRectToTop");   // the title tapped twice: the list drawn again
        GameHost.Play("setRectToTop");
        // The redraw must keep the pick's background.
        Assert.Equal("TeamBattle_DeleteActiveState", keptBackground.sprite.name);
        // Unpick the kept battle and pick the other; only the other is deleted.
        Tap(rows[1]);
        Tap(rows[0]);
        GameHost.Play("onDelete");
        Assert.True(RunUntil(() => deleted.Deleted.Contains(Me.Id), 1));
        Assert.Empty(kept.Deleted);
        Assert.Single(Rows(finished.BattleListObject));
    }
}
