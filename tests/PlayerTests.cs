using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The player's jobs at the table (discards, claim buttons, ting hints, robbing the jin) and the room,
// item, card and desk messages, through the start's scene joined to the server stand-in.
public class PlayerTests
{
    // A PLAYER record (src/MessageLogic.cs) in the script's syntax; rev = received gifts.
    static string Rec(int uid, string nick, int site, long coin, string rev = "b:0")
    {
        return "i:" + uid + " s:" + nick + " b:" + site + " b:10 i:1 b:0 i:1 i:0 b:1 l:" + coin
            + " l:120 l:300 s:1 s: s:签名 i:2 i:12 i:8 i:0 i:1 b:0 " + rev;
    }

    static void Seat(Table t)
    {
        string[] nicks = { "我", "阿明", "小芳", "老陈" };
        for (int i = 0; i < 4; i++)
            t.Send("3 3 b:2 " + Rec(1001 + i, nicks[i], i, 30000 + i));
    }

    // Seats the players, gets ready from the start menu and deals me 16 tiles (seat 1 deals).
    static void Deal(Table t, string tiles)
    {
        Seat(t);
        t.Send("3 4 b:4 s: i:0");
        t.Get<uiMainOper>().sm_Begin_Click();
        t.Send("4 10 b:0 b:1 bytes:3,4,0,0 b:1 b:0 b:16 bytes:" + tiles);
        t.Run(15f);
    }

    // Another seat draws and plays a tile.
    static void Play(Table t, int seat, int tile)
    {
        t.Send("4 20 b:" + seat + " i:0 b:" + tile + " i:70 b:0");
        t.Send("4 21 b:" + seat + " b:1 b:" + tile + " b:0");
        t.Run(0.3f);
    }

    static void Draw(Table t, int tile)
    {
        t.Send("4 20 b:0 i:0 b:" + tile + " i:70 b:0");
        t.Run(0.5f);
    }

    static void Click(Table t, int tile)
    {
        t.Scene.Hand(0).First(m => m.PaiVal == tile).gameObject.SendMessage("OnClick");
    }

    static void Hover(Table t, int tile, bool over)
    {
        t.Scene.Hand(0).First(m => m.PaiVal == tile).gameObject.SendMessage("OnHover", over);
    }

    // The claim buttons showing, in scene order.
    static string Btns(Table t)
    {
        Transform b = t.Scene.Obj("UI/Oper/Btns").transform;
        return string.Join(",", Enumerable.Range(0, b.childCount).Select(b.GetChild)
            .Where(c => c.gameObject.activeInHierarchy).Select(c => c.name));
    }

    static byte[] Discards(Table t, int seat)
    {
        return t.Scene.Row<DachuPai>(seat).Where(m => m.Visible).Select(m => m.PaiVal).ToArray();
    }

    const string Loose = "10,11,12,14,16,18,21,23,25,28,32,34,36,38,40,13";

    [Fact]
    public void DiscardByClick_PlaysTheTileOnMyTurnOnly()
    {
        using (Table t = new Table())
        {
            Deal(t, Loose);
            Click(t, 16);
            t.Run(0.3f);
            t.Sent(4, 21, 0);

            Draw(t, 33);
            Assert.Equal(17, t.Scene.Hand(0).Count);
            Assert.True(t.On("UI/Daojishi"));
            Click(t, 16);
            t.Run(0.3f);
            Assert.Equal(new byte[] { 0, 1, 16, 0 }, t.Sent(4, 21, 1).Last());
            Assert.DoesNotContain(t.Scene.Hand(0), m => m.PaiVal == 16);
            Assert.Equal(16, t.Scene.Hand(0).Count);
            Assert.Equal(new byte[] { 16 }, Discards(t, 0));
        }
    }

    [Fact]
    public void DiscardByCountdown_PlaysTheDrawnTile_TwiceOverTurnsOnAutoPlay()
    {
        using (Table t = new Table())
        {
            Deal(t, Loose);
            Draw(t, 33);
            t.Run(6f);
            Assert.True(t.On("UI/Daojishi"));
            t.Sent(4, 21, 0);
            t.Run(2.5f);
            Assert.Equal(new byte[] { 0, 1, 33, 0 }, t.Sent(4, 21, 1).Last());
            Assert.Equal(new byte[] { 33 }, Discards(t, 0));
            Assert.DoesNotContain(t.Scene.Hand(0), m => m.PaiVal == 33);
            Assert.False(t.On("UI/MainOper"));

            // The second countdown that runs out turns on auto play: the menu shows and turns last a second.
            Draw(t, 35);
            t.Run(8.5f);
            Assert.Equal(new byte[] { 0, 1, 35, 0 }, t.Sent(4, 21, 2).Last());
            Assert.True(t.On("UI/MainOper/Btn3"));
            Draw(t, 37);
            t.Run(1f);
            Assert.Equal(new byte[] { 0, 1, 37, 0 }, t.Sent(4, 21, 3).Last());
        }
    }

    [Fact]
    public void ClaimButtons_ChiPengGangHuPass_WithChoiceOfTwo()
    {
        using (Table t = new Table())
        {
            Deal(t, "10,12,13,13,21,21,21,24,25,26,32,33,34,36,38,39");
            uiGameOper oper = t.Get<uiGameOper>();

            // My left seat plays 11: two chows. Chi shows both; a tile of the second sends CHI_L 11.
            Play(t, 3, 11);
            Assert.Equal("btnChi,btnGuo", Btns(t));
            Assert.Equal(new Vector3(-94, 0, 0), t.Scene.Obj("UI/Oper/Btns/btnChi").transform.localPosition);
            Assert.True(t.On("UI/Daojishi"));
            oper.sm_chi_click();
            // the choice adds 5 s to the 8 s countdown
            t.Run(9f);
            Assert.True(t.On("UI/Daojishi"));
            Assert.Equal("btnGuo", Btns(t));
            Majiang[] sel = t.Scene.Obj("UI/Oper/Select").GetComponentsInChildren<Majiang>();
            Assert.Equal(new byte[] { 10, 11, 12, 11, 12, 13 }, sel.Select(m => m.PaiVal));
            sel[4].gameObject.SendMessage("OnClick");
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_CHI_L, 11, 0 }, t.Sent(4, 21, 1).Last());
            Assert.False(t.On("UI/Oper/Select"));
            Assert.Equal("", Btns(t));

            // Seat 1 plays 13: peng or pass; I pass. The next 13 is not offered again: passed by itself.
            Play(t, 1, 13);
            Assert.Equal("btnPeng,btnGuo", Btns(t));
            oper.sm_guo_click();
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_GUO, 0, 0 }, t.Sent(4, 21, 2).Last());
            Assert.Equal("", Btns(t));
            Assert.False(t.On("UI/Daojishi"));
            Play(t, 2, 13);
            Assert.Equal("", Btns(t));
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_GUO, 0, 0 }, t.Sent(4, 21, 3).Last());

            // Seat 2 plays 21: peng or gang; peng sends PENG 21.
            Play(t, 2, 21);
            Assert.Equal("btnPeng,btnGang,btnGuo", Btns(t));
            oper.sm_peng_click();
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_PENG, 21, 0 }, t.Sent(4, 21, 4).Last());
            Assert.Equal("", Btns(t));

            // Seat 3 plays 21 too: gang sends MGANG 21 with the discarder's site in the high nibble.
            Play(t, 3, 21);
            oper.sm_gang_click();
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_MGANG, 21, 0x32 }, t.Sent(4, 21, 5).Last());
        }
        using (Table t = new Table())
        {
            // Drawing the fourth 35 while holding four 21: gang offers both, the pick sends AGANG 35.
            Deal(t, "21,21,21,21,35,35,35,10,11,12,14,15,16,38,38,22");
            uiGameOper oper = t.Get<uiGameOper>();
            Draw(t, 35);
            Assert.Contains("btnGang", Btns(t));
            oper.sm_gang_click();
            Majiang[] sel = t.Scene.Obj("UI/Oper/Select").GetComponentsInChildren<Majiang>();
            Assert.Equal(new byte[] { 21, 35 }, sel.Select(m => m.PaiVal));
            Assert.DoesNotContain("btnGang", Btns(t));
            Assert.Contains("btnGuo", Btns(t));
            sel[1].gameObject.SendMessage("OnClick");
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_AGANG, 35, 66 }, t.Sent(4, 21, 1).Last());

            // The gang is mine; the replacement 23 wins: the client asks (4_22), the server allows, hu sends.
            t.Send("4 21 b:0 b:8 b:35 b:66");
            t.Run(0.2f);
            t.Send("4 20 b:0 i:8 b:23 i:60 b:0");
            t.Run(0.5f);
            Assert.Equal(new byte[] { 0, 0 }, t.Sent(4, 22, 1).Last());
            Assert.DoesNotContain("btnHu", Btns(t));
            t.Send("4 22 b:0 b:0 l:0 l:0 l:0");
            t.Run(0.1f);
            Assert.Contains("btnHu", Btns(t));
            oper.sm_hu_click();
            Assert.Equal(new byte[] { 0, (byte)PaiOper.OPER_HU, 23, 4 }, t.Sent(4, 21, 2).Last());
            Assert.Equal("", Btns(t));
        }
    }

    [Fact]
    public void TingHints_ButtonAfterADraw_ClickDimsOtherTiles_HoverShowsTheWaits()
    {
        using (Table t = new Table())
        {
            Deal(t, "10,11,12,13,14,15,21,22,23,37,37,37,32,32,35,36");
            Draw(t, 40);
            Assert.Equal("btnCTing", Btns(t));
            Hover(t, 40, true);
            Assert.False(t.On("UI/Oper/Ting"));
            Hover(t, 40, false);

            // The click dims the tiles whose discard leaves me not waiting.
            t.Get<uiGameOper>().sm_Ting_MouseClick();
            Color grey = new Color(0.5f, 0.5f, 0.5f);
            Assert.Equal(grey, t.Scene.Hand(0).Single(m => m.PaiVal == 21).GetComponent<UISprite>().color);
            Assert.NotEqual(grey, t.Scene.Hand(0).Single(m => m.PaiVal == 40).GetComponent<UISprite>().color);

            // Playing 40 waits on 32, 34 or 37, with the counts of those not in sight.
            Hover(t, 40, true);
            Assert.True(t.On("UI/Oper/Ting"));
            string[] tiles = Enumerable.Range(0, 9).Where(i => t.On("UI/Oper/Ting/t" + i))
                .Select(i => t.Scene.Obj("UI/Oper/Ting/t" + i).GetComponent<Majiang>().PaiVal + " " + t.Text("UI/Oper/Ting/num" + i)).ToArray();
            Assert.Equal(new[] { "32 2", "34 4", "37 1" }, tiles);
            Assert.False(t.Scene.Obj("UI/Oper/Ting/num3").GetComponent<UILabel>().enabled);
            Hover(t, 40, false);
            Assert.False(t.On("UI/Oper/Ting"));
            Hover(t, 21, true);
            Assert.False(t.On("UI/Oper/Ting"));

            // After playing 40 the button stays and shows the waits; a passed hu is not offered again.
            Click(t, 40);
            t.Send("4 21 b:0 b:1 b:40 b:0");
            t.Run(0.3f);
            Assert.Equal("btnCTing", Btns(t));
            t.Get<uiGameOper>().sm_Ting_MouseIn();
            Assert.Equal(3, Enumerable.Range(0, 9).Count(i => t.On("UI/Oper/Ting/t" + i)));
            Play(t, 1, 34);
            t.Send("4 22 b:0 b:0 l:0 l:0 l:0");
            t.Run(0.1f);
            Assert.Contains("btnHu", Btns(t));
            t.Get<uiGameOper>().sm_guo_click();
            Play(t, 2, 32);
            t.Sent(4, 22, 2);
            t.Send("4 22 b:0 b:0 l:0 l:0 l:0");
            t.Run(0.1f);
            Assert.DoesNotContain("btnHu", Btns(t));
        }
    }

    [Fact]
    public void RobTheJin_OfferShowsRobAndSkip_EachSendsItsAnswer()
    {
        using (Table t = new Table())
        {
            // Waiting on 38: the jin completes the hand.
            Deal(t, "10,11,12,13,14,15,21,22,23,24,25,26,32,33,34,38");
            t.Send("4 11 b:0 b:1 b:27 b:0");
            t.Run(5f);
            t.Send("4 14 b:0 b:0 b:27 b:0");
            Assert.Equal("btnQiangJin,btnBuQiang", Btns(t));
            Assert.True(t.On("UI/Daojishi"));
            t.Get<uiGameOper>().sm_buqiang_click();
            Assert.Equal(new byte[] { 0, 0, 0 }, t.Sent(4, 14, 1).Last());
            Assert.Equal("", Btns(t));
            Assert.False(t.On("UI/Daojishi"));

            t.Send("4 14 b:0 b:0 b:27 b:0");
            t.Get<uiGameOper>().sm_qiangjin_click();
            Assert.Equal(new byte[] { 3, 0, 0 }, t.Sent(4, 14, 2).Last());
        }
        using (Table t = new Table())
        {
            // Far from waiting: no buttons, the client skips by itself.
            Deal(t, Loose);
            t.Send("4 14 b:0 b:0 b:27 b:0");
            t.Run(0.1f);
            Assert.Equal("", Btns(t));
            Assert.Equal(new byte[] { 0, 0, 27 }, t.Sent(4, 14, 1).Last());
        }
    }

    [Fact]
    public void RoomResult_LeaveReplyClearsTheMenus_NoRoomLeavesForTheHall()
    {
        using (Table t = new Table())
        {
            t.Send("3 2 b:1 i:1001 s:8888");
            t.Send("3 4 b:1 s: i:0");
            UIFrmTips tips = UIManage.Self.GetFrm<UIFrmTips>();
            Assert.True(tips.gameObject.activeSelf);
            Assert.Contains("8888", tips.transform.FindChild("txt").GetComponent<UILabel>().text);
            Assert.True(t.On("UI/MainOper"));

            // Failed or other replies change nothing.
            t.Send("2 11 i:0 i:2 i:-1 i:0 s:");
            t.Send("2 11 i:1 i:1 i:-1 i:0 s:");
            Assert.True(t.On("UI/MainOper") && tips.gameObject.activeSelf);
            Assert.Equal("", Application.loadedLevelName);

            t.Send("2 11 i:1 i:2 i:3 i:0 s:");
            Assert.False(t.On("UI/MainOper") || tips.gameObject.activeSelf);
            Assert.Equal(3, Room.currRoomInfo.roomIndex);
            Assert.Equal("", Application.loadedLevelName);
            t.Send("2 11 i:1 i:2 i:-1 i:0 s:");
            Assert.Equal("Hall", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ItemEffects_FlyFromUserToTarget_AndJiabeiIsKept()
    {
        using (Table t = new Table())
        {
            Seat(t);
            t.Scene.Obj("UI/Eff/User0/Rec").transform.position = new Vector3(5, -3, 0);
            // 1002 throws a shoe (6) at me, 300 charm.
            t.Send("2 75 i:6 i:1 i:0 i:1002 i:1001 i:3 i:300 i:0 s:");
            Assert.True(t.On("UI/Eff/User1/Obj4"));
            Assert.Equal(new Vector3(5, -3, 0), t.Scene.Obj("UI/Eff/User1/Obj5").transform.position);
            t.Run(0.8f);
            Assert.False(t.On("UI/Eff/User1/Obj4"));
            Assert.True(t.On("UI/Eff/User1/Obj5"));
            Assert.True(t.On("UI/Eff/User0/Fen"));
            Assert.Equal("+300", t.Text("UI/Eff/User0/Fen"));
            t.Run(2f);
            Assert.False(t.On("UI/Eff/User1/Obj5"));

            // A mute card (4) on me: the candle, no score.
            t.Send("2 75 i:4 i:1 i:0 i:1003 i:1001 i:3 i:0 i:0 s:");
            Assert.True(t.On("UI/Eff/User2/Obj0"));
            t.Run(0.8f);
            Assert.True(t.On("UI/Eff/User2/Obj2"));

            t.Send("2 75 i:3 i:2 i:0 i:1004 i:0 i:0 i:0 i:0 s:");
            Assert.Equal(new[] { 1, 1, 1, 2 }, GameRun.Self.currDeskData.JiaBeiVal);
        }
    }

    [Fact]
    public void PlayerCard_ReplyUpdatesTheOpenCardAndItsGifts()
    {
        using (Table t = new Table())
        {
            Seat(t);
            t.Scene.Obj("UI/Info/User1").GetComponent<uiUserItem>().sm_userClick();
            Assert.True(t.On("UI/UserFrm"));
            Assert.Equal("30001", t.Text("UI/UserFrm/Coin"));
            Assert.Equal(new byte[] { 1, 0, 0, 0, 0xEA, 3, 0, 0, 1 }, t.Sent(3, 7, 1).Last());

            t.Send("3 7 i:1 " + Rec(1002, "阿明", 1, 90000, "b:2 i:5 i:9 i:6 i:2").Replace("l:120", "l:555").Replace("s:签名", "s:新签名"));
            Assert.Equal("90000", t.Text("UI/UserFrm/Coin"));
            Assert.Equal("555", t.Text("UI/UserFrm/Charm"));
            Assert.Equal("新签名", t.Text("UI/UserFrm/Sign"));
            Assert.Equal(new[] { "0", "9", "2" }, new[] { 0, 1, 2 }.Select(i => t.Text("UI/UserFrm/Gifts/g" + i + "/Num")));
            Assert.True(t.Scene.Obj("UI/UserFrm/Gifts/g1").GetComponent<UITexture>().enabled);
        }
    }

    [Fact]
    public void DeskEventsAndPlayerChanges_ReachMenusAndSeats()
    {
        using (Table t = new Table())
        {
            // Match desk: records update the seats' labels; all-over shows the start menu, hide-all hides it.
            Seat(t);
            t.Send("3 3 b:2 " + Rec(1002, "阿明", 1, 52000));
            Assert.Equal("阿明", t.Text("UI/Info/User1/Nick"));
            Assert.Equal("5.2" + ConstString.Constring.coinScale[4], t.Text("UI/Info/User1/Coin"));
            t.Send("3 4 b:4 s: i:0");
            Assert.True(t.On("UI/MainOper/Btn0"));
            t.Send("3 4 b:5 s: i:0");
            Assert.False(t.On("UI/MainOper"));

            // Settlement over with state 8 readies by itself; one game over readies again.
            t.Send("3 4 b:4 s: i:0");
            t.Send("3 4 b:1 s: i:8");
            Assert.Equal(new byte[] { 20 }, t.Sent(4, 1, 1).Last());
            Assert.False(t.On("UI/MainOper"));
            t.Send("3 4 b:2 s: i:0");
            Assert.Equal(new byte[] { 20 }, t.Sent(4, 1, 2).Last());

            // Private desk: a player joins a seat and leaves it.
            t.Send("3 2 b:1 i:1001 s:8888");
            t.Send("3 3 b:1 " + Rec(1005, "新人", 2, 800));
            Assert.True(t.On("UI/Info/User2"));
            Assert.Equal("新人", t.Text("UI/Info/User2/Nick"));
            Assert.Equal("800", t.Text("UI/Info/User2/Coin"));
            t.Send("3 3 b:0 " + Rec(1005, "新人", 2, 800));
            Assert.False(t.On("UI/Info/User2"));
        }
        using (Table t = new Table())
        {
            // The table scene unloads and loads again: a game over readies once, from the new scene.
            Engine.Reset();
            t.Scene = TableScene.Build();
            t.Run(0.1f);
            Thread.Sleep(300);
            t.Send("3 4 b:2 s: i:0");
            Thread.Sleep(200);
            t.Sent(4, 1, 1);
        }
    }
}
