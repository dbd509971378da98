using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 11-18: the home page (GameMainPage, StartSceneController) and what runs beside it: stamina
// (PowerController), sign-in (SignPageController), the rank reward, the level-up chain, ads, push and sound
public class HomeTests : GameFixture
{
    const string Info = "ContentScrollView/Content/InfoBody/UserInfo/";
    /// <summary>
    /// The gold text on the home page.
    /// </summary>
    const string Gold = Info + "Status/Gold/txtGoldCount";

    // a new player at home, once the home page's replies are in
    StartSceneController NewGuestAtHome(Action<Player> serverData = null)
    {
        NewPlayerAtHome(serverData);
        return Home();
    }

    // the home page on top once its replies are in
    static StartSceneController Home()
    {
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 5));
        StartSceneController home = Top<StartSceneController>();
        // Home is ready once UserInfo is this player's and the sign-in reply has filled
        // isGottonOfDay.
        Assert.True(RunUntil(() => Variables.UserInfo.userId == LightDataRefrence.GetUserId() && home.spController.isGottonOfDay != null, 5));
        // A few more frames for the home page's remaining replies.
        RunUntil(() => false, 0.2f);
        return home;
    }

    // the server's data for this player changes (as the other pages' requests, or the time, would change it)
    void OnServer(Action<Player> change)
    {
        lock (Server.State) change(Server.State.Find(LightDataRefrence.GetUserId()));
    }

    T FromServer<T>(Func<Player, T> read)
    {
        lock (Server.State) return read(Server.State.Find(LightDataRefrence.GetUserId()));
    }

    // the player opens a page from home and comes back with its back key
    static void ToSettingsAndBack()
    {
        // Coming back to home makes it read the user again, so the server's changes show.
        GameHost.Play("onShowSettingPage");
        Assert.True(RunUntil(() => TopPage == "SettingMainPage", 1));
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 1));
        RunUntil(() => false, 0.2f);
    }

    static string Text(Component page, string path) { return page.transform.Find(path).GetComponent<Text>().text; }

    // frames until the condition holds, for what the stamina thread does in real seconds
    static bool RunUntilReal(Func<bool> condition, int realSeconds)
    {
        // The stamina countdown runs on its own thread in wall-clock time, so this waits in real
        // seconds rather than game seconds.
        DateTime end = DateTime.Now.AddSeconds(realSeconds);
        while (!condition() && DateTime.Now < end)
        {
            Host.Frame(0.05f);
            Thread.Sleep(20);
        }
        return condition();
    }

    // the radar drawn on the home page (the last one made), null before it is drawn
    static Vector3[] RadarShape(StartSceneController home)
    {
        // Each drawing adds a new radar, so the last child is the current one.
        Transform radar = home.oRadarPanel.transform.Cast<Transform>().Last();
        Mesh mesh = radar.Find("RadarAreaFirst").GetComponent<MeshFilter>().mesh;
        return mesh == null ? null : mesh.vertices;
    }

    // the level-up award windows the home page made
    static UpgradeAwardAnimationController[] AwardWindows(StartSceneController home)
    {
        // Cast<Transform> enumerates only the direct children of the home page.
        return home.transform.Cast<Transform>().Where(t => t.name == "UpgradeAwardAnimation(Clone)")
            .Select(t => t.GetComponent<UpgradeAwardAnimationController>()).ToArray();
    }

    // job 11
    [Fact]
    public void HomeShowsTheProfileItemsSignAndRedPointsStartsPushAndOfflineShowsTheCachedUser()
    {
        StartSceneController home = NewGuestAtHome(me =>
        {
            // 12345 gold shows as "1.2万".
            me.Money = 12345; me.Level = 2; me.Exp = 30; me.RankScore = 1200;
            me.TopicScores = new[] { 10, 20, 30, 40, 50, 60 };
            // Item 25 sets chooseCardCount and item 22 sets PassCardCount.
            me.Items[25] = 2; me.Items[22] = 1;
            Server.State.TeamBattles[1] = new TeamBattle { ExamId = 1, CreateTime = 1, EndTime = 2, Members = { me.Id } };
            Server.State.Contributions.Add(new Contribution { Id = 1, UserId = me.Id, Audit = 1 });
        });
        long id = LightDataRefrence.GetUserId();
        Assert.Equal("新玩家", Text(home, "TopBar/UserName"));
        Assert.Equal("1.2万", Text(home, Gold));
        Assert.Equal("小学一年级", Text(home, Info + "pnlLevelRank/pnlLevel/levelDescribe/txtLevelName"));
        Assert.Same(home.SpriteLevel[2], home.levelIcon.sprite);
        Assert.Equal(0.5f, home.transform.Find(Info + "pnlLevelRank/pnlLevel/levelDescribe/levelProgress").GetComponent<Slider>().value);
        Assert.Equal("1", Text(home, Info + "pnlLevelRank/pnlRank/rankDescribe/txtRankNum"));
        Assert.Equal("B段", Text(home, Info + "pnlLevelRank/pnlRank/rankDescribe/txtRankDescrip"));
        Assert.Same(home.SegementLevel[PublicDataType.RANK_B - 1], home.segementIcon.sprite);
        Assert.Equal(new[] { 10, 20, 30, 40, 50, 60 }, Variables.UserInfo.rightCurrentScores);
        Assert.Equal(new[] { "10", "20", "30", "40", "50", "60" }, home.tempText.Select(t => t.text));
        Vector3[] radar = RadarShape(home);
        // Six scores give a mesh of 7 vertices.
        Assert.Equal(7, radar.Length);
        Assert.Equal(2, Variables.chooseCardCount);
        Assert.Equal(1, Variables.PassCardCount);
        Assert.True(home.itemBagPage.interactable);
        Assert.True(home.ani_SignButton.enabled);
        Assert.True(home.ExamRedPoint.activeSelf);
        Assert.Contains("unityAddAlias(" + id + ")", AndroidDevice.Calls);
        // Push is started before the alias is added.
        Assert.True(AndroidDevice.Calls.IndexOf("unityStartUmengPush()") < AndroidDevice.Calls.IndexOf("unityAddAlias(" + id + ")"));

        ToSettingsAndBack();
        // The approved contribution lights the red point once home reads the user again.
        Assert.True(home.RedPoint.activeSelf);

        GameHost.Play("onShowSettingPage");
        Assert.True(RunUntil(() => TopPage == "SettingMainPage", 1));
        // Offline, the home page keeps the cached user: money changed on the server does not show.
        AndroidDevice.NetworkAvailable = false;
        OnServer(me => me.Money = 1);
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 1));
        RunUntil(() => false, 0.5f);
        // Without the network, the radar is not redrawn.
        Assert.Equal(radar, RadarShape(home));
        Assert.Equal("1.2万", Text(home, Gold));
        Assert.Equal("小学一年级", Text(home, Info + "pnlLevelRank/pnlLevel/levelDescribe/txtLevelName"));
    }

    // job 12
    [Fact]
    public void AFirstStartInTheWeekWithARewardShowsLastWeeksRankAndClosingAddsTheGold()
    {
        NewGuestAtHome();
        OnServer(me =>
        {
            // The reward is already in the server's money. The page shows 500 until the popup is
            // closed, then 600.
            me.Money += 100;
            me.PendingReward = new JObject { { "cur_rank_id", 4 }, { "last_rank", 7 }, { "last_rank_id", 5 }, { "gold", 100 } };
        });
        Restart();
        StartSceneController home = Home();
        Assert.True(RunUntil(() => home.rankAttention.gameObject.activeSelf, 1));
        RankAttentionController popup = home.rankAttention;
        Assert.Equal("上周排名：7", popup.LastWeekRank.text);
        Assert.Equal("恭喜你获得100金币奖励", popup.thisLevelAward.text);
        // The rank ids start at 1, so last_rank_id 5 is SegementLevel[4] and cur_rank_id 4 is
        // SegementLevel[3].
        Assert.Same(home.SegementLevel[4], popup.lastLevelImage.sprite);
        Assert.Same(home.SegementLevel[3], popup.curLevelImage.sprite);
        Assert.Equal("500", Text(home, Gold));

        home.escBtnClicked();
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal("600", Text(home, Gold));
        // After closing, the next start shows no popup again.
        Restart();
        home = Home();
        RunUntil(() => false, 0.5f);
        Assert.False(home.rankAttention.gameObject.activeSelf);
    }

    // job 13
    [Fact]
    public void ALevelAboveTheSavedOnePlaysTheAwardChainThenTheLevelWindowShowsTheNextLevel()
    {
        StartSceneController home = NewGuestAtHome();
        OnServer(me => { me.Level = 2; me.Money += State.Award(1) + State.Award(2); });
        ToSettingsAndBack();
        // The gold stays at 500 until each award is taken. Both awards together come to 300, so
        // the end total is 800.
        Assert.Equal("500", Text(home, Gold));
        foreach (int level in new[] { 1, 2 })
        {
            UpgradeAwardAnimationController award = AwardWindows(home).Single(a => a.gameObject.activeSelf);
            Assert.Equal(PublicDataType.getLevelById[level], award.GradeDescription.text);
            Assert.Equal("奖励金币：" + Methods.getAwardForUpgrade(level), award.AwardDescription.text);
            // the take-award clip ends with the award's event, then the fade-out's, which closes the window
            GameHost.Play("onBtnTakeAwardClick");
            // !award is true once Unity has destroyed the window.
            Assert.True(RunUntil(() => !award, 1));
            Assert.Same(home.SpriteLevel[level], home.levelIcon.sprite);
        }
        Assert.Empty(AwardWindows(home));
        Assert.Equal("800", Text(home, Gold));
        // The sign-in page shows after the award chain.
        Assert.True(home.signPlane.activeSelf);

        GameHost.Play("onShowPromotionWin");
        Assert.True(RunUntil(() => home.trPromotionInfoWin.gameObject.activeSelf, 1));
        PromotionInfoWinController window = home.trPromotionInfoWin.GetComponent<PromotionInfoWinController>();
        Assert.Equal("小学一年级", window.curLevelDescript.text);
        Assert.Equal(PublicDataType.getLevelById[3], window.nextLevelDescript.text);
        Assert.Equal("升级到下一级奖励" + Methods.getAwardForUpgrade(3) + "金币", window.txtAwardInfo.text);
    }

    // job 14: below 5 the countdown adds one every 10 minutes and tells the server; it goes on below 5, stops at 5
    // and above, and starts again below it
    [Fact]
    public void StaminaUnder5CountsDownAddsOneTellsTheServerAndRestartsWhenSpent()
    {
        NewGuestAtHome();
        // the player left the game with 4 stamina, 5 seconds before the next (as user/outgame kept it)
        OnServer(me => { me.Physical = 4; me.CountDown = 5; me.EndTime = State.Now(); });
        Restart();
        StartSceneController home = Home();
        Assert.Equal("X 4", home.txtPhysicalCount.text);
        Assert.StartsWith("00:0", home.txtPhysicalCounterClock.text);
        Assert.True(RunUntilReal(() => home.txtPhysicalCounterClock.text == "00:01", 6));
        // No frames run here, so the one after this sleep must catch up on the ended countdown.
        Thread.Sleep(2500);   // no frame while the last second ends (the phone busy): the next one shows 5, at 00:00
        Assert.True(RunUntilReal(() => home.txtPhysicalCount.text == "X 5", 2));
        Assert.True(RunUntilReal(() => FromServer(me => me.Physical) == 5, 2));
        Assert.Equal(0, FromServer(me => me.CountDown));
        Assert.Equal("00:00", home.txtPhysicalCounterClock.text);

        PowerController power = GameObject.Find("Canvas").GetComponent<PowerController>();
        SetPower(power, 3);
        Assert.Equal("X 3", home.txtPhysicalCount.text);
        // A new countdown starts at 10 minutes less one second, and the server gets 599.
        Assert.Equal("09:59", home.txtPhysicalCounterClock.text);
        Assert.True(RunUntilReal(() => FromServer(me => me.Physical == 3 && me.CountDown == 599), 2));
        Assert.True(RunUntilReal(() => home.txtPhysicalCounterClock.text == "09:58", 3));
        SetPower(power, 2);
        Assert.Equal("X 2", home.txtPhysicalCount.text);
        // Spending more stamina while the countdown runs does not restart it.
        Assert.NotEqual("09:59", home.txtPhysicalCounterClock.text);   // goes on
        SetPower(power, 6);
        Assert.Equal("X 6", home.txtPhysicalCount.text);
        Assert.Equal("00:00", home.txtPhysicalCounterClock.text);
        Thread.Sleep(1500);   // the countdown's thread ends
        RunUntilReal(() => false, 1);
        Assert.Equal("00:00", home.txtPhysicalCounterClock.text);

        // stamina spent (the ladder's cost, as the home page reads it again): the countdown starts again
        OnServer(me => me.Physical = 4);
        ToSettingsAndBack();
        Assert.Equal("X 4", home.txtPhysicalCount.text);
        // The server's countdown is a fresh one, near 600.
        Assert.True(RunUntilReal(() => FromServer(me => me.CountDown) > 590, 1));
        Assert.True(RunUntilReal(() => home.txtPhysicalCounterClock.text == "09:58", 3));
    }

    // stamina spent or bought: the pages keep the reply's count and tell PowerController
    static void SetPower(PowerController power, int physical)
    {
        // UserInfo is set first, as the pages keep the reply's count before they tell
        // PowerController.
        Variables.UserInfo.physical = physical;
        power.SetPower(physical);
        // One frame for the texts to be drawn.
        Host.Frame(0.05f);
    }

    // job 15: on the 8th of the month (the server's sign-in date), signing the day gives its gift; the 7th, a past
    // day, is signed again with one of the month's re-sign counts and gives gold
    [Fact]
    public void TheCalendarShowsTheSignedDaysAndSigningTodayGivesItsGift()
    {
        // The server's sign-in date decides which day is today, whatever the real date is.
        Server.State.SignDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 8);
        StartSceneController home = NewGuestAtHome();
        SignPageController sign = home.spController;
        Assert.True(home.signPlane.activeSelf);
        SignItemHolder day = (SignItemHolder)sign.signItemHolderList[8];
        Assert.True(day.btn.interactable);
        Assert.False(day.gottonImage.activeSelf);

        GameHost.Play("tap SignBtn 8");
        Assert.True(sign.ensureToSign.activeSelf);
        Assert.Equal("签到", sign.signOrResign.text);
        GameHost.Play("tap sureBtn");
        Assert.True(RunUntil(() => day.gottonImage.activeSelf, 1));
        Assert.False(day.btn.interactable);
        Assert.False(home.ani_SignButton.enabled);
        // Day n is bit n - 1, so day 8 is 1 << 7.
        Assert.Equal(1 << 7, FromServer(me => me.SignDays));
        // Signing today gives items, not gold: the money stays at 500.
        Assert.Equal(500, Variables.UserInfo.money);
        Assert.Equal(PublicDataType.giftCountOfSignDay[8], FromServer(me => me.Items[PublicDataType.giftOfSignDay[8]]));

        SignItemHolder yesterday = (SignItemHolder)sign.signItemHolderList[7];
        GameHost.Play("tap SignBtn 7");
        Assert.Equal("补签", sign.signOrResign.text);
        Assert.True(sign.sureBtn.GetComponent<Button>().interactable);
        GameHost.Play("tap sureBtn");
        Assert.True(RunUntil(() => yesterday.gottonImage.activeSelf, 1));
        Assert.Equal("2", sign.ResignCount.text);
        Assert.Equal(2, FromServer(me => me.Retroactive));
        // The re-sign adds 100 gold to the 500.
        Assert.Equal(600, FromServer(me => me.Money));
    }

    // job 16
    [Fact]
    public void EachHomeButtonOpensItsPageNoStaminaShowsThePanelAndTheBackKeyClosesPanelsThenAsksToExit()
    {
        StartSceneController home = NewGuestAtHome();
        string[,] buttons = {
            { "entryIntoBagePage", "ItemBagPage" }, { "LoadPlayerCenter", "PersonalCenterPage" }, { "LoadGameCampaionPage", "gameCampaionPage" },
            { "onShowRankList", "RankMainPage" }, { "onShowFriend", "FriendMainPage" }, { "onShowContributePage", "ContributePagePrefab" },
            { "onShowSettingPage", "SettingMainPage" }, { "onShowShopPage", "ToolShopPage" }, { "onerrorBtnTrapped", "ErrorNotePage" },
            { "onBuyStrengthClick", "PowerShopPage" }, { "onBuyGoldClick", "GoldShopPage" }, { "onFriendsChallegeClicked", "TeamBattleInviteFriendsPage" },
            { "ShowTeamBattleRunning", "TeamBattleRunningPage" }, { "ShowTeamBattleFinished", "TeamBattleFinishPage" },
            { "OnStartPkClicked", "MatchGuider" }, { "onExportChallengeClicked", "TeamBattleGuide" } };
        for (int i = 0; i < buttons.GetLength(0); i++)
        {
            GameHost.Play(buttons[i, 0]);
            // The loop's i is read by the lambda only while RunUntil runs, before i changes.
            Assert.True(RunUntil(() => TopPage == buttons[i, 1], 1), buttons[i, 0]);
            RunUntil(() => false, 0.2f);
            GameObject page = GameHost.Top().BaseBehaviour.gameObject;
            Assert.False(home.gameObject.activeSelf);   // hidden under the page
            // closed as its back (BaseLevelBehaviour.Finish) closes it: each page's own back is that page's job
            LevelManager.GetInstance().ClosePage(page.name);
            // page == null uses Unity's check for a destroyed object.
            Assert.True(RunUntil(() => TopPage == "GameMainPage" && page == null && home.gameObject.activeSelf, 1));
        }
        GameHost.Play("OnMoreButtonClick");
        Assert.True(home.oMenuMorePanel.activeSelf);
        GameHost.Play("OnMoreButtonClick");
        Assert.False(home.oMenuMorePanel.activeSelf);

        // no stamina left: the ladder (its tutorial done above) shows the not-enough panel, whose button opens the shop
        OnServer(me => me.Physical = 0);
        ToSettingsAndBack();
        GameHost.Play("OnStartPkClicked");
        Assert.True(RunUntil(() => home.oPnlPhysicalNotEnough.activeSelf, 1));
        Assert.Equal("GameMainPage", TopPage);
        GameHost.Play("onBuyButtonClick");
        Assert.False(home.oPnlPhysicalNotEnough.activeSelf);
        Assert.Equal("PowerShopPage", TopPage);
        LevelManager.GetInstance().ClosePage(GameHost.Top().BaseBehaviour.gameObject.name);
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 1));

        // the back key: the sign-in confirmation, a gift panel, the sign-in page, the level window, then the exit panel
        SignPageController sign = home.spController;
        sign.showSignPnl();
        GameHost.Play("onShowPromotionWin");
        Assert.True(RunUntil(() => home.trPromotionInfoWin.gameObject.activeSelf, 1));
        sign.showThreeDayGiftPnl();
        // Tapping today's day opens the sign-in confirmation, which the back key closes first.
        GameHost.Play("tap SignBtn " + DateTime.Now.Day);
        // The order is the order the back key closes them in; each press closes only the topmost.
        foreach (GameObject panel in new[] { sign.ensureToSign, sign.ThreeDayGiftPnl, sign.signPnl, home.trPromotionInfoWin.gameObject })
        {
            Assert.True(panel.activeSelf);
            GameHost.Play("back");
            Host.Frame(0.05f);
            Assert.False(panel.activeSelf);
        }
        Assert.False(home.exitPnl.activeSelf);
        GameHost.Play("back");
        Host.Frame(0.05f);
        Assert.True(home.exitPnl.activeSelf);
        GameHost.Play("onEnsueToExitClick");
        Assert.True(Host.QuitRequested);
    }

    // job 17
    [Fact]
    public void TheBannerShowsOnHomeAndStaysClosedOnceClosedTheInterstitialOncePerStart()
    {
        StartSceneController home = NewGuestAtHome();
        Admob ads = Admob.GetInstance();
        Assert.True(ads.BannerShown);
        Assert.True(ads.InstlShown);

        GameHost.Play("onShowSettingPage");
        Assert.False(ads.BannerShown);
        Assert.False(ads.InstlShown);
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "GameMainPage", 1));
        Assert.True(ads.BannerShown);
        Assert.False(ads.InstlShown);

        // the player closes the banner: the SDK tells the listener the home page registered
        home.SendMessage("adViewDidGotNotifyEvent", "1");
        ToSettingsAndBack();
        Assert.False(ads.BannerShown);
        Assert.False(ads.InstlShown);

        Restart();
        Home();
        Assert.True(ads.BannerShown);
        Assert.True(ads.InstlShown);
    }

    // job 17, a scene without the ads' controller (the pages look for it in their parents): after a level-up, the
    // home page's next reading of the user, whose interstitial waited for it, still fills the page
    [Fact]
    public void WithoutTheAdsControllerHomeStillReadsTheUserAfterALevelUp()
    {
        // This is removed before the player is made, so the whole home flow runs without it.
        UnityEngine.Object.DestroyImmediate(GameObject.Find("Canvas").GetComponent<AdvertController>());
        StartSceneController home = NewGuestAtHome();
        OnServer(me => { me.Level = 1; me.Money += State.Award(1); });
        ToSettingsAndBack();
        OnServer(me => me.Physical = 3);
        ToSettingsAndBack();
        Assert.Equal("X 3", home.txtPhysicalCount.text);
    }

    // job 18: the settings page's switches stop the music and the sounds, and are kept for the next start
    [Fact]
    public void TheMusicAndSoundSwitchesOfTheSettingsPageAreKeptForTheNextStart()
    {
        NewGuestAtHome();
        AudioController audio = GameObject.Find("Canvas").GetComponent<AudioController>();
        Assert.True(audio.music1.isPlaying);
        GameHost.Play("onShowSettingPage");
        Host.Frame(0.05f);
        Assert.True(Top<SettingMainController>().musicToggle.isOn && Top<SettingMainController>().soundToggle.isOn);
        GameHost.Play("tap musicToggle");
        GameHost.Play("tap soundToggle");
        Assert.False(audio.music1.isPlaying);
        GameHost.Play("onBackClicked");
        Assert.False(audio.sounds[1].isPlaying);

        Restart();
        Home();
        audio = GameObject.Find("Canvas").GetComponent<AudioController>();
        Assert.False(audio.music1.isPlaying);
        GameHost.Play("onShowSettingPage");
        Host.Frame(0.05f);
        Assert.False(Top<SettingMainController>().musicToggle.isOn || Top<SettingMainController>().soundToggle.isOn);
        GameHost.Play("tap musicToggle");
        Assert.True(audio.music1.isPlaying);
    }

    // the sign-in day bitmask and the cumulative gifts of 3, 7, 15 and 28 signed days, each taken once
    [Theory]
    [InlineData(0x5, "", "", 500)]                  // days 1 and 3
    [InlineData(0xD, "", "1", 600)]                 // days 1, 3 and 4
    [InlineData((1 << 28) - 1, "13", "24", 1200)]   // days 1 to 28, the 3- and 15-day gifts taken
    public void TheSignedDaysBitmaskShowsTheDaysAndOpensTheCumulativeGiftsOnce(int signedDays, string taken, string available, long gold)
    {
        // In taken and available, gift numbers 1 to 4 stand for the 3-, 7-, 15- and 28-day gifts.
        StartSceneController home = NewGuestAtHome(me => { me.SignDays = signedDays; me.SignGifts = taken; });
        SignPageController sign = home.spController;
        foreach (var day in sign.isGottonOfDay)
            Assert.Equal((signedDays >> (day.Key - 1) & 1) == 1, day.Value);
        GameObject[] gifts = { sign.threeDayGift, sign.sevenDayGift, sign.fifteenDayGift, sign.twentyEightDayGift };
        GameObject[] closed = { sign.threeDayGetBtnDis, sign.sevenDayGetBtnDis, sign.fifteenDayGetBtnDis, sign.twentyEightDayGetBtnDis };
        Action[] open = { sign.showThreeDayGiftPnl, sign.showSevenDayGiftPnl, sign.showFifteenDayGiftPnl, sign.showTwentyEightDayGiftPnl };
        for (int i = 0; i < 4; i++)
        {
            string gift = (i + 1).ToString();
            Assert.Equal(taken.Contains(gift), gifts[i].transform.Find("Gotton").gameObject.activeSelf);
            // The disabled button shows for every gift that can't be taken now, whether already
            // taken or not yet reached.
            Assert.Equal(!available.Contains(gift), closed[i].activeSelf);
            if (!available.Contains(gift)) continue;
            open[i]();
            sign.ensureToGetTotalGift();
            // RunUntil waits for the server's reply before the next gift is opened.
            Assert.True(RunUntil(() => closed[i].activeSelf, 1));
            Assert.True(gifts[i].transform.Find("Gotton").gameObject.activeSelf);
        }
        Assert.Equal(gold, Variables.UserInfo.money);
        Assert.Equal(gold, FromServer(me => me.Money));
        // The server appends each gift as it is taken, so the string is the taken ones followed by
        // the new ones in order.
        Assert.Equal(taken + available, FromServer(me => me.SignGifts));
    }
}
