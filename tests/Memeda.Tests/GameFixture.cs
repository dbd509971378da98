using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;

// The start for a test: a fresh server stand-in on a free port, the game pointed at it, the game's static
// state reset, and the scene built by the example's GameHost. The game's exceptions fail the test.
public abstract class GameFixture : IDisposable
{
    /// <summary>
    /// Each test gets its own server on its own port, so no server state carries from one test to
    /// the next.
    /// </summary>
    protected readonly MemedaServer Server;

    protected GameFixture()
    {
        // A test that failed before its Dispose can leave a connection, frames or static values
        // behind, so they are cleared before the scene is built again.
        CloseGame();
        // Port 0 has the system pick a free port. The listener is stopped before the server
        // starts, so the server can bind that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Server = new MemedaServer(((IPEndPoint)free.LocalEndpoint).Port);
        free.Stop();
        Server.Start();
        Environment.SetEnvironmentVariable("MEMEDA_API_HOST", Server.BaseUrl);
        // These two hosts take the base URL without its trailing slash; the API host keeps it.
        Environment.SetEnvironmentVariable("MEMEDA_FENTEVAN_HOST", Server.BaseUrl.TrimEnd('/'));
        Environment.SetEnvironmentVariable("MEMEDA_SINA_HOST", Server.BaseUrl.TrimEnd('/'));
        Environment.SetEnvironmentVariable("MEMEDA_SOCKET_HOST", "127.0.0.1");
        // Boot comes last, so the game reads the hosts set above.
        GameHost.Boot();
    }

    // the page on top and its controller
    protected static string TopPage { get { LevelIntent top = GameHost.Top(); return top == null ? null : top.NewPageName; } }

    protected static T Top<T>() where T : BaseLevelBehaviour { return (T)GameHost.Top().BaseBehaviour; }

    // frames of 0.05 s (with a short real pause, for the socket's replies) until the condition holds
    protected static bool RunUntil(Func<bool> condition, float maxGameSeconds)
    {
        // At most maxGameSeconds / 0.05 frames run, so 5 s gives 100 frames. The condition is
        // checked once more after the loop, so a condition met on the last frame still counts.
        for (float t = 0; t < maxGameSeconds && !condition(); t += 0.05f)
        {
            Host.Frame(0.05f);
            Thread.Sleep(1);
        }
        return condition();
    }

    // another user, known to the server, with its profile done
    protected Player OtherUser(string name)
    {
        // The server answers on its own threads, so its state is only touched under this lock.
        lock (Server.State)
        {
            Player p = Server.State.NewUser(0);
            p.Name = name;
            p.ProfileDone = true;
            return p;
        }
    }

    // a new player as the game makes one: the login (a guest's, or this login handler's), the first profile filled in
    // on its page (a head picture, name, gender, province), then home; setup changes the server's data for the player
    // before the profile is saved, so that the home page reads it
    protected Player NewPlayerAtHome(Action<Player> setup = null, string province = "北京市|京", string login = "OnGuestLoginSure")
    {
        Assert.True(RunUntil(() => TopPage == "AccountLoginPage", 5));
        GameHost.Play(login);
        Assert.True(RunUntil(() => TopPage == "AccountInfoInitPage", 5));
        Player me;
        lock (Server.State)
        {
            // The player is found by the id the game logged in with.
            me = Server.State.Find(LightDataRefrence.GetUserId());
            if (setup != null) setup(me);
        }
        GameHost.Play("ChoosePictureFromAlbum");
        // Half a second of frames for the picked picture to be taken in.
        RunUntil(() => false, 0.5f);
        GameHost.Play("NameEditEnd 新玩家");
        GameHost.Play("setPlayerMen true");
        GameHost.Play("setPlayerProvince " + province);
        // Home only counts once UserInfo is a new object, read after the profile is saved.
        UserBean saved = Variables.UserInfo;
        GameHost.Play("onEditFinish");
        // home, once its user/getuser reply is read
        Assert.True(RunUntil(() => TopPage == "GameMainPage" && Variables.UserInfo != saved && Variables.UserInfo.userId == me.Id, 5));
        return me;
    }

    // the game started again on this device: what it saved (PlayerPrefs) is kept
    protected static void Restart()
    {
        // Only the scene's roots are destroyed; PlayerPrefs are left alone, as a device keeps
        // them.
        foreach (string root in new[] { "Canvas", "Main Camera", "BreakHeartManager" })
            if (GameObject.Find(root) != null) UnityEngine.Object.DestroyImmediate(GameObject.Find(root));
        ResetStatics();
        GameHost.Boot();
    }

    public virtual void Dispose()
    {
        // The errors are copied first, because CloseGame resets Host.
        List<Exception> errors = new List<Exception>(Host.Errors);
        Server.Stop();
        CloseGame();
        // The assert comes last, so the server and the game are closed even when it fails.
        Assert.Empty(errors);
    }

    static void CloseGame()
    {
        // The check keeps Close from making a new instance just to close it.
        if (LongConnectionManager.IsInstanceExist()) LongConnectionManager.GetInstance().Close();
        Host.Reset();
        ResetStatics();
    }

    // the game's static fields back to their first values (the compiler's lambda caches are kept)
    static void ResetStatics()
    {
        foreach (Type t in typeof(LevelManager).Assembly.GetTypes())
        {
            // Open generic types can't have their static fields set. Compiler-generated types are
            // skipped.
            if (t.ContainsGenericParameters || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Running the static constructor again gives back the fields' initial values over the
            // defaults just set, so zeroing has to come first.
            if (t.TypeInitializer != null) t.TypeInitializer.Invoke(null, null);
        }
    }
}
