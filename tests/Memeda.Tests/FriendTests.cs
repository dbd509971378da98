using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// jobs 35-39: the friend list, adding friends from a platform or the address book, a player's profile, editing one's own
public class FriendTests : GameFixture
{
    // a new player: the guest login, the first profile (a head picture, name, gender, province), then home
    void LogInAsNewGuest()
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play("OnGuestLoginSure");
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        GameHost.Play("ChoosePictureFromAlbum");
        RunUntil(() => false, 0.5f);
        GameHost.Play("NameEditEnd 新玩家");
        GameHost.Play("setPlayerMen true");
        GameHost.Play("setPlayerProvince 北京市|京");
        GameHost.Play("onEditFinish");
        Assert.True(RunUntil(() => TopPage == "GameMainPage" && Variables.UserInfo.userId == LightDataRefrence.GetUserId(), 5));
    }

    Player NewPlayer(string name)
    {
        lock (Server.State)
        {
            Player p = Server.State.NewUser(0);
            p.Name = name;
            return p;
        }
    }

    // the rows a page's list shows: the row prefab's clones under the list's content
    static List<Transform> Rows(BaseLevelBehaviour page)
    {
        List<Transform> rows = new List<Transform>();
        foreach (Transform row in page.GetComponentInChildren<ListView>().ListviewContent.transform) rows.Add(row);
        return rows;
    }

    static string RowName(Transform row) { return row.Find("Player").GetComponent<Text>().text; }

    // job 35
    [Fact]
    public void FriendListShowsFriendsSearchesAddsChallengesAndOpensAProfile()
    {
        LogInAsNewGuest();
        Player friend = NewPlayer("一个很长很长的名字"), other = NewPlayer("路人甲");
        lock (Server.State) { Server.State.Find(Variables.UserInfo.userId).Friends.Add(friend.Id); friend.Friends.Add(Variables.UserInfo.userId); }
        GameHost.Play("onShowFriend");
        FriendController page = Top<FriendController>();
        Assert.True(RunUntil(() => Rows(page).Count == 1, 5));
        Assert.Equal("一个很长....", RowName(Rows(page)[0]));
        Rows(page)[0].Find("HeadImage").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("PersonalCenterPage", TopPage);
        Assert.Equal(friend.Id, GameHost.Top().GetParams("user_id_show"));
        RunUntil(() => false, 0.5f);
        GameHost.Play("back");
        Assert.True(RunUntil(() => TopPage == "FriendMainPage", 1));

        page.Inp_searchKey.text = " ";
        GameHost.Play("onViewChangeToSearch");
        RunUntil(() => false, 0.5f);
        Assert.Equal("一个很长....", RowName(Rows(page)[0]));
        page.Inp_searchKey.text = "nobody";
        GameHost.Play("onViewChangeToSearch");
        Assert.True(RunUntil(() => page.searchNoneFriend.activeSelf && Rows(page).Count == 0, 5));

        page.Inp_searchKey.text = "路人";
        GameHost.Play("onViewChangeToSearch");
        Assert.True(RunUntil(() => Rows(page).Count == 1 && RowName(Rows(page)[0]) == "路人甲", 5));
        Rows(page)[0].Find("FriendRightButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(RunUntil(() => { lock (Server.State) return other.Friends.Contains(Variables.UserInfo.userId); }, 5));

        Rows(page)[0].Find("FriendRightButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(RunUntil(() => TopPage == "HighLadderMatchPage", 5));
        Assert.Equal(other.Id, GameHost.Top().GetParams("opponent_id"));
        Assert.Equal("路人甲", GameHost.Top().GetParams("opponent_name"));
    }
}
