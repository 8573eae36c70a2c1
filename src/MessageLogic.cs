/*
 * Connects to the game server over TCP, reads frames on a background thread and hands them to the
 * main thread through a locked queue. Pump raises event_MessageArrivaled for each message, then
 * decodes the known command pairs into Room and Desk state and their events. When its read loop
 * ends, the reader queues its own stream, and Pump closes the connection only if that stream is
 * still MessageManage.Stream. It also keeps flags for a hand's progress, changed through the On…
 * calls, and builds the 2_11, 2_74, 3_1 and 3_7 requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

// 服务器消息（GameMsg 的 4_x 之外）。小端；b = byte，i = int32，l = int64，s = int32 字节数 + UTF-8。
// 每一帧先到 event_MessageArrivaled，再由下面解码：
//   2_11 房间结果  i ret, i opt, i roomIndex, i coinType, s desc
//        → ret = 1 时 Room.currRoomInfo = (roomIndex, coinType)；event_DecodeMsg_2_11
//   2_75 使用道具  i itemid, i num, i effictid, i use_uid, i usetarget_uid, i cointype, i coinval, i len, s desc
//        → event_DecodeMsg_2_75
//   3_2  牌桌      b deskType, i owner uid, s password → Desk.DeskType, Desk.Owner, Desk.DeskPwd
//   3_3  玩家      b changeType (Player_Change_type), PLAYER → Desk.Players；event_DeskPlayerChangeInfo
//   3_4  牌桌事件  b type (Desk_event_type), s desc, i state → G_SuanFenOverState = state；event_Desk
//   3_7  玩家名片  i ret, PLAYER → event_DecodeMsg_3_7
//   PLAYER = i uid, s nick, b siteid, b state, i deskid, b reconnect, i jiabei, i jinyan, b enable,
//            l coin0, l coin3, l coin6, s headImgName, s newhead, s autograph, i meiliLevel,
//            i winNum, i loseNum, i motoringId, i vipLevel, b n + n × (i itemid, i count) 背包,
//            b m + m × (i itemid, i count) 收到的礼物
//            （已在牌桌上的同 uid 玩家就地更新；uid = GameConfig.MyUid 的是自己，座位号定映射）
// 客户端发送：2_11 b opt, i roomIndex, i, i, i, i；2_74 i item, i num, i, i uid, b siteid, s；
//            3_1 b, i, i；3_7 i, i uid, b siteid
public static class MessageLogic
{
    public static event Action<MessageDate> event_MessageArrivaled;
    public static event Action<int, int, CurrRoomInfo, string> event_DecodeMsg_2_11;
    public static event Action<int, int, int, int, int, int, int, int, string> event_DecodeMsg_2_75;
    public static event Event_DecodeMsg_3_7 event_DecodeMsg_3_7;
    public static event Action<int, string> event_Desk;
    public static event Action<Player, int> event_DeskPlayerChangeInfo;

    /// <summary>
    /// True from OnGameStart until OnGameOver or OnGameOver_NoTick.
    /// </summary>
    public static bool IsInGameing;
    /// <summary>
    /// Set by OnGameSuanFen, cleared by OnSuanFenOver and by OnGameStart.
    /// </summary>
    public static bool IsInSuanFen;
    /// <summary>
    /// Overwritten by every 3_4 message and read by OnGameOver.
    /// </summary>
    public static int G_SuanFenOverState;   //8 = 算分结束后自动准备
    /// <summary>
    /// Connect sets it once the socket is open; Close resets it to 0.
    /// </summary>
    public static int m_LoginState;         //3 = 已连接

    //读线程放入的帧；连接断开时放入那条连接的 NetworkStream
    static Queue<object> queue = new Queue<object>();

    public static void Connect()
    {
        // Closing first drops any earlier stream and queued items before the new connection; if
        // connecting fails, the error is logged and no stream is left.
        Close();
        TcpClient client = new TcpClient();
        try
        {
            client.Connect(GameConfig.Host, GameConfig.Port);
        }
        catch (SocketException e)
        {
            Debug.LogError("connect " + GameConfig.Host + ":" + GameConfig.Port + " " + e.Message);
            return;
        }
        MessageManage.Stream = client.GetStream();
        m_LoginState = 3;
        Thread reader = new Thread(ReadFrames);
        // One background thread per connection, bound to that connection's stream, so it does not
        // keep the process running at exit.
        reader.IsBackground = true;
        reader.Start(MessageManage.Stream);
    }

    public static void Close()
    {
        NetworkStream stream = MessageManage.Stream;
        // Stream is cleared before closing, so SendMessage stops writing and a later disconnect
        // marker from this stream no longer matches in Pump.
        MessageManage.Stream = null;
        m_LoginState = 0;
        lock (queue)
        {
            queue.Clear();
        }
        if (stream != null)
        {
            stream.Close();
        }
    }

    static void ReadFrames(object arg)
    {
        NetworkStream stream = (NetworkStream)arg;
        BinaryReader reader = new BinaryReader(stream);
        try
        {
            while (true)
            {
                // BinaryReader reads the length little-endian, matching GetFrame; a negative
                // length throws in ReadBytes and ends the loop through the catch.
                int len = reader.ReadInt32();
                byte[] frame = reader.ReadBytes(len);
                // ReadBytes returns fewer bytes when the stream ends, so a short frame means the
                // server closed; a length below 2 cannot hold the command bytes.
                if (frame.Length < len || len < 2)
                {
                    break;
                }
                MessageDate msg = new MessageDate(frame[0], frame[1], frame, 2);
                lock (queue)
                {
                    queue.Enqueue(msg);
                }
            }
        }
        catch (Exception)
        {
            //连接已关闭
        }
        // However the loop ended, the stream itself goes into the queue as the disconnect signal.
        lock (queue)
        {
            queue.Enqueue(stream);
        }
    }

    /// <summary>
    /// 主线程每帧调用：把读到的帧依次发出去
    /// </summary>
    public static void Pump()
    {
        while (true)
        {
            object item;
            // The lock covers only the dequeue, so handlers run without it and do not stall the
            // reader thread.
            lock (queue)
            {
                if (queue.Count == 0)
                {
                    return;
                }
                item = queue.Dequeue();
            }
            MessageDate msg = item as MessageDate;
            if (msg == null)
            {
                // A marker from a connection already replaced or closed is ignored, so it cannot
                // close a newer connection.
                if (item == MessageManage.Stream)
                {
                    Close();
                }
                continue;
            }
            try
            {
                if (event_MessageArrivaled != null)
                {
                    event_MessageArrivaled(msg);
                }
                // Arrival handlers may have read the body, so decoding restarts at 0.
                msg.ReadPos = 0;
                Decode(msg);
            }
            catch (EndOfStreamException e)
            {
                // A body too short for its layout is logged and skipped; any other exception
                // leaves Pump with the remaining items still queued for the next call.
                Debug.LogError(e.Message);
            }
        }
    }

    static void Decode(MessageDate msg)
    {
        // Any command pair not listed below is ignored after the arrival event.
        if (msg.MessageCmd == 2 && msg.MessageSCmd == 11)
        {
            int ret = msg.ReadInt32();
            int opt = msg.ReadInt32();
            CurrRoomInfo info = new CurrRoomInfo();
            info.roomIndex = msg.ReadInt32();
            info.coinType = msg.ReadInt32();
            string desc = msg.ReadString();
            // Only result 1 replaces the current room; the event fires for every result.
            if (ret == 1)
            {
                Room.currRoomInfo = info;
            }
            if (event_DecodeMsg_2_11 != null)
            {
                event_DecodeMsg_2_11(ret, opt, info, desc);
            }
        }
        else if (msg.MessageCmd == 2 && msg.MessageSCmd == 75)
        {
            int[] v = new int[8];
            for (int i = 0; i < 8; i++)
            {
                v[i] = msg.ReadInt32();
            }
            string desc = msg.ReadString();
            if (event_DecodeMsg_2_75 != null)
            {
                event_DecodeMsg_2_75(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], desc);
            }
        }
        else if (msg.MessageCmd == 3 && msg.MessageSCmd == 2)
        {
            Desk.DeskType = msg.ReadByte();
            Desk.Owner = msg.ReadInt32();
            Desk.DeskPwd = msg.ReadString();
        }
        else if (msg.MessageCmd == 3 && msg.MessageSCmd == 3)
        {
            int type = msg.ReadByte();
            Player p = ReadPlayer(msg);
            // The change type is passed to handlers only after the player is stored on the desk.
            Desk.SetPlayer(p);
            if (event_DeskPlayerChangeInfo != null)
            {
                event_DeskPlayerChangeInfo(p, type);
            }
        }
        else if (msg.MessageCmd == 3 && msg.MessageSCmd == 4)
        {
            int type = msg.ReadByte();
            string desc = msg.ReadString();
            // For example, 8 here makes a later OnGameOver return 1.
            G_SuanFenOverState = msg.ReadInt32();
            RaiseDesk(type, desc);
        }
        else if (msg.MessageCmd == 3 && msg.MessageSCmd == 7)
        {
            int ret = msg.ReadInt32();
            Player p = ReadPlayer(msg);
            if (event_DecodeMsg_3_7 != null)
            {
                event_DecodeMsg_3_7(ret, p);
            }
        }
    }

    static Player ReadPlayer(MessageDate msg)
    {
        // The uid is looked up on the desk first, so a seated player is updated in place and
        // references to it see the new values; otherwise a new Player is filled. Fields are read
        // strictly in wire order.
        int uid = msg.ReadInt32();
        Player p = Desk.GetPlayerByID(uid);
        if (p == null)
        {
            p = new Player();
        }
        p.Uid = uid;
        p.Nick = msg.ReadString();
        p.Siteid = msg.ReadByte();
        p.State = msg.ReadByte();
        p.Deskid = msg.ReadInt32();
        p.IsReConnect = msg.ReadByte() != 0;
        p.JiabeiNum = msg.ReadInt32();
        p.JinYan = msg.ReadInt32();
        p.Enable = msg.ReadByte() != 0;
        p.m_Coin0 = msg.ReadInt64();
        p.m_Coin3 = msg.ReadInt64();
        p.m_Coin6 = msg.ReadInt64();
        p.HeadImgName = msg.ReadString();
        p.Newhead = msg.ReadString();
        p.Autograph = msg.ReadString();
        p.MeiliLevel = msg.ReadInt32();
        p.GameWinNum = msg.ReadInt32();
        p.GameLoseNum = msg.ReadInt32();
        p.MotoringID = msg.ReadInt32();
        p.VipLevel = msg.ReadInt32();
        // Reset on every decode, so a level of 0 leaves no VipInfo and any higher level gets a
        // fresh one holding just the level.
        p.VipInfo = null;
        if (p.VipLevel > 0)
        {
            p.VipInfo = new VipInfo();
            p.VipInfo.VipLevel = p.VipLevel;
        }
        p.Bag.Items = ReadItems(msg);
        p.Bag.RevItems = ReadItems(msg);
        return p;
    }

    static List<ItemSrc> ReadItems(MessageDate msg)
    {
        List<ItemSrc> items = new List<ItemSrc>();
        // The count is one byte, so a list has 0 to 255 entries; 0 gives an empty list.
        for (int n = msg.ReadByte(); n > 0; n--)
        {
            ItemSrc item = new ItemSrc();
            item.Srcid = msg.ReadInt32();
            item.Count = msg.ReadInt32();
            items.Add(item);
        }
        return items;
    }

    static void RaiseDesk(int type, string desc)
    {
        if (event_Desk != null)
        {
            event_Desk(type, desc);
        }
    }

    //一局开始
    public static void OnGameStart()
    {
        IsInGameing = true;
        IsInSuanFen = false;
    }

    //开始算分
    public static void OnGameSuanFen()
    {
        IsInSuanFen = true;
    }

    //算分面板结束：GameRun 在 G_SuanFenOverState = 8 时自己准备
    public static void OnSuanFenOver()
    {
        IsInSuanFen = false;
        // Raised through the same event as a server 3_4, with SuanFenOver and empty text.
        RaiseDesk((int)Desk_event_type.SuanFenOver, string.Empty);
    }

    public static void OnGameOver_NoTick()
    {
        IsInGameing = false;
    }

    //一局结束（4_100）：0 = 显示开始菜单；自动准备时（8）不显示
    public static int OnGameOver()
    {
        IsInGameing = false;
        // For example, after a 3_4 with state 8 this returns 1 and the start menu stays hidden;
        // any other state returns 0.
        return G_SuanFenOverState == 8 ? 1 : 0;
    }

    public static void SendMsg_2_11(byte opt, int roomIndex, int val1, int val2, int val3, int val4)
    {
        // The body is one byte then five int32s, 21 bytes, so the frame sent is 27 bytes.
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 11);
        msg.WriteDate(opt);
        msg.WriteDate(roomIndex);
        msg.WriteDate(val1);
        msg.WriteDate(val2);
        msg.WriteDate(val3);
        msg.WriteDate(val4);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_2_74(int item, int num, int val, int uid, byte siteid, string desc)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 2, 74);
        msg.WriteDate(item);
        msg.WriteDate(num);
        msg.WriteDate(val);
        msg.WriteDate(uid);
        // siteid goes out as one byte and desc as a byte count plus UTF-8.
        msg.WriteDate(siteid);
        msg.WriteDate(desc);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_3_1(byte oper, int val1, int val2)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 3, 1);
        // The body is one byte and two int32s, 9 bytes.
        msg.WriteDate(oper);
        msg.WriteDate(val1);
        msg.WriteDate(val2);
        MessageManage.SendMessage(msg);
    }

    public static void SendMsg_3_7(int type, int uid, byte siteid)
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 3, 7);
        msg.WriteDate(type);
        msg.WriteDate(uid);
        msg.WriteDate(siteid);
        MessageManage.SendMessage(msg);
    }
}

public delegate void Event_DecodeMsg_3_7(int ret, Player player);

public enum GameRunState
{
    Actually = 2,
    OverOnce = 3,
}

public enum GameState
{
    Play = GameRunState.Actually,
}

public enum GameFrom
{
    ready = 1,
    start = 2,
    gaming = 3,
}

public enum OperType
{
    AUTO = 3,
}
