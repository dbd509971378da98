using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 40-42: the rank lists (RankMainPage), one province's ranking (RegionRankPage) and the share dialog;
// the week and segment switching of the rank headers
public class RankTests : GameFixture
{
    // a new player from 湖北省 at home, then the rank page
    RankMainController OpenRanks()
    {
        NewPlayerAtHome(province: "湖北省|鄂");
        GameHost.Play("onShowRankList");
        RankMainController rank = Top<RankMainController>();
        // Waits up to 2 s for the first friend-list reply before any row can be read.
        Assert.True(RunUntil(() => Rows(rank.RankFriendPage).Length > 0, 2));
        // The extra frame lets the second reply land, so it cannot redraw the rows while the test
        // reads them.
        Host.Frame(0.05f);   // the friend list is asked for twice (OnEnable, Start): the second reply
        return rank;
    }

    // the rows a rank list shows, top down, as "order name" (the own row in the highlight colour)
    static string[] Rows(GameObject list)
    {
        // Only children holding a ListOrder-tagged child count as rows. They are sorted by
        // descending top edge, because the content's child order need not match the order on
        // screen.
        return list.GetComponent<ListView>().ListviewContent.transform.Cast<Transform>()
            .Where(t => t.Cast<Transform>().Any(c => c.tag == "ListOrder"))
            .OrderBy(t => -((RectTransform)t).offsetMax.y)
            .Select(t => Text(t, "ListOrder") + " " + Text(t, "InfoArea")).ToArray();
    }

    static string Text(Transform row, string tag) { return row.Cast<Transform>().First(c => c.tag == tag).GetComponentInChildren<Text>().text; }

    static string Shared() { return AndroidDevice.Calls.Last(c => c.StartsWith("share(")); }

    const string Me = "<color=#fca22a>新玩家</color>";

    // job 40: the friend tab (the own row while there are no friends, then the friends; the days left), the country
    // tab by segment and week, the province tab with the own province's place; kept lists; the profile; the shared rank
    [Fact]
    public void RankMainPageShowsTheFriendCountryAndProvinceRanksAndSharesTheOwnRank()
    {
        RankMainController rank = OpenRanks();
        // Days left in the week: Sunday (0) gives 1, any other day gives 8 - dow. For example,
        // Wednesday (3) gives 5.
        int dow = (int)DateTime.Now.DayOfWeek;
        Assert.Contains("<color=#FCA228>" + (dow == 0 ? 1 : 8 - dow) + "</color>", rank.RankFriendPage.GetComponentInChildren<TimeNoticeController>().RestTime.text);
        Assert.Equal(new[] { "<color=#fca22a>1</color> " + Me }, Rows(rank.RankFriendPage));
        GameHost.Play("OnBtnShareClicked");
        GameHost.Play("shareByQQ");
        Assert.Contains("我在《么么答2》好友排行中排名1，", Shared());

        // The server state is shared with the thread serving requests, so it is changed only under
        // its lock.
        lock (Server.State)
        {
            Server.State.Find(Variables.UserInfo.userId).Friends.UnionWith(new long[] { 1003, 1006 });
            Server.State.Find(1003).ThisWeek.MaxScore = 90;
            Server.State.Find(1006).ThisWeek.MaxScore = 30;
            Server.State.Find(1006).LastRankScore = 3000;
        }
        GameHost.Play("onCountryTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankCountryPage).Length == 3, 1));
        Assert.Equal(new[] { "1 糖糖", "2 小鱼儿", "<color=#fca22a>3</color> " + Me }, Rows(rank.RankCountryPage));
        GameHost.Play("tap SegmentOptions0");
        // Segment option 0 holds only one player, so a lingering row from the previous segment
        // would fail the sequence check.
        Assert.True(RunUntil(() => Rows(rank.RankCountryPage).SequenceEqual(new[] { "1 知识帝" }), 1));
        GameHost.Play("onTimeBtnClick");
        Host.Frame(0.05f);
        GameHost.Play("tap SegmentOptions4");
        // The segment's list was loaded before, so it must show with no wait for a reply; hence no
        // RunUntil.
        Assert.Equal("2 小鱼儿", Rows(rank.RankCountryPage)[1]);   // kept: shown at once
        GameHost.Play("OnBtnShareClicked");
        GameHost.Play("shareByQQ");
        Assert.Contains("全国排行中排名3，", Shared());

        GameHost.Play("onFriendTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankFriendPage).Length == 3, 1));
        Assert.Equal(new[] { "1 学霸老王", "2 小鱼儿", "<color=#fca22a>3</color> " + Me }, Rows(rank.RankFriendPage));
        GameHost.Play("tap HeadImage 1");   // 学霸老王
        Assert.Equal("PersonalCenterPage", TopPage);
        Assert.Equal(1003L, GameHost.Top().GetParams("user_id_show"));
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "RankMainPage", 1));

        GameHost.Play("onAreaTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankAreaPage).Length > 0, 1));
        Assert.Equal("6 湖北省", Rows(rank.RankAreaPage)[5]);
        GameHost.Play("OnBtnShareClicked");
        GameHost.Play("shareByQQ");
        Assert.Contains("湖北省平均智商在全国排名第6，", Shared());
        GameHost.Play("onFriendTabChoose True");
        GameHost.Play("onAreaTabChoose True");
        // Switching away and back must show the kept province list at once, without a new load.
        Assert.Equal("6 湖北省", Rows(rank.RankAreaPage)[5]);
        GameHost.Play("onTimeBtnClick");   // the province list's week switch, after switching tabs
        // The week switch must still reach the province list after the tab has been left and
        // chosen again.
        Assert.True(RunUntil(() => Rows(rank.RankAreaPage)[0] == "1 湖北省", 1));
    }

    // job 41: one province, after a failed load and the reload, this week and last week with the own row marked;
    // a row opens the profile
    [Fact]
    public void RegionRankPageShowsOneProvinceThisAndLastWeekAndReloadsAfterAFailedLoad()
    {
        RankMainController rank = OpenRanks();
        lock (Server.State)
        {
            // Last week the own score (50) is above player 1006's (0), so the own row leads last
            // week while 1006 leads this week.
            Server.State.Find(1006).LastRankScore = 0;
            Server.State.Find(Variables.UserInfo.userId).LastRankScore = 50;
        }
        GameHost.Play("onAreaTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankAreaPage).Length > 0, 1));
        // The network is off before the tap, so the region page's first load fails and shows the
        // reload object.
        AndroidDevice.NetworkAvailable = false;
        GameHost.Play("tap EntryButton 6");   // 湖北省
        AreaRankDetailController region = Top<AreaRankDetailController>();
        GameObject list = region.AreaListView.gameObject;
        // One frame runs the page's Start and its failed load.
        Host.Frame(0.05f);
        Assert.Equal("湖北省", region.RegionNameText.text);
        Assert.True(region.reloadObject.activeSelf);
        Assert.Empty(Rows(list));

        AndroidDevice.NetworkAvailable = true;
        GameHost.Play("Reload");
        Assert.True(RunUntil(() => Rows(list).Length == 2, 1));
        Assert.False(region.reloadObject.activeSelf);
        Assert.Equal(new[] { "1 小鱼儿", "<color=#fca22a>2</color> " + Me }, Rows(list));
        GameHost.Play("onTimeBtnClick");
        // After the week switch the own row is first, as set up above.
        Assert.True(RunUntil(() => Rows(list)[0] == "<color=#fca22a>1</color> " + Me, 1));

        GameHost.Play("tap HeadImage 2");   // 小鱼儿, below the own row
        Assert.Equal("PersonalCenterPage", TopPage);
        Assert.Equal(1006L, GameHost.Top().GetParams("user_id_show"));
        Assert.Equal(true, GameHost.Top().GetParams("is_Robot_Mod"));
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "RegionRankPage", 1));
        // The page was hidden behind the profile, yet its week switch must still act on the list.
        GameHost.Play("onTimeBtnClick");   // the week switch, after the page was hidden
        Assert.Equal("1 小鱼儿", Rows(list)[0]);
    }

    // a week whose ranking comes back empty (its players have left the province) shows no rows, not the other week's
    [Fact]
    public void RegionRankPageShowsNoRowsForAWeekWithAnEmptyRanking()
    {
        RankMainController rank = OpenRanks();
        GameHost.Play("onAreaTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankAreaPage).Length > 0, 1));
        GameHost.Play("tap EntryButton 6");   // 湖北省
        GameObject list = Top<AreaRankDetailController>().AreaListView.gameObject;
        Assert.True(RunUntil(() => Rows(list).Length == 2, 1));
        lock (Server.State)
        {
            int hubei = Server.State.Find(Variables.UserInfo.userId).RegionId;
            // Moving every player of the province to region 0 empties the other week's ranking on
            // the server; the page must then clear its rows rather than keep the ones shown.
            foreach (Player p in Server.State.Players.Values.Where(p => p.RegionId == hubei)) p.RegionId = 0;
        }
        GameHost.Play("onTimeBtnClick");
        Assert.True(RunUntil(() => Rows(list).Length == 0, 1));
    }

    // job 42: each platform button shares the text through com.fentevan.ShareSdk, "分享成功" closes the dialog; the
    // phone through ShareController and ShareSDK; the back key closes the dialog and not the page
    [Fact]
    public void ShareDialogSharesToEachPlatformAndToAPhoneAndTheBackKeyClosesIt()
    {
        OpenRanks();
        // Each entry is "method platform". The platform number must appear in the JSON of the
        // share call.
        foreach (string button in new[] { "shareByFentevan 7", "shareBySinaWeibo 1", "shareByWechatTimeline 23", "shareByWechatFriend 22", "shareByQQ 24", "shareByQZone 6" })
        {
            GameHost.Play("OnBtnShareClicked");
            GameHost.Play(button.Split(' ')[0]);
            Assert.Contains("\"platform\":" + button.Split(' ')[1] + ",", Shared());
            Assert.Contains("我在《么么答2》好友排行中排名1，快来看看你能排多少名！http://share.example", Shared());
            Assert.Equal("分享成功", AndroidDevice.Toasts.Last());
            // A successful share closes the dialog by itself.
            Assert.True(RunUntil(() => GameObject.Find("ShareDialog(Clone)") == null, 1));
        }

        // The phone and friend paths do not go through share(, so the count of those calls must
        // stay as it was.
        int shares = AndroidDevice.Calls.Count(c => c.StartsWith("share("));
        foreach (string button in new[] { "shareByMobile", "shareByFentevanFriend" })
        {
            int toasts = AndroidDevice.Toasts.Count;
            GameHost.Play("OnBtnShareClicked");
            GameHost.Play(button);
            Assert.True(RunUntil(() => AndroidDevice.Toasts.Count > toasts, 1));
            Assert.Equal("分享成功", AndroidDevice.Toasts.Last());
            Assert.Equal(shares, AndroidDevice.Calls.Count(c => c.StartsWith("share(")));
            Assert.True(RunUntil(() => GameObject.Find("ShareDialog(Clone)") == null, 1));
        }

        GameHost.Play("OnBtnShareClicked");
        GameHost.Play("back");
        // Back closes only the dialog; the page stays until the next back.
        Assert.True(RunUntil(() => GameObject.Find("ShareDialog(Clone)") == null, 1));
        Assert.Equal("RankMainPage", TopPage);
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 1));
    }

    // the country header keeps each segment's week; a list asked for again before its reply came (switching
    // segments quickly) is shown once both replies are in, for this week and for last week
    [Fact]
    public void TheCountryHeaderKeepsEachSegmentsWeekAndShowsAListAskedForTwice()
    {
        RankMainController rank = OpenRanks();
        // With player 1005 given last-week rank score, nobody falls in segment S last week, so S's
        // last-week list is empty.
        lock (Server.State) Server.State.Find(1005).LastRankScore = 1000;   // last week nobody was in S
        GameHost.Play("onCountryTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankCountryPage).Length == 3, 1));
        GameObject noData = rank.RankCountryPage.GetComponent<RankCountryController>().NoDataAttention;
        Text restTime = rank.RankCountryPage.GetComponentInChildren<TimeSegmentController>().RestTime;

        // S, then D, then S again, before the replies come: S's list is asked for twice and must
        // show once both replies are in.
        GameHost.Play("onSTrigger True");
        GameHost.Play("onDTrigger True");
        GameHost.Play("onSTrigger True");
        Assert.True(RunUntil(() => Rows(rank.RankCountryPage).SequenceEqual(new[] { "1 知识帝" }), 1));
        GameHost.Play("onTimeBtnClick");
        // The same quick switching on last week, whose S list is empty.
        GameHost.Play("onDTrigger True");
        GameHost.Play("onSTrigger True");
        Assert.True(RunUntil(() => noData.activeSelf && Rows(rank.RankCountryPage).Length == 0, 1));
        // Last week's rest time reads 0 days.
        Assert.Contains("剩余时间：0天", restTime.text);

        // D kept its own week (this week), so its rows and rest time come back and the no-data
        // note hides.
        GameHost.Play("onDTrigger True");
        Assert.DoesNotContain("0天", restTime.text);
        Assert.False(noData.activeSelf);
        Assert.Equal(3, Rows(rank.RankCountryPage).Length);
        // S kept last week, so its empty state and 0 days return.
        GameHost.Play("onSTrigger True");
        Assert.Contains("剩余时间：0天", restTime.text);
        Assert.True(noData.activeSelf);
    }

    // the province list flung to its middle in one move: the rows of the whole screen there show, none missing
    [Fact]
    public void AProvinceListFlungFarShowsEveryRowOnTheScreen()
    {
        RankMainController rank = OpenRanks();
        GameHost.Play("onAreaTabChoose True");
        Assert.True(RunUntil(() => Rows(rank.RankAreaPage).Length == 9, 1));
        // 0.5 is halfway, 1540 of the 3080 pixels, reached in one move without the frames in
        // between.
        rank.RankAreaPage.GetComponent<ListView>().mScrollRect.verticalNormalizedPosition = 0.5f;   // 1540 of 3080 down
        string[] rows = Rows(rank.RankAreaPage);
        Assert.StartsWith("22 ", rows.Last());
        // Enumerable.Range(12, 11) is orders 12 to 22: every row on screen at that position must
        // be drawn, none skipped by the jump.
        Assert.All(Enumerable.Range(12, 11), order => Assert.Contains(rows, r => r.StartsWith(order + " ")));
    }
}
