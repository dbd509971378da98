// Server stand-in, friends and players: friend list, add and delete, search, friends from a platform
// or the address book (contacts as [{"name","phone"}]), challenge pushes (kept in State.Pushes, handed to the push
// service's stand-in per receiver; a team invitation's receivers join its battle), a player's record.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    void AddFriendApi()
    {
        Route("user/listPageFriend", FriendList);
        Route("user/addFriend", AddFriend);
        Route("user/delFriend", r => {
            var f = State.Find(r.Long("friend_id"));
            if (f == null || !r.Me.Friends.Remove(f.Id))
                return Err(1, "不是好友");
            f.Friends.Remove(r.Me.Id);
            return Ok();
        });
        Route("user/searchFriends", SearchFriends);
        Route("user/listPlatformFriends", r => Ok(new { inviteList = Invites(r.Me, r.Int("user_type")) }));
        Route("user/addresslist", r => { r.Me.AddressBook = r.Array("address"); return Ok(new { inviteList = Invites(r.Me, 3) }); });
        Route("user/searchInPlatform", r => Ok(new { inviteList = Invites(r.Me, r.Int("user_type")).Where(i => ((string)i["user_name"]).Contains(r.Str("keyword"))) }));
        Route("push/usePush", r => { State.Pushes.Add(r.P); return Ok(); }, true);
        Route("push/batchUsesPush", r =>
        {
            State.Pushes.Add(r.P);
            // a team friend challenge's invitation ("1|name|challengerId|roomId"): its receivers are members of the battle
            string[] f = ((string)r.P["params"]["params"]).Split('|');
            TeamBattle b;
            if (f[0] == "1" && State.TeamBattles.TryGetValue(long.Parse(f[3]), out b))
                b.Members.AddRange(r.P["bachUsersId"].Values<long>().Except(b.Members).ToList());
            return Ok();
        }, true);
        Route("user/userrecord", UserRecord);
    }

    // The push service's stand-in: the params of the pushes (push/usePush, push/batchUsesPush) to this user that it
    // was not given before, a line each, oldest first.
    string ReceivePushes(long userId)
    {
        lock (State)
        {
            var mine = State.Pushes.Where(p => p["userId"] != null && (long)p["userId"] == userId
                || p["bachUsersId"] is JArray && p["bachUsersId"].Values<long>().Contains(userId)).ToList();
            int given;
            State.PushesGiven.TryGetValue(userId, out given);
            State.PushesGiven[userId] = mine.Count;
            return string.Join("\n", mine.Skip(given).Select(p => (string)p["params"]["params"]));
        }
    }

    static JObject FriendJson(Player p)
    {
        return new JObject { { "user_id", p.Id }, { "user_name", p.Name }, { "head_url", p.HeadUrl }, { "gender", p.Gender } };
    }

    // startset: page number from 1, offset: page size. An empty list is answered with errorCode -1.
    JObject FriendList(Req r)
    {
        int size = r.Int("offset");
        var friends = new JArray(r.Me.Friends.Select(State.Find).Skip((r.Int("startset") - 1) * size).Take(size).Select(FriendJson));
        var reply = friends.Count == 0 ? Err(-1, "暂无好友") : Ok();
        reply["friends"] = friends;
        return reply;
    }

    // Several ids add them all; adding one who is already a friend answers 1.
    JObject AddFriend(Req r)
    {
        var ids = r.Array("friend_ids").Select(t => (long)t).ToList();
        if (ids.Count == 1 && r.Me.Friends.Contains(ids[0]))
            return Err(1, "已经是好友");
        foreach (var f in ids.Select(State.Find).Where(f => f != null && f != r.Me))
        {
            r.Me.Friends.Add(f.Id);
            f.Friends.Add(r.Me.Id);
        }
        return Ok();
    }

    // search: part of a name, or an id; start..end: the rows wanted, from 1.
    JObject SearchFriends(Req r)
    {
        string key = r.Str("search");
        var found = State.Players.Values.Where(p => p != r.Me && (p.Name.Contains(key) || p.Id.ToString() == key))
            .Skip(r.Int("start") - 1).Take(r.Int("end") - r.Int("start") + 1)
            .Select(p => { var j = FriendJson(p); j["is_or_not"] = r.Me.Friends.Contains(p.Id) ? 1 : 0; return j; });
        return Ok(new { lists = found });
    }

    // Type 1/2: the players who signed in with that platform, and a friend there who has not joined (flag 0);
    // type 3: the address book, registered or not (flag).
    List<JObject> Invites(Player me, int type)
    {
        if (type != 3)
            return State.Players.Values.Where(p => p != me && (type == 1 ? p.FentevanId : p.WeiboId) != null).Select(p => new JObject {
                { "user_id", p.Id }, { "user_name", p.Name }, { "head_url", p.HeadUrl }, { "flag", 1 },
                { "platform_id", type == 1 ? p.FentevanId : p.WeiboId } }).Concat(new[] { new JObject {
                { "user_id", 0 }, { "user_name", (type == 1 ? "人人用户" : "微博用户") + "20160002" }, { "head_url", State.BlankPicture },
                { "flag", 0 }, { "platform_id", "20160002" } } }).ToList();
        return me.AddressBook.Select(c => {
            string phone = c is JObject ? (string)c["phone"] : (string)c;
            var p = State.Players.Values.FirstOrDefault(x => x.Phone == phone && x != me);
            return new JObject { { "user_id", p == null ? 0 : p.Id }, { "user_name", p != null ? p.Name : c is JObject ? (string)c["name"] : phone },
                { "head_url", p == null ? State.BlankPicture : p.HeadUrl }, { "flag", p == null ? 0 : 1 }, { "platform_id", phone } };
        }).ToList();
    }

    static JObject RecordJson(Record rec)
    {
        return new JObject { { "win", rec.Win }, { "lose", rec.Lose }, { "draw", rec.Draw }, { "maxscore", rec.MaxScore }, { "topics", TopTopics(rec.TopicBest) } };
    }

    // user_id: the player shown; the caller is found by its session.
    JObject UserRecord(Req r)
    {
        var p = State.Find(r.Long("user_id"));
        if (p == null)
            return Err(1, "用户不存在");
        return Ok(new { result = new JObject {
            { "user_id", p.Id }, { "headUrl", p.HeadUrl }, { "name", p.Name }, { "money", p.Money }, { "level", p.Level },
            { "province", p.Region }, { "gender", p.Gender }, { "thisweek", RecordJson(p.ThisWeek) }, { "lastWeek", RecordJson(p.LastWeek) },
            { "total", RecordJson(p.Total) }, { "isFriend_flag", r.Me.Friends.Contains(p.Id) ? 1 : 0 } } });
    }
}
