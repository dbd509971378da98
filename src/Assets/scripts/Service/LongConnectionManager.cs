using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

// 长连接: the socket of the ladder match (port 5001), the team battle (6001) and the friend challenge (7001).
// Messages are JSON objects, one a line (UTF-8, '\n'), each carrying its message code in "type"; a reply is
// handed, on the receiving thread, to the handler registered under its code, and dropped when there is none.
// The host is MEMEDA_SOCKET_HOST, else the game's server host.
public class LongConnectionManager
{
    public delegate void onReceive(JsonData data);

    private const string HOST = "api.example";
    private static readonly object instanceLock = new object();
    private static LongConnectionManager instance;

    private readonly object mLock = new object();
    private readonly Dictionary<int, onReceive> mHandlers = new Dictionary<int, onReceive>();
    private TcpClient mClient;
    private StreamWriter mWriter;

    public static LongConnectionManager GetInstance()
    {
        lock (instanceLock)
        {
            if (instance == null)
            {
                instance = new LongConnectionManager();
            }
            return instance;
        }
    }

    public static bool IsInstanceExist()
    {
        lock (instanceLock)
        {
            return instance != null;
        }
    }

    public void Connect(int port)
    {
        Close();
        TcpClient client = new TcpClient();
        try
        {
            client.Connect(Environment.GetEnvironmentVariable("MEMEDA_SOCKET_HOST") ?? HOST, port);
        }
        catch (SocketException)
        {
            client.Close();
            return;
        }
        lock (mLock)
        {
            mClient = client;
            mWriter = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
        }
        Thread receiver = new Thread(() => Receive(client));
        receiver.IsBackground = true;
        receiver.Start();
    }

    public void Send(string message)
    {
        lock (mLock)
        {
            if (mWriter == null)
            {
                return;
            }
            try
            {
                mWriter.Write(message + "\n");
                mWriter.Flush();
            }
            catch (Exception)
            {
                CloseLocked();
            }
        }
    }

    // A later handler for the same code replaces the earlier one.
    public void AddHandler(int code, onReceive handler)
    {
        lock (mLock)
        {
            mHandlers[code] = handler;
        }
    }

    public void ClearHandler()
    {
        lock (mLock)
        {
            mHandlers.Clear();
        }
    }

    public void Close()
    {
        lock (mLock)
        {
            CloseLocked();
        }
    }

    public bool isConnected()
    {
        lock (mLock)
        {
            return mClient != null && mClient.Connected;
        }
    }

    public bool isClose()
    {
        return !isConnected();
    }

    private void CloseLocked()
    {
        if (mClient != null)
        {
            mClient.Close();
            mClient = null;
            mWriter = null;
        }
    }

    // Runs until this connection ends or another one replaces it; a handler may close and connect again.
    private void Receive(TcpClient client)
    {
        try
        {
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                onReceive handler;
                JsonData data = JsonMapper.ToObject(line);
                lock (mLock)
                {
                    if (client != mClient)
                    {
                        return;
                    }
                    mHandlers.TryGetValue((int)data["type"], out handler);
                }
                if (handler != null)
                {
                    try
                    {
                        handler(data);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogError("LongConnectionManager: the handler of " + line + " failed: " + e);
                    }
                }
            }
        }
        catch (IOException)
        {
        }
        catch (ObjectDisposedException)
        {
        }
        lock (mLock)
        {
            if (client == mClient)
            {
                CloseLocked();
            }
        }
    }
}
