// Stand-in for MeMeDa 2's game server, which is not rebuilt: a plain program on 127.0.0.1 that answers
// every memeda2-api/... path ServiceProvider calls (GET with para=<json>, and the POSTs) from the
// in-memory State, the picture upload of AsyncImageDownload.UpLoadImage, and the two sign-in user-info
// calls (Fentevan /v2/user/get, Weibo /2/users/show.json) and the push service's delivery (/push/receive) as a
// plain stand-in for those services, and the long connection (LongConnection.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class MemedaServer
{
    public class Req
    {
        public JObject P;
        public Player Me;
        public long Long(string key) { return Has(key) ? (long)P[key] : 0; }
        public int Int(string key) { return Has(key) ? (int)P[key] : 0; }
        public string Str(string key) { return Has(key) ? (string)P[key] : ""; }
        public bool Bool(string key) { return Has(key) && (bool)P[key]; }
        public JArray Array(string key) { return P[key] as JArray ?? new JArray(); }
        public bool Has(string key) { return P[key] != null && P[key].Type != JTokenType.Null; }
    }

    public readonly int HttpPort;
    public readonly string BaseUrl;
    public readonly State State;
    readonly Dictionary<string, Func<Req, JObject>> routes = new Dictionary<string, Func<Req, JObject>>();
    readonly HashSet<string> anonymous = new HashSet<string>();
    HttpListener listener;

    public MemedaServer(int httpPort)
    {
        HttpPort = httpPort;
        BaseUrl = "http://127.0.0.1:" + httpPort + "/";
        State = new State(BaseUrl + "memeda2-api/");
        AddAccountApi();
        AddHomeApi();
        AddLadderApi();
        AddTeamApi();
        AddFriendApi();
        AddRankApi();
        AddShopApi();
        AddContributeApi();
    }

    // The one place where the ports are opened.
    public void Start()
    {
        listener = new HttpListener();
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        var loop = new Thread(() => {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        });
        loop.IsBackground = true;
        loop.Start();
        StartLongConnection();
    }

    public void Stop()
    {
        if (listener != null) { listener.Close(); listener = null; }
        StopLongConnection();
    }

    // A route answers -1 when it needs the caller and none is found, unless it is anonymous.
    void Route(string path, Func<Req, JObject> handler, bool isAnonymous = false)
    {
        routes["/memeda2-api/" + path] = handler;
        if (isAnonymous)
            anonymous.Add("/memeda2-api/" + path);
    }

    public static JObject Ok(object fields = null)
    {
        var o = fields == null ? new JObject() : JObject.FromObject(fields);
        o.AddFirst(new JProperty("errorMsg", ""));
        o.AddFirst(new JProperty("errorCode", 0));
        return o;
    }

    public static JObject Err(int code, string msg)
    {
        return new JObject(new JProperty("errorCode", code), new JProperty("errorMsg", msg));
    }

    void Serve(HttpListenerContext ctx)
    {
        try
        {
            string raw = ctx.Request.RawUrl;
            string path = raw.Split('?')[0];
            var query = ParseForm(raw.Contains("?") ? raw.Substring(raw.IndexOf('?') + 1) : "");
            byte[] body = ReadAll(ctx.Request.InputStream);
            if (path == "/memeda2-api/upload/image")
                Reply(ctx, Upload(ctx.Request.ContentType, body));
            else if (path.StartsWith("/memeda2-api/upload/"))
                ServePicture(ctx, path.Substring("/memeda2-api/upload/".Length));
            else if (path.StartsWith("/memeda2-api/activity/page"))
                Reply(ctx, "text/html", Encoding.UTF8.GetBytes("<html><body>" + WebUtility.HtmlEncode(query.ContainsKey("id") ? query["id"] : "") + "</body></html>"));
            else if (path == "/v2/user/get")
                Reply(ctx, FentevanUser(query["userId"]));
            else if (path == "/2/users/show.json")
                Reply(ctx, WeiboUser(query["uid"]));
            else if (path == "/push/receive")
                Reply(ctx, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(ReceivePushes(long.Parse(query["alias"]))));
            else if (routes.ContainsKey(path))
            {
                if (ctx.Request.HttpMethod == "POST")
                    query = ParseForm(Encoding.UTF8.GetString(body));
                Reply(ctx, Call(path, query.ContainsKey("para") ? JObject.Parse(query["para"]) : new JObject()));
            }
            else
            {
                ctx.Response.StatusCode = 404;
                ctx.Response.Close();
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[server] " + e);
            try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch (Exception) { }
        }
    }

    // Resolves the caller: by its session when it sends one (a replaced session gets -9), else by its user id.
    JObject Call(string path, JObject para)
    {
        lock (State)
        {
            State.Tick();
            var r = new Req { P = para };
            string session = r.Str("session_id");
            if (session != "")
            {
                r.Me = State.Players.Values.FirstOrDefault(p => p.SessionId == session);
                if (r.Me == null)
                    return Err(-9, "您的账号已经在别处登陆");
            }
            else
            {
                long id = r.Long("user_id") != 0 ? r.Long("user_id") : r.Long("userId") != 0 ? r.Long("userId") : r.Long("curr_id");
                r.Me = State.Find(id);
            }
            if (r.Me == null && !anonymous.Contains(path))
                return Err(-1, "用户不存在");
            return routes[path](r);
        }
    }

    static Dictionary<string, string> ParseForm(string s)
    {
        var d = new Dictionary<string, string>();
        foreach (var pair in s.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0)
                d[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return d;
    }

    static byte[] ReadAll(Stream s)
    {
        var m = new MemoryStream();
        s.CopyTo(m);
        return m.ToArray();
    }

    static void Reply(HttpListenerContext ctx, JObject json)
    {
        Reply(ctx, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToString(Formatting.None)));
    }

    static void Reply(HttpListenerContext ctx, string type, byte[] bytes)
    {
        ctx.Response.ContentType = type;
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
        ctx.Response.Close();
    }

    // multipart/form-data with the binary field "file": the bytes are kept and served back at mainUrl.
    JObject Upload(string contentType, byte[] body)
    {
        string boundary = contentType == null || !contentType.Contains("boundary=") ? null
            : "--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
        byte[] file = null;
        if (boundary != null)
        {
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(body);
            foreach (var part in text.Split(new[] { boundary }, StringSplitOptions.None))
            {
                int head = part.IndexOf("\r\n\r\n");
                if (head < 0 || !part.Substring(0, head).Contains("name=\"file\""))
                    continue;
                string data = part.Substring(head + 4);
                if (data.EndsWith("\r\n"))
                    data = data.Substring(0, data.Length - 2);
                file = Encoding.GetEncoding("ISO-8859-1").GetBytes(data);
            }
        }
        if (file == null)
            return Err(1, "上传失败");
        lock (State)
        {
            State.Pictures.Add(file);
            return Ok(new { url = new { mainUrl = State.PictureUrl(State.Pictures.Count - 1) } });
        }
    }

    void ServePicture(HttpListenerContext ctx, string name)
    {
        int n;
        byte[] bytes = null;
        lock (State)
            if (int.TryParse(name.Replace(".png", ""), out n) && n >= 0 && n < State.Pictures.Count)
                bytes = State.Pictures[n];
        if (bytes == null) { ctx.Response.StatusCode = 404; ctx.Response.Close(); return; }
        Reply(ctx, "image/png", bytes);
    }

    // Sign-in user-info stand-ins: any token is accepted; the name derives from the uid.
    JObject FentevanUser(string uid)
    {
        long n;
        return new JObject(new JProperty("response", new JObject(
            new JProperty("id", long.TryParse(uid, out n) ? (JToken)n : uid),
            new JProperty("name", "人人用户" + uid),
            new JProperty("avatar", new JArray(new JObject(new JProperty("size", "LARGE"), new JProperty("url", State.BlankPicture)))))));
    }

    JObject WeiboUser(string uid)
    {
        long n;
        return new JObject(new JProperty("id", long.TryParse(uid, out n) ? (JToken)n : uid),
            new JProperty("screen_name", "微博用户" + uid), new JProperty("avatar_large", State.BlankPicture));
    }

    static void Main(string[] args)
    {
        var server = new MemedaServer(args.Length > 0 ? int.Parse(args[0]) : 8080);
        server.Start();
        Console.WriteLine("MeMeDa 2 server stand-in on " + server.BaseUrl + " (Ctrl+C to stop)");
        Thread.Sleep(Timeout.Infinite);
    }
}
