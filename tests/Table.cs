using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The table scene of the start joined to the server stand-in on loopback, as the program joins them.
public class Table : IDisposable
{
    public TableScene Scene;
    public FrameServer Server;
    int arrived;

    public Table()
    {
        Engine.Reset();
        // Static events and desk state outlive the scenes of earlier tests.
        foreach (Type t in new[] { typeof(MessageLogic), typeof(OperWWW) })
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }
        for (byte i = 0; i < 4; i++)
        {
            Player p = new Player();
            p.Uid = i == 0 ? GameConfig.MyUid : 0;
            p.Siteid = i;
            Desk.SetPlayer(p);
        }
        Room.currRoomInfo = new CurrRoomInfo();
        Desk.DeskType = 0;
        Desk.Owner = 0;
        Desk.DeskPwd = string.Empty;
        MessageLogic.IsInGameing = false;
        MessageLogic.IsInSuanFen = false;
        MessageLogic.G_SuanFenOverState = 0;
        Server = new FrameServer(0, 0, AppContext.BaseDirectory);
        Server.Start();
        GameConfig.Port = Server.TcpPort;
        GameConfig.WebUrl = "http://" + GameConfig.Host + ":" + Server.HttpPort + "/";
        GameConfig.URL_GameAdPic = GameConfig.WebUrl + "ad/{0}/{1}";
        Scene = TableScene.Build();
        MessageLogic.event_MessageArrivaled += m => Interlocked.Increment(ref arrived);
        Run(0.1f);
        Server.WaitClient();
    }

    public void Dispose()
    {
        MessageLogic.Close();
        Server.Stop();
    }

    public T Get<T>() where T : Component
    {
        return Scene.Get<T>();
    }

    // Sends each frame ("CMD SCMD FIELD...", the server script's syntax) and runs frames until the client has taken it.
    public void Send(params string[] frames)
    {
        foreach (string frame in frames)
        {
            int before = Volatile.Read(ref arrived);
            Server.Play("send " + frame);
            for (int i = 0; i < 500 && Volatile.Read(ref arrived) == before; i++)
            {
                Thread.Sleep(2);
                Engine.Step(0.001f);
            }
            if (Volatile.Read(ref arrived) == before)
            {
                throw new TimeoutException("client did not take " + frame);
            }
            Engine.Step(0.001f);
        }
    }

    // Runs frames of the stand-in clock (1/30 s each) for that many seconds.
    public void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += 1f / 30f)
        {
            Engine.Step(1f / 30f);
        }
    }

    // The bodies of the frames the client sent with that cmd/scmd so far (waits up to 2 s for the first).
    public List<byte[]> Sent(byte cmd, byte scmd)
    {
        for (int i = 0; i < 200; i++)
        {
            lock (Server)
            {
                List<byte[]> found = Server.Received.ToList().Where(f => f[0] == cmd && f[1] == scmd).Select(f => f.Skip(2).ToArray()).ToList();
                if (found.Count > 0 || i == 199)
                {
                    return found;
                }
            }
            Thread.Sleep(10);
        }
        return null;
    }

    // The bodies of the frames the client sent with that cmd/scmd once there are n (waits up to 2 s; for n = 0, 150 ms),
    // which must be all of them.
    public List<byte[]> Sent(byte cmd, byte scmd, int n)
    {
        List<byte[]> got = null;
        Thread.Sleep(n == 0 ? 150 : 0);
        for (int i = 0; i < 200; i++)
        {
            lock (Server)
            {
                got = Server.Received.Where(f => f[0] == cmd && f[1] == scmd).Select(f => f.Skip(2).ToArray()).ToList();
            }
            if (got.Count >= n)
            {
                break;
            }
            Thread.Sleep(10);
        }
        Assert.Equal(n, got.Count);
        return got;
    }

    public GameObject Obj(string path)
    {
        return Scene.Obj(path);
    }

    public bool On(string path)
    {
        return Obj(path).activeInHierarchy;
    }

    public string Text(string path)
    {
        return Obj(path).GetComponent<UILabel>().text;
    }

    // The label's text while it shows, else null.
    public string Shown(string path)
    {
        return On(path) ? Text(path) : null;
    }
}
