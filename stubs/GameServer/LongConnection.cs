// Server stand-in, the long connection of LongConnectionManager on 127.0.0.1: ports 5001 (ladder), 6001 (team
// battle) and 7001 (friend challenge). One JSON object a line, its code in "type"; each request is answered
// with the code the pages register their handler under. Two players waiting on the same port (and room) are
// paired; a lone ladder player asking for a robot gets one; a lone team player is given robots after a wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    // A lone team player's robots come after 40 s of real time: after the match page's own 30-second dialog
    // (its clock is real time on a device), so that the dialog's "wait" leads to them.
    const int TeamWaitMillis = 40000;

    // One per connection; UserId is 0 until the connection registers.
    class Seat
    {
        public int Port;
        public TcpClient Conn;
        public StreamWriter Out;
        public string Cid = "";
        public long UserId, Target;
        public int ExamType;
        public bool Waiting, Playing;
        public Seat Opponent;
        public Timer TeamTimer;
    }

    readonly List<TcpListener> socketListeners = new List<TcpListener>();
    readonly List<Seat> seats = new List<Seat>();

    void StartLongConnection()
    {
        foreach (int port in new[] { 5001, 6001, 7001 })
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            socketListeners.Add(listener);
            var loop = new Thread(() => {
                while (true)
                {
                    TcpClient conn;
                    try { conn = listener.AcceptTcpClient(); } catch (Exception) { return; }
                    var seat = new Seat { Port = port, Conn = conn, Out = new StreamWriter(conn.GetStream(), new UTF8Encoding(false)) };
                    lock (State)
                        seats.Add(seat);
                    new Thread(() => ServeSeat(seat)) { IsBackground = true }.Start();
                }
            });
            loop.IsBackground = true;
            loop.Start();
        }
    }

    void StopLongConnection()
    {
        foreach (var listener in socketListeners)
            listener.Stop();
        socketListeners.Clear();
        lock (State)
        {
            foreach (var seat in seats)
            {
                seat.Waiting = false;
                if (seat.Conn != null)
                    seat.Conn.Close();
            }
            seats.Clear();
        }
    }

    void ServeSeat(Seat me)
    {
        var conn = me.Conn;
        try
        {
            var reader = new StreamReader(conn.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (State)
                {
                    try { OnSocketMessage(me, JObject.Parse(line)); }
                    catch (Exception e) { Console.Error.WriteLine("[socket] " + line + ": " + e); }
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        lock (State)
        {
            if (me.Conn != conn)
                return;
            me.Conn = null;
            // kept while its battle goes on, for the player to come back (808)
            if (!(me.Playing && me.Opponent != null && me.Opponent.Conn != null))
                Leave(me);
        }
    }

    void OnSocketMessage(Seat me, JObject m)
    {
        int type = (int)m["type"];
        if (type == 201)
        {
            me.Cid = "c" + State.NewId();
            Push(me, 201, Ok(new { cid = me.Cid }));
        }
        else if (type == 207)
            Register(me, (long)m["userId"]);
        else if (type == 205 && me.Port == 6001)
        {
            me.ExamType = (int)m["examType"];
            var other = seats.FirstOrDefault(s => s != me && s.Port == 6001 && s.Waiting && s.ExamType == me.ExamType);
            if (other != null)
                StartTeamBattle(new[] { other, me }, 0);
            else
            {
                Wait(me);
                me.TeamTimer = new Timer(_ => { lock (State) if (me.Waiting) StartTeamBattle(new[] { me }, 2); }, null, TeamWaitMillis, Timeout.Infinite);
            }
        }
        else if (type == 205)
        {
            var other = seats.FirstOrDefault(s => s != me && s.Port == me.Port && s.Waiting);
            if (other != null) Pair(other, me); else Wait(me);
        }
        else if (type == 206)
        {
            long friend = (long)m["opponentId"];
            var other = seats.FirstOrDefault(s => s.Port == 7001 && s.Waiting && s.UserId == friend && s.Target == me.UserId);
            if (other != null)
                Pair(other, me);
            else if (seats.Any(s => s.UserId == friend && s.Playing))
                Push(me, 205, Err(2051, "对方正在游戏中"));
            else if (seats.Any(s => s.UserId == friend && s.Waiting))
                Push(me, 205, Err(2053, "对方正在匹配中"));
            else if (ChallengedBy(me.UserId, friend))
                Push(me, 205, Err(2056, "挑战已结束"));
            else
            {
                me.Target = friend;
                Wait(me);
            }
        }
        else if (type == 213 && me.Waiting)
        {
            me.Waiting = false;
            me.Playing = true;
            var robots = State.Players.Values.Where(p => p.IsRobot).ToList();
            var reply = Ok(new { user = State.PlayerCard(robots[State.RandomInt(0, robots.Count)].Id), topics = BattleTopics() });
            for (int round = 1; round <= 3; round++)
                reply["round" + round] = RobotAnswers();
            Push(me, 213, reply);
        }
        else if (type == 210)
        {
            int topicId = (int)m["topicId"];
            var questions = State.Questions.Where(q => q.SubTopicId == topicId).Select(State.QuestionJson).ToList();
            var reply = questions.Count == 0 ? Err(-1, "没有这个主题的题目") : Ok(new { parentId = (int)m["parentTopicId"], subjectGroup = questions });
            Push(me, 210, reply);
            if (me.Opponent != null)
                Push(me.Opponent, 210, reply);
        }
        else if (type == 214)
            Relay(me, 214, new { count = (int)m["count"], topicId = (int)m["topicId"] });
        else if (type == 204)
            Relay(me, 204, new { score = (int)m["score"], index = (int)m["index"] });
        else if (type == 212)
            Relay(me, 212, new { index = (int)m["index"] });
        else if (type == 219)
        {
            var challenger = seats.FirstOrDefault(s => s.Port == 7001 && s.Waiting && s.UserId == (long)m["challengerId"]);
            if (challenger != null)
            {
                challenger.Waiting = false;
                Push(challenger, 219, Err(2191, "对方拒绝了你的挑战"));
            }
            Push(me, 219, Ok());
        }
        else if (type == 433)
        {
            long examId = State.NewId();
            State.CreateTeamBattle(examId, 3, new[] { (long)m["userId"] });
            Push(me, 433, Ok(new { roomId = examId }));
        }
        else if (type == 211)
        {
            long userId = (long)m["userId"];
            foreach (var s in seats.Where(s => s == me || (s.Port == me.Port && s.UserId == userId)).ToList())
                Leave(s);
            Push(me, 211, Ok());
        }
    }

    // The last friend challenge between the two (push/usePush, params "0|name|challengerId|nil") came from the friend:
    // this player answers it.
    bool ChallengedBy(long me, long friend)
    {
        Func<JObject, long> challenger = p => p["params"] is JObject && ((string)p["params"]["params"]).StartsWith("0|")
            ? long.Parse(((string)p["params"]["params"]).Split('|')[2]) : 0;
        var last = State.Pushes.LastOrDefault(p => challenger(p) == friend && (long)p["userId"] == me || challenger(p) == me && (long)p["userId"] == friend);
        return last != null && challenger(last) == friend;
    }

    // 2071: the user is registered on this port by a live connection; 808: its connection dropped during a
    // battle that goes on, and this connection takes its place.
    void Register(Seat me, long userId)
    {
        var old = seats.FirstOrDefault(s => s != me && s.Port == me.Port && s.UserId == userId);
        if (old != null && old.Conn != null)
        {
            Push(me, 207, Err(2071, "已经注册"));
            return;
        }
        me.UserId = userId;
        if (old == null)
        {
            Push(me, 207, Ok());
            return;
        }
        me.Playing = true;
        me.Opponent = old.Opponent;
        me.Opponent.Opponent = me;
        old.Opponent = null;
        seats.Remove(old);
        Push(me, 808, Ok(new { cid = me.Cid }));
    }

    void Wait(Seat me)
    {
        me.Waiting = true;
        Push(me, 205, Err(2055, "等待对方连接"));
    }

    // Both get 205 with the other's card and cid, and the same topics.
    void Pair(Seat a, Seat b)
    {
        a.Waiting = b.Waiting = false;
        a.Playing = b.Playing = true;
        a.Opponent = b;
        b.Opponent = a;
        var topics = BattleTopics();
        foreach (var s in new[] { a, b })
        {
            var reply = Ok();
            reply.Merge(State.PlayerCard(s.Opponent.UserId));
            reply["opponentCid"] = s.Opponent.Cid;
            reply["topics"] = topics.DeepClone();
            Push(s, 205, reply);
        }
    }

    void StartTeamBattle(Seat[] players, int robotCount)
    {
        long examId = State.NewId();
        var robots = State.Players.Values.Where(p => p.IsRobot).OrderBy(p => State.RandomInt(0, 1000)).Take(robotCount).Select(p => p.Id);
        State.CreateTeamBattle(examId, players[0].ExamType, players.Select(s => s.UserId).Concat(robots).ToList());
        foreach (var s in players)
        {
            s.Waiting = false;
            Push(s, 205, Ok(new { roomId = examId }));
        }
    }

    // The sender gets direction 0, its opponent (none for a robot) direction 1.
    void Relay(Seat me, int type, object fields)
    {
        var reply = Ok(fields);
        reply["direction"] = 0;
        Push(me, type, reply);
        if (me.Opponent != null)
        {
            reply = Ok(fields);
            reply["direction"] = 1;
            Push(me.Opponent, type, reply);
        }
    }

    // The seat leaves its match or its battle; a dropped opponent kept for coming back goes with it.
    void Leave(Seat s)
    {
        s.UserId = s.Target = 0;
        s.Waiting = s.Playing = false;
        var other = s.Opponent;
        s.Opponent = null;
        if (other != null && other.Opponent == s)
        {
            other.Opponent = null;
            if (other.Conn == null)
                seats.Remove(other);
        }
        if (s.Conn == null)
            seats.Remove(s);
    }

    // Six topics a round for the three rounds, one subtopic of each topic, every subtopic once.
    JArray BattleTopics()
    {
        var start = Enumerable.Range(0, 6).Select(_ => State.RandomInt(0, 3)).ToArray();
        var topics = new JArray();
        for (int round = 0; round < 3; round++)
            for (int topic = 1; topic <= 6; topic++)
            {
                int sub = topic * 100 + (start[topic - 1] + round) % 3 + 1;
                topics.Add(new JObject { { "topic_id", sub }, { "topic_name", State.SubTopicName(sub) }, { "parent_id", topic } });
            }
        return topics;
    }

    // A robot's answers in a round: when (seconds into the round) and right (1) or wrong (0).
    JArray RobotAnswers()
    {
        var answers = new JArray();
        int tenths = 0;
        for (int i = 0; i < 5; i++)
        {
            tenths += State.RandomInt(30, 70);
            answers.Add(new JObject { { "answerTime", tenths / 10.0 }, { "right", State.RandomInt(0, 4) == 0 ? 0 : 1 } });
        }
        return answers;
    }

    static void Push(Seat to, int type, JObject reply)
    {
        if (to.Conn == null)
            return;
        reply["type"] = type;
        try
        {
            to.Out.Write(reply.ToString(Formatting.None) + "\n");
            to.Out.Flush();
        }
        catch (Exception) { }
    }
}
