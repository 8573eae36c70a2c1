/*
 * Exercises the client's framing and message dispatch over a real loopback TCP connection, with
 * the test acting as the server. Each test starts from a fresh connection made in the constructor,
 * writes frames built by Frame into the server stream and calls PumpUntil, since frames reach
 * subscribers only when MessageLogic.Pump runs. Outgoing frames are read back with ReadFromClient
 * and compared byte for byte with Frame's output, so Frame defines the wire layout in both
 * directions. Dispose closes the connection and resets the static desk, room and round state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

// The network layer against a loopback listener that plays the server.
public class NetTests : IDisposable
{
    TcpListener listener;
    NetworkStream server;
    List<string> log = new List<string>();

    public NetTests()
    {
        // Static events outlive other tests' scenes: start without subscribers.
        foreach (FieldInfo f in typeof(MessageLogic).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            // Only delegate-typed fields, the backing fields of the static events, are cleared;
            // other static state such as m_LoginState is left alone.
            if (typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                f.SetValue(null, null);
            }
        }
        // Port 0 lets the OS choose a free port, which is then read back into GameConfig.Port so
        // the client connects to this listener.
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        GameConfig.Host = "127.0.0.1";
        GameConfig.Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        GameConfig.MyUid = 1001;
        // Connect must come before Accept, because AcceptTcpClient blocks until the client's
        // connection is pending.
        MessageLogic.Connect();
        Accept();
        // Subscribed before any test's own handlers, so each "frame" entry lands in log ahead of
        // the decoded entries for the same message.
        MessageLogic.event_MessageArrivaled += m => log.Add("frame " + m.MessageCmd + "_" + m.MessageSCmd);
    }

    public void Dispose()
    {
        // The client is closed before the listener stops, so the next test's constructor starts
        // from a closed connection.
        MessageLogic.Close();
        listener.Stop();
        // Leave the static desk as a fresh program has it.
        Room.currRoomInfo = new CurrRoomInfo();
        Desk.DeskType = 0;
        Desk.Owner = 0;
        Desk.DeskPwd = string.Empty;
        MessageLogic.G_SuanFenOverState = 0;
        // Rebuilds all four seats, with my uid at site 0 and uid 0 elsewhere, replacing the
        // players set by SeatsAreNumberedFromMySeat or by the desk messages.
        for (byte i = 0; i < 4; i++)
        {
            Player p = new Player();
            p.Uid = i == 0 ? GameConfig.MyUid : 0;
            p.Siteid = i;
            Desk.SetPlayer(p);
        }
    }

    void Accept()
    {
        server = listener.AcceptTcpClient().GetStream();
        // With this timeout, a read for bytes the client never sends fails after 5 s instead of
        // hanging the test run.
        server.ReadTimeout = 5000;
    }

    /// <summary>
    /// Strings are written as an int byte count followed by UTF-8 bytes, and ints and longs as
    /// little-endian values. The prefix counts the body plus the two command bytes. For example,
    /// Frame(3, 7, 1, -5, (byte)2) has a 9-byte body, a prefix of 11 and 15 bytes in all.
    /// </summary>
    static byte[] Frame(byte cmd, byte scmd, params object[] fields)
    {
        MemoryStream body = new MemoryStream();
        BinaryWriter w = new BinaryWriter(body);
        foreach (object f in fields)
        {
            if (f is string s) { byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); }
            else if (f is byte b1) w.Write(b1);
            else if (f is long l) w.Write(l);
            else w.Write((int)f);
        }
        MemoryStream frame = new MemoryStream();
        w = new BinaryWriter(frame);
        w.Write((int)body.Length + 2);
        w.Write(cmd);
        w.Write(scmd);
        w.Write(body.ToArray());
        return frame.ToArray();
    }

    /// <summary>
    /// The fields follow the order in which the client decodes a player record: coin0 is the tenth
    /// field, and DeskPlayerAndCardMessagesFillTheDesk asserts where the later values land.
    /// </summary>
    static object[] PlayerRec(int uid, byte site, long coin0)
    {
        return new object[] { uid, "nick" + uid, site, (byte)10, 7, (byte)0, 2, 0, (byte)1, coin0, 30L, 600L,
            "h", "", "sig", 3, 4, 5, 0, 2, (byte)1, 3, 5, (byte)1, 5, 9 };
    }

    /// <summary>
    /// Joins a leading field, such as a change type or result, with a player record into one
    /// argument list for Frame.
    /// </summary>
    static object[] Cat(params object[][] parts)
    {
        List<object> all = new List<object>();
        foreach (object[] p in parts) all.AddRange(p);
        return all.ToArray();
    }

    void Serve(byte[] bytes)
    {
        server.Write(bytes, 0, bytes.Length);
    }

    byte[] ReadFromClient(int n)
    {
        byte[] buf = new byte[n];
        // Read can return fewer bytes than asked for, so it loops until n bytes arrive. A return
        // of 0 means the client closed the connection.
        for (int got = 0; got < n; )
        {
            int r = server.Read(buf, got, n - got);
            Assert.True(r > 0, "connection closed");
            got += r;
        }
        return buf;
    }

    static void PumpUntil(Func<bool> done)
    {
        // Gives up after 300 rounds of 10 ms, about 3 s, and then the final assert fails the test.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Thread.Sleep(10);
            MessageLogic.Pump();
        }
        Assert.True(done());
    }

    [Fact]
    public void FramesGoBothWaysAndArriveOnlyThroughPump()
    {
        // State 3 is the value reached once the constructor's connection is up;
        // ClosedConnectionsEndTheLogin shows it returning to 0.
        Assert.Equal(3, MessageLogic.m_LoginState);
        MessageLogic.SendMsg_2_74(3, 2, 0, 1002, 1, "hi");
        MessageLogic.SendMsg_3_7(1, -5, 2);
        byte[] want = Frame(2, 74, 3, 2, 0, 1002, (byte)1, "hi");
        Assert.Equal(want, ReadFromClient(want.Length));
        want = Frame(3, 7, 1, -5, (byte)2);
        Assert.Equal(want, ReadFromClient(want.Length));

        byte[] got = null;
        MessageLogic.event_MessageArrivaled += m => got = new byte[] { m.MessageCmd, m.MessageSCmd, m.ReadByte(), m.ReadByte(), (byte)m.ReadInt32() };
        // The handler reads two bytes and then an int, matching the (byte)1, (byte)5, 17 body.
        Serve(Frame(4, 21, (byte)1, (byte)5, 17));
        Thread.Sleep(200);
        // The frame has had time to arrive, but nothing is dispatched until Pump is called.
        Assert.Null(got);
        PumpUntil(() => got != null);
        Assert.Equal(new byte[] { 4, 21, 1, 5, 17 }, got);
    }

    [Fact]
    public void RoomAndItemMessagesReachTheirEventsAfterTheFrameEvent()
    {
        Room.currRoomInfo = new CurrRoomInfo();
        // A GameMsg-like reader moves through the frame first; the decoder still reads it whole.
        MessageLogic.event_MessageArrivaled += m => m.ReadByte();
        MessageLogic.event_DecodeMsg_2_11 += (ret, opt, info, desc) =>
            log.Add("2_11 " + ret + " " + opt + " " + info.roomIndex + " " + info.coinType + " " + desc);
        MessageLogic.event_DecodeMsg_2_75 += (item, num, eff, uid, target, ct, cv, len, desc) =>
            log.Add("2_75 " + item + " " + num + " " + eff + " " + uid + " " + target + " " + ct + " " + cv + " " + len + " " + desc);
        Serve(Frame(2, 11, 1, 2, 1, 1, "离开"));
        Serve(Frame(2, 11, 0, 2, 2, 0, "no"));
        Serve(Frame(2, 75, 5, 1, 9, 1001, 1002, 1, -300, 4, "花"));
        // Six entries means three frames, each giving a frame entry and a decoded entry.
        PumpUntil(() => log.Count == 6);
        Assert.Equal(new[] { "frame 2_11", "2_11 1 2 1 1 离开", "frame 2_11", "2_11 0 2 2 0 no",
            "frame 2_75", "2_75 5 1 9 1001 1002 1 -300 4 花" }, log);
        // only a successful result moves me to its room
        Assert.Equal(1, Room.currRoomInfo.roomIndex);
        Assert.Equal(1, Room.currRoomInfo.coinType);
    }

    [Fact]
    public void SeatsAreNumberedFromMySeat()
    {
        GameConfig.MyUid = 1001;
        int[] uids = { 1002, 1003, 1004, 1001 };
        byte[] sites = { 0, 1, 3, 2 };   // my own record comes last
        for (int i = 0; i < 4; i++)
        {
            Player p = new Player();
            p.Uid = uids[i];
            p.Siteid = sites[i];
            Desk.SetPlayer(p);
        }
        Assert.Equal(2, Desk.GetMySiteID());
        // My site is 2. Site 3 gives (3 - 2 + 4) % 4 = 1, so uid 1004 sits at index 1, and site 0
        // gives 2, so uid 1002 sits at index 2.
        int[] expect = { 1001, 1004, 1002, 1003 };   // index = (site - 2 + 4) % 4
        for (byte i = 0; i < 4; i++)
        {
            Assert.Equal(expect[i], Desk.Players[i].Uid);
            Assert.Equal(i, Desk.Players[i].PlayerIndex);
            Assert.Equal(i, Desk.GetPlayerIndexBySiteId((byte)((i + 2) % 4)));
        }
        Assert.Same(Desk.Players[3], Desk.GetPlayerByID(1003));
        Assert.Null(Desk.GetPlayerByID(999));
    }

    [Fact]
    public void DeskPlayerAndCardMessagesFillTheDesk()
    {
        List<Player> changed = new List<Player>();
        MessageLogic.event_DeskPlayerChangeInfo += (p, type) => { changed.Add(p); log.Add("change " + p.Uid + " " + type); };
        Player card = null;
        MessageLogic.event_DecodeMsg_3_7 += (ret, p) => { card = p; log.Add("card " + ret); };
        Serve(Frame(3, 2, (byte)1, 1002, "8888"));
        Serve(Frame(3, 3, Cat(new object[] { (byte)1 }, PlayerRec(1002, 1, 500L))));
        Serve(Frame(3, 3, Cat(new object[] { (byte)2 }, PlayerRec(1001, 0, 800L))));
        Serve(Frame(3, 7, Cat(new object[] { 1 }, PlayerRec(1002, 1, 900L))));
        PumpUntil(() => card != null);
        // Frame 3_2 raises no player change. The two 3_3 records raise changes of type 1 and 2 in
        // arrival order.
        Assert.Equal(new[] { "frame 3_2", "frame 3_3", "change 1002 1", "frame 3_3", "change 1001 2", "frame 3_7", "card 1" }, log);
        Assert.Equal(1, Desk.DeskType);
        Assert.Equal(1002, Desk.Owner);
        Assert.Equal("8888", Desk.DeskPwd);

        Player me = Desk.Players[0];
        // My own record lands at index 0 because seats are numbered from my seat.
        Assert.Same(changed[1], me);
        Assert.Equal(1001, me.m_Uid);
        Assert.Equal("nick1001", me.Nick);
        Assert.Equal(800L, me.m_Coin0);
        Assert.Equal(600L, me.m_Coin6);
        Assert.Equal(2, me.VipInfo.VipLevel);
        Assert.Equal(5, me.Bag.FindItem(3).Count);
        Assert.Null(me.Bag.FindItem(4));
        Assert.Equal(9, me.Bag.GetRevItemCountByID(5).Count);
        // the card updates the seated player in place
        Assert.Same(Desk.Players[1], card);
        Assert.Equal(1002, card.Uid);
        Assert.Equal(900L, card.m_Coin0);
    }

    [Fact]
    public void DeskEventsAndGameStateDriveTheRoundEnd()
    {
        List<string> desk = new List<string>();
        MessageLogic.event_Desk += (type, desc) => desk.Add(type + " " + desc);
        Serve(Frame(3, 4, (byte)4, "all over", 8));
        PumpUntil(() => desk.Count == 1);
        Assert.Equal("4 all over", desk[0]);
        // The int after the description of a desk event is stored as G_SuanFenOverState.
        Assert.Equal(8, MessageLogic.G_SuanFenOverState);

        MessageLogic.OnGameStart();
        Assert.True(MessageLogic.IsInGameing);
        MessageLogic.OnGameSuanFen();
        Assert.True(MessageLogic.IsInSuanFen);
        MessageLogic.OnSuanFenOver();
        Assert.False(MessageLogic.IsInSuanFen);
        // OnSuanFenOver raises event_Desk itself with type 1 and an empty description.
        Assert.Equal("1 ", desk[1]);
        MessageLogic.OnGameOver_NoTick();
        Assert.False(MessageLogic.IsInGameing);
        Assert.NotEqual(0, MessageLogic.OnGameOver());   // state 8 readies by itself: no start menu

        // This frame carries state 0, so the game over that follows returns 0.
        Serve(Frame(3, 4, (byte)5, "", 0));
        PumpUntil(() => desk.Count == 3);
        MessageLogic.OnGameStart();
        Assert.Equal(0, MessageLogic.OnGameOver());
        Assert.False(MessageLogic.IsInGameing);
    }

    [Fact]
    public void ShortFramesWaitForTheirRestOrAreDropped()
    {
        List<int> rooms = new List<int>();
        MessageLogic.event_DecodeMsg_2_11 += (ret, opt, info, desc) => rooms.Add(info.roomIndex);
        byte[] whole = Frame(2, 11, 1, 2, 7, 0, "x");
        // Nine bytes are the length prefix, both command bytes and three body bytes, which is not
        // yet a whole frame, so Pump delivers nothing.
        server.Write(whole, 0, 9);
        server.Flush();
        Thread.Sleep(200);
        MessageLogic.Pump();
        Assert.Empty(log);
        server.Write(whole, 9, whole.Length - 9);
        PumpUntil(() => rooms.Count == 1);
        Assert.Equal(7, rooms[0]);

        // a body shorter than its reader: the frame is dropped, the next one still arrives
        Serve(Frame(2, 11, 1, (byte)2));
        Serve(Frame(2, 11, 1, 2, 8, 0, "y"));
        PumpUntil(() => rooms.Count == 2);
        Assert.Equal(8, rooms[1]);
        Assert.Equal(new[] { "frame 2_11", "frame 2_11", "frame 2_11" }, log);
        Assert.Equal(3, MessageLogic.m_LoginState);
    }

    [Fact]
    public void ClosedConnectionsEndTheLogin()
    {
        MessageLogic.Close();
        Assert.Equal(0, MessageLogic.m_LoginState);
        // A server-side read that returns 0 shows that the client closed its end.
        Assert.Equal(0, server.Read(new byte[1], 0, 1));
        MessageLogic.SendMsg_3_1(2, 0, 0);   // dropped, nothing thrown

        MessageLogic.Connect();
        Accept();
        Assert.Equal(3, MessageLogic.m_LoginState);
        Serve(Frame(3, 4, (byte)5, "bye", 0));
        // The client's next read sees the server close, which ends the login. The 3_4 frame sent
        // just before is still delivered first.
        server.Close();
        PumpUntil(() => MessageLogic.m_LoginState == 0);
        Assert.Equal(new[] { "frame 3_4" }, log);   // what came before the close still arrives
        // Sending after the server has gone must also not throw.
        MessageLogic.SendMsg_3_1(2, 0, 0);
    }
}
