using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 35-39: the friend list, adding friends from a platform or the address book, a player's profile, editing one's own
public class FriendTests : GameFixture
{
    // the rows a page's list shows: the row prefab's clones under the list's content
    static List<Transform> Rows(BaseLevelBehaviour page)
    {
        List<Transform> rows = new List<Transform>();
        // Iterating a Transform yields its direct children, the row clones.
        foreach (Transform row in page.GetComponentInChildren<ListView>().ListviewContent.transform) rows.Add(row);
        return rows;
    }

    static string RowName(Transform row) { return row.Find("Player").GetComponent<Text>().text; }

    // from home, the friend list's search for the name, once it shows one row
    static void SearchOne(string name)
    {
        GameHost.Play("onShowFriend");
        FriendController friends = Top<FriendController>();
        Host.Frame(0.05f);
        GameHost.Play("type Inp_searchKey " + name);
        GameHost.Play("onViewChangeToSearch");
        // Searching asks the server, so this waits up to 5 s for the single row.
        Assert.True(RunUntil(() => Rows(friends).Count == 1, 5));
    }

    // job 35
    [Fact]
    public void FriendListShowsFriendsSearchesAddsChallengesAndOpensAProfile()
    {
        NewPlayerAtHome();
        Player friend = OtherUser("一个很长很长的名字"), other = OtherUser("路人甲");
        // The friendship is recorded on both players, under the state's lock.
        lock (Server.State) { Server.State.Find(Variables.UserInfo.userId).Friends.Add(friend.Id); friend.Friends.Add(Variables.UserInfo.userId); }
        GameHost.Play("onShowFriend");
        FriendController page = Top<FriendController>();
        Assert.True(RunUntil(() => Rows(page).Count == 1, 5));
        // The 9-character name shows as its first 4 characters plus four dots.
        Assert.Equal("一个很长....", RowName(Rows(page)[0]));
        GameHost.Play("tap HeadImage");
        Assert.Equal("PersonalCenterPage", TopPage);
        // The profile gets the friend's id as user_id_show.
        Assert.Equal(friend.Id, GameHost.Top().GetParams("user_id_show"));
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "FriendMainPage", 1));

        // A blank key leaves the friend list as it was.
        GameHost.Play("type Inp_searchKey  ");
        GameHost.Play("onViewChangeToSearch");
        RunUntil(() => false, 0.5f);
        Assert.Equal("一个很长....", RowName(Rows(page)[0]));
        GameHost.Play("type Inp_searchKey nobody");
        GameHost.Play("onViewChangeToSearch");
        // With no match, the none-found notice shows and the list is empty.
        Assert.True(RunUntil(() => page.searchNoneFriend.activeSelf && Rows(page).Count == 0, 5));

        GameHost.Play("type Inp_searchKey 路人");
        GameHost.Play("onViewChangeToSearch");
        Assert.True(RunUntil(() => Rows(page).Count == 1 && RowName(Rows(page)[0]) == "路人甲", 5));
        // On a stranger's row, the right button sends a friend request. The server adds the player
        // on the other's side.
        GameHost.Play("tap FriendRightButton");
        Assert.True(RunUntil(() => { lock (Server.State) return other.Friends.Contains(Variables.UserInfo.userId); }, 5));

        // The same button on a friend's row opens a challenge with that player as opponent.
        GameHost.Play("tap FriendRightButton");
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage", 5));
        Assert.Equal(other.Id, GameHost.Top().GetParams("opponent_id"));
        Assert.Equal("路人甲", GameHost.Top().GetParams("opponent_name"));
    }

    // job 36
    [Theory]
    [InlineData("AddFentevanFriend", 1)]
    [InlineData("AddWeiboFriend", 2)]
    [InlineData("AddContactFriend", 3)]
    public void ChoosingWhereToAddFriendsFromOpensAddFriendPageWithThatType(string choice, int type)
    {
        NewPlayerAtHome();
        GameHost.Play("onShowFriend");
        Host.Frame(0.05f);
        GameHost.Play("onAddFriendClick");
        Assert.Equal("FriendsPlatformChoosePage", TopPage);
        Host.Frame(0.05f);
        GameHost.Play(choice);
        Assert.Equal("AddFriendPage", TopPage);
        Assert.Equal(type, GameHost.Top().GetParams("type"));
        // need_notify is true for every source.
        Assert.Equal(true, GameHost.Top().GetParams("need_notify"));
    }

    // job 37: a guest is sent to bind a phone first (job 8's binding: the phone is bound to the account); the contacts
    // are uploaded; a registered one is added, the other invited by SMS
    [Fact]
    public void AGuestBindsAPhoneThenAddsContactsAndInvitesTheOthers()
    {
        Player me = NewPlayerAtHome();
        Player zhang = OtherUser("张三");
        lock (Server.State) zhang.Phone = "13800000001";
        GameHost.Play("onShowFriend");
        Host.Frame(0.05f);
        GameHost.Play("onAddFriendClick");
        Host.Frame(0.05f);
        GameHost.Play("AddContactFriend");
        AddFriendController page = Top<AddFriendController>();
        // A guest has no phone, so it is sent to bind one before the address book is read.
        Assert.True(RunUntil(() => TopPage == "AccountPhoneRegisterPage", 1));
        Host.Frame(0.05f);
        GameHost.Play("OnPhoneNumberEnd 13900000009");
        GameHost.Play("OnCheckCodeClicked");
        string code = null;
        // The SMS code is read from the server's state once the request arrives.
        Assert.True(RunUntil(() => { lock (Server.State) return Server.State.SmsCodes.TryGetValue("13900000009", out code); }, 5));
        GameHost.Play("type CheckCodeInput " + code);
        GameHost.Play("OnLoginClicked");
        Assert.True(RunUntil(() => TopPage == "PhoneRegisterConfirmPage", 5));
        Host.Frame(0.05f);
        GameHost.Play("PasswordInputEnd secret1");
        GameHost.Play("PasswordConfirmInputEnd secret1");
        GameHost.Play("OnLoginClicked");
        // After binding, the player is asked for the address book; the bind toast has already
        // shown.
        Assert.True(RunUntil(() => GameHost.DialogText() == "是否允许么么答2获取通讯录信息", 5));
        Assert.Contains("账户绑定成功", AndroidDevice.Toasts);
        GameHost.Play("sure");
        Assert.True(RunUntil(() => TopPage == "AddFriendPage" && Rows(page).Count == 2, 5));
        Assert.Equal("13900000009", me.Phone);
        // Binding makes the account a phone account, both on the server and in the saved login
        // type.
        Assert.Equal(3, me.UserType);
        Assert.Equal(3, LightDataRefrence.GetLoginType());
        Assert.Equal(2, me.AddressBook.Count);

        // A contact with a registered player is listed first and can be added.
        Assert.Equal("张三", RowName(Rows(page)[0]));
        GameHost.Play("tap FriendRightButton");
        Assert.True(RunUntil(() => { lock (Server.State) return zhang.Friends.Contains(Variables.UserInfo.userId); }, 5));
        Assert.Equal("李四", RowName(Rows(page)[1]));
        // The second row's contact has no player, so its button invites by SMS.
        GameHost.Play("tap FriendRightButton 2");
        Assert.Contains("unitySendShortMessage(13800000002)", AndroidDevice.Calls);
    }

    // job 37: Fentevan friends loaded with the token saved at sign-in; one added, another invited by a share; the search
    [Fact]
    public void AFentevanPlayerAddsPlatformFriendsInvitesOthersAndSearches()
    {
        NewPlayerAtHome(login: "OnFentevanAccountClicked");
        Player li = OtherUser("李雷");
        // This id ties 李雷 to one of the platform friends loaded with the saved token.
        lock (Server.State) li.FentevanId = "20160003";
        GameHost.Play("onShowFriend");
        Host.Frame(0.05f);
        GameHost.Play("onAddFriendClick");
        AddFriendController page = Top<AddFriendController>();
        Assert.True(RunUntil(() => Rows(page).Count == 2, 5));

        Assert.Equal("李雷", RowName(Rows(page)[0]));
        GameHost.Play("tap FriendRightButton");
        Assert.True(RunUntil(() => { lock (Server.State) return li.Friends.Contains(Variables.UserInfo.userId); }, 5));
        // The unregistered platform friend is invited by a share, which ends in a toast.
        GameHost.Play("tap FriendRightButton 2");
        Assert.Contains("邀请发送成功", AndroidDevice.Toasts);

        GameHost.Play("type txtSearchKey 人人");
        GameHost.Play("onViewChangeToSearch");
        Assert.True(RunUntil(() => Rows(page).Count == 1, 5));
        Assert.Equal("人人用户2....", RowName(Rows(page)[0]));
    }

    // job 38: one's own profile from home; another player's from the friend list: the tabs, adding and deleting
    // the friend, the province rank
    [Fact]
    public void ProfilesShowTheRecordsTabsAndAddOrDeleteTheFriend()
    {
        NewPlayerAtHome();
        Player red = OtherUser("小红");
        lock (Server.State)
        {
            red.Region = "上海市";
            red.ThisWeek.Win = 3;
            red.LastWeek.Win = 1;
            red.Total.Win = 10;
        }
        GameHost.Play("LoadPlayerCenter");
        PlayerCenterController page = Top<PlayerCenterController>();
        BasicInfoController info = page.BasicInfoObject.GetComponent<BasicInfoController>();
        Assert.True(RunUntil(() => info.PlayerName.text == "新玩家", 5));
        // Only one's own profile shows the edit icon.
        Assert.True(page.EditIcon.activeSelf);
        GameHost.Play("back");
        Host.Frame(0.05f);

        SearchOne("小红");
        GameHost.Play("tap HeadImage");
        page = Top<PlayerCenterController>();
        info = page.BasicInfoObject.GetComponent<BasicInfoController>();
        ScoreAreaController score = page.ScoreRecordObject.GetComponent<ScoreAreaController>();
        Assert.True(RunUntil(() => info.PlayerName.text == "小红", 5));
        Assert.Equal("TA的主页", page.TopCopywriter.text);
        // The profile opens on this week's record; the tabs switch to last week (1) and total
        // (10).
        Assert.Equal("3", score.WinTimes.text);
        GameHost.Play("onLastWeekTabChoose true");
        Assert.Equal("1", score.WinTimes.text);
        GameHost.Play("onTotalTabChoose true");
        Assert.Equal("10", score.WinTimes.text);

        // The friend button adds on the first click and deletes on the second.
        info.onFriendClicked();
        Assert.True(RunUntil(() => { lock (Server.State) return red.Friends.Contains(Variables.UserInfo.userId); }, 5));
        info.onFriendClicked();
        Assert.True(RunUntil(() => { lock (Server.State) return red.Friends.Count == 0; }, 5));

        GameHost.Play("onAreaRankClicked");
        Assert.Equal("RegionRankPage", TopPage);
        // The rank page gets the province id as a string.
        Assert.Equal("9", GameHost.Top().GetParams("region_id"));
        Assert.Equal("上海市", GameHost.Top().GetParams("region_name"));
    }

    // job 38 offline: another player's profile does not show the player's own saved info as the other's
    [Fact]
    public void OfflineAnotherPlayersProfileDoesNotShowTheOwnInfo()
    {
        NewPlayerAtHome();
        OtherUser("小红");
        SearchOne("小红");
        // With the network gone before the profile opens, the page must not fall back to the
        // player's own saved info.
        AndroidDevice.NetworkAvailable = false;
        GameHost.Play("tap HeadImage");
        RunUntil(() => false, 0.5f);
        BasicInfoController info = Top<PlayerCenterController>().BasicInfoObject.GetComponent<BasicInfoController>();
        Assert.NotEqual("新玩家", info.PlayerName.text);
        Assert.NotEqual("ID: " + Variables.UserInfo.userId, info.PlayerId.text);
    }

    // job 38: a robot's profile (ladder/getRobot), found by the friend search; challenging it from there
    [Fact]
    public void ARobotsProfileShowsItsRecordAndChallengesIt()
    {
        NewPlayerAtHome();
        // The friend search also finds robots.
        SearchOne("小明");
        GameHost.Play("tap HeadImage");
        PlayerCenterController page = Top<PlayerCenterController>();
        BasicInfoController info = page.BasicInfoObject.GetComponent<BasicInfoController>();
        Assert.True(RunUntil(() => info.PlayerName.text == "小明同学", 5));
        GameHost.Play("onTotalTabChoose true");
        Assert.Equal("9", page.ScoreRecordObject.GetComponent<ScoreAreaController>().WinTimes.text);

        GameHost.Play("onFriendPageClicked");
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage", 5));
        // A challenge from a robot's profile passes the robot's id as a long.
        Assert.Equal(1001L, GameHost.Top().GetParams("opponent_id"));
        Assert.Equal("小明同学", GameHost.Top().GetParams("opponent_name"));
    }

    // the own profile's edit page, opened from the profile as the player does
    PlayerEditController OpenProfileEdit()
    {
        NewPlayerAtHome();
        GameHost.Play("LoadPlayerCenter");
        Assert.True(RunUntil(() => Top<PlayerCenterController>().BasicInfoObject.GetComponent<BasicInfoController>().PlayerName.text == "新玩家", 5));
        GameHost.Play("onEditClicked");
        Host.Frame(0.05f);
        return Top<PlayerEditController>();
    }

    // job 39: a sensitive name is refused; the back key asks before dropping changes; name, gender, province and a new
    // head picture are saved and shown on the profile
    [Fact]
    public void EditingTheOwnProfileSavesItThroughModifyUser()
    {
        OpenProfileEdit();
        Player me = Server.State.Find(Variables.UserInfo.userId);
        // The server refuses a sensitive name, and the saved name stays.
        GameHost.Play("NameEditEnd 傻逼玩家");
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => GameHost.DialogText() == "请勿输入敏感词汇", 5));
        GameHost.Play("sure");
        Assert.Equal("新玩家", me.Name);

        GameHost.Play("type NameInputField 小白");
        GameHost.Play("tap womanTog");
        GameHost.Play("tap provinceItemPrefab 2");   // 上海市
        // This chooses a new head picture, uploaded before the save.
        GameHost.Play("ChoosePictureFromAlbum");
        RunUntil(() => false, 0.5f);
        GameHost.Play("back");
        Host.Frame(0.05f);
        // Unsaved changes make back ask first; cancel stays on the edit page.
        Assert.Equal("修改的信息尚未保存，是否继续退出？", GameHost.DialogText());
        GameHost.Play("cancel");
        Assert.Equal("PersonalCenterEditPage", TopPage);
        GameHost.Play("back");   // asked again
        Host.Frame(0.05f);
        Assert.Equal("修改的信息尚未保存，是否继续退出？", GameHost.DialogText());
        GameHost.Play("cancel");

        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => TopPage == "PersonalCenterPage", 5));
        Assert.Contains("更新成功", AndroidDevice.Toasts);
        lock (Server.State)
        {
            Assert.Equal("小白", me.Name);
            // The woman toggle saves gender 0.
            Assert.Equal(0, me.Gender);
            Assert.Equal("上海市", me.Region);
            Assert.Equal(9, me.RegionId);
            // This is the second upload; the first is the head picture given at sign-up.
            Assert.Equal(Server.State.PictureUrl(2), me.HeadUrl);
        }
        Assert.True(RunUntil(() => Top<PlayerCenterController>().BasicInfoObject.GetComponent<BasicInfoController>().PlayerName.text == "小白", 5));
    }

    // job 39: a head picture whose upload fails leaves the old one, and the rest of the edit is still saved
    [Fact]
    public void AFailedHeadPictureUploadKeepsTheOldOneAndTheEditIsSaved()
    {
        OpenProfileEdit();
        Player me = Server.State.Find(Variables.UserInfo.userId);
        string head = me.HeadUrl;
        System.Environment.SetEnvironmentVariable("MEMEDA_API_HOST", "http://127.0.0.1:1/");   // the upload finds no server
        GameHost.Play("ChoosePictureFromAlbum");
        Assert.True(RunUntil(() => GameHost.DialogText() == "上传图像失败，请检查网络连接", 5));
        // The host is restored before saving, so only the upload fails.
        System.Environment.SetEnvironmentVariable("MEMEDA_API_HOST", Server.BaseUrl);
        GameHost.Play("sure");
        GameHost.Play("type NameInputField 小白");
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => TopPage == "PersonalCenterPage", 5));
        lock (Server.State)
        {
            Assert.Equal("小白", me.Name);
            // The head picture stays as it was while the new name is saved.
            Assert.Equal(head, me.HeadUrl);
        }
    }

    // the name's rules: 1-16 bytes (a Chinese character is 2), not blank, no emoji
    [Theory]
    [InlineData("一二三四五六七八", null)]
    [InlineData("一二三四五六七八a", "用户名要求为1~16个字符，请重新输入")]
    [InlineData("   ", "用户名要求为1~16个字符，请重新输入")]
    [InlineData("小白\U0001F600", "用户名不允许包含表情")]
    public void TheNameMustBeOneToSixteenBytesWithoutEmoji(string name, string refusal)
    {
        PlayerEditController page = OpenProfileEdit();
        page.NameEditEnd(name);
        Assert.Equal(refusal, GameHost.DialogText());
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => TopPage == "PersonalCenterPage", 5));
        // After a refusal, finishing the edit keeps the old name.
        Assert.Equal(refusal == null ? name : "新玩家", Server.State.Find(Variables.UserInfo.userId).Name);
    }
}
