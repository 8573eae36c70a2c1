using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// Server-driven jobs: frames of the server stand-in reach the table scene; what the table then shows
// and what the client answers.
public class ServerTests
{
    // Room, desk and the four players of example/scripts/round.txt: I am uid 1001 at site 0.
    static readonly string[] Seating =
    {
        "2 11 i:1 i:1 i:0 i:0 s:",
        "3 2 b:0 i:0 s:",
        "3 3 b:2 i:1001 s:我 b:0 b:10 i:1 b:0 i:1 i:0 b:1 l:52000 l:120 l:300 s:1 s: s:一起打牌 i:2 i:12 i:8 i:0 i:1 b:1 i:3 i:2 b:0",
        "3 3 b:2 i:1002 s:阿明 b:1 b:10 i:1 b:0 i:1 i:0 b:1 l:30000 l:40 l:0 s:2 s: s: i:1 i:5 i:9 i:0 i:0 b:0 b:0",
        "3 3 b:2 i:1003 s:小芳 b:2 b:10 i:1 b:0 i:1 i:0 b:1 l:81000 l:300 l:900 s:3 s: s:加油 i:3 i:20 i:11 i:0 i:2 b:0 b:0",
        "3 3 b:2 i:1004 s:老陈 b:3 b:10 i:1 b:0 i:1 i:0 b:1 l:12000 l:0 l:0 s:4 s: s: i:0 i:2 i:3 i:0 i:0 b:0 b:0",
    };

    // After my flower 46 is replaced by 28: runs 10-18 and 21-26 and a lone 28, so 28 or the jin wins.
    static readonly byte[] Waiting = { 21, 22, 23, 24, 25, 26, 28, 10, 11, 12, 13, 14, 15, 16, 17, 18 };

    /// <summary>
    /// Counts the frames the client has sent whose first two bytes are this command and
    /// sub-command.
    /// </summary>
    static int Count(Table t, byte cmd, byte scmd)
    {
        lock (t.Server)
        {
            return t.Server.Received.Count(f => f[0] == cmd && f[1] == scmd);
        }
    }

    // Runs the table (at most a minute of game time) until the client has sent its n-th frame of that kind.
    static byte[] Answer(Table t, byte cmd, byte scmd, int n = 1)
    {
        // With 1800 steps of 1/30 s, the loop covers at most 60 s of game time. It stops as soon
        // as n matching frames have arrived.
        for (int i = 0; i < 1800 && Count(t, cmd, scmd) < n; i++)
        {
            Engine.Step(1f / 30f);
            // The short sleep gives other threads time between engine steps to deliver the
            // client's frames.
            Thread.Sleep(1);
        }
        List<byte[]> sent = t.Sent(cmd, scmd);
        // If the frame never came, the test fails with a message such as "no 4_21 #2" instead of
        // an index error.
        Assert.True(sent.Count >= n, "no " + cmd + "_" + scmd + " #" + n);
        // n counts from 1, so n = 2 returns sent[1], the second frame of that kind.
        return sent[n - 1];
    }

    static byte[] Vals(List<Majiang> row)
    {
        // Only visible tiles count, so hidden slots in a row do not show up in the compared
        // arrays.
        return row.Where(m => m.Visible).Select(m => m.PaiVal).ToArray();
    }

    // Seated; the start menu shows (all games over) and I press start (马上开始).
    static byte[] Ready(Table t)
    {
        // Sends the room reply, the desk frame and the four player records, in that order.
        t.Send(Seating);
        t.Send("3 4 b:4 s: i:0");
        // The "3 4 b:4" frame must have brought up the start menu before the button is pressed.
        Assert.Equal("马上开始", t.Shown("UI/MainOper/Btn0/Txt"));
        t.Get<uiMainOper>().sm_Begin_Click();
        // Returns the payload of the client's first 4_1. The tests expect it to be { 20 }, the
        // same value the other seats' 4_1 frames carry for ready.
        return Answer(t, 4, 1);
    }

    // Ready; the stake (x2 on a table of 50), then seat 1 deals (dice 3 and 4): I get Waiting with 46 for 28.
    static void Deal(Table t, string stake = "i:2 i:50")
    {
        Ready(t);
        // All four seats are marked ready, and then the stake frame arrives before the deal.
        t.Send("4 1 b:0 b:20", "4 1 b:1 b:20", "4 1 b:2 b:20", "4 1 b:3 b:20");
        t.Send("4 12 " + stake + " i:0 i:0");
        // The deal names seat 1, carries the dice bytes 3 and 4, and gives me 16 tiles with flower
        // 46 first. Start replaces that flower later.
        t.Send("4 10 b:0 b:1 bytes:3,4,0,0 b:1 b:0 b:16 bytes:46,10,11,12,13,14,15,16,17,18,21,22,23,24,25,26");
        // Waits for the client's answer to the deal, so the helpers that follow run on a dealt
        // table.
        Answer(t, 4, 10);
    }

    // Deal, then the jin 27 turns up with wall flower 47 for the dealer, then my 46 is replaced by 28.
    static void Start(Table t)
    {
        Deal(t);
        // The jin is 27. The wall flower 47 belongs to seat 1, the dealer.
        t.Send("4 11 b:0 b:1 b:27 b:1 b:47");
        Answer(t, 4, 11);
        // Seat 0 shows flower 46 and receives 28 in its place, which leaves the hand equal to
        // Waiting.
        t.Send("4 13 b:0 b:0 b:1 b:46 b:1 b:28");
        Answer(t, 4, 13);
    }

    // Start; seat 1 (dealer, nothing to draw) plays 40 and I pass.
    static void FirstDiscard(Table t)
    {
        Start(t);
        // Seat 1's draw frame carries tile 0 and the count 80. The dealer already holds 17 tiles,
        // so there is nothing to draw.
        t.Send("4 20 b:1 i:0 b:0 i:80 b:1");
        t.Send("4 21 b:1 b:1 b:40 b:0");
        // The client answers seat 1's discard of 40 with { 0, 17, 0, 0 }.
        Assert.Equal(new byte[] { 0, 17, 0, 0 }, Answer(t, 4, 21));
    }

    // FirstDiscard; seat 2 draws, hides a kong, draws 29 from the tail and plays 32; seat 3 pungs it and plays 39.
    static void OthersPlay(Table t)
    {
        FirstDiscard(t);
        // These are seat 2's frames in order: a draw, a hidden kong (b:8) of four face-down tiles,
        // a draw from the tail with i:6, and the discard of 32.
        t.Send("4 20 b:2 i:0 b:38 i:79 b:0", "4 21 b:2 b:8 b:0 b:66", "4 20 b:2 i:6 b:29 i:78 b:2", "4 21 b:2 b:1 b:32 b:0");
        // Waits for the client's second 4_21, so seat 2's frames are handled before seat 3's
        // arrive.
        Answer(t, 4, 21, 2);
        // Seat 3's b:5 frame pungs 32, and then seat 3 plays 39.
        t.Send("4 21 b:3 b:5 b:32 b:0", "4 21 b:3 b:1 b:39 b:0");
        Answer(t, 4, 21, 3);
        // The extra half second lets the table finish before the tests read the rows.
        t.Run(0.5f);
    }

    // FirstDiscard; I draw 28, the server allows the win, I press 胡 and the server confirms it.
    static void Win(Table t)
    {
        FirstDiscard(t);
        // Drawing 28 completes Waiting, so the client asks the server to check the win with a
        // 4_22.
        t.Send("4 20 b:0 i:0 b:28 i:79 b:1");
        Answer(t, 4, 22);
        // b:0 allows the win. Only after this frame can the hu click send anything.
        t.Send("4 22 b:0 b:0 l:0 l:0 l:0");
        t.Get<uiGameOper>().sm_hu_click();
        // The client's second 4_21 is the hu: tile 28 with 4 in the last byte.
        Assert.Equal(new byte[] { 0, 14, 28, 4 }, Answer(t, 4, 21, 2));
        // The server echoes the hu back as a seat-0 operation.
        t.Send("4 21 b:0 b:14 b:28 b:4");
    }

    /// <summary>
    /// Win48 carries the same table stake 50 and multiple 2 that Deal sets. WinPanel shows these as
    /// +1200.
    /// </summary>
    const string Win48 = "4 48 b:0 i:50 i:2 i:0 b:0 b:0 b:0 l:32768 l:0 l:0 i:4 b:3 b:1 b:2 b:3";
    /// <summary>
    /// Win50 is the 4_50 settlement that the Settlement test reads back.
    /// </summary>
    const string Win50 = "4 50 b:1 b:1 i:0 i:2 i:0 b:0 b:0 b:0 b:0 l:1 l:0 l:0 b:0 b:1 b:2 b:0 b:4 i:0 l:900 l:0 i:0 l:-300 l:0 i:0 l:-300 l:0 i:0 l:-300 l:0";

    static string[] Sprites(List<Majiang> row)
    {
        return row.Where(m => m.Visible).Select(m => m.GetComponent<UISprite>().spriteName).ToArray();
    }

    // The tiles-left counter's two digits (units, tens) as texture offsets.
    static float[] Left(Table t)
    {
        // Index 0 is the units digit and index 1 the tens digit. Each digit is read as the x
        // offset of its renderer's main texture.
        return new[] { 0, 1 }.Select(i => t.Obj("Table/DeskSeat/Left" + i).GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x).ToArray();
    }

    [Fact]
    public void Ready_4_1_StartButtonReadiesMe_ServerMarksEachSeat()
    {
        using (Table t = new Table())
        {
            Assert.Equal(new byte[] { 20 }, Ready(t));
            Assert.Equal("我", t.Shown("UI/Begin/User0/Nick"));
            // Seat 2 is sent state 10, not 20, so the check shows that each seat keeps its own
            // state.
            t.Send("4 1 b:0 b:20", "4 1 b:1 b:20", "4 1 b:2 b:10", "4 1 b:3 b:20");
            Assert.Equal(new byte[] { 20, 20, 10, 20 }, Desk.Players.Select(p => p.State).ToArray());
            // ready now: the start button sends no second 4_1
            t.Get<uiMainOper>().sm_Begin_Click();
            // The run and the sleep give a stray second 4_1 time to arrive before Assert.Single
            // counts the frames.
            t.Run(0.5f);
            Thread.Sleep(200);
            Assert.Single(t.Sent(4, 1));
        }
    }

    [Fact]
    public void Deal_4_10_LaysOutHandsAndWall_MarksTheDealer_Answers()
    {
        using (Table t = new Table())
        {
            Deal(t);
            // The deal's answer is the single byte 0.
            Assert.Equal(new byte[] { 0 }, t.Sent(4, 10)[0]);
            // The hand is laid out in a different order from the dealt bytes: the 21-26 run first,
            // then 10-18, then the flower 46.
            Assert.Equal(new byte[] { 21, 22, 23, 24, 25, 26, 10, 11, 12, 13, 14, 15, 16, 17, 18, 46 }, Vals(t.Scene.Hand(0)));
            Assert.Equal("h21", Sprites(t.Scene.Hand(0))[0]);
            // Seat 1 deals, so it holds 17 tiles and the other seats hold 16.
            Assert.Equal(new[] { 16, 17, 16, 16 }, Enumerable.Range(0, 4).Select(s => t.Scene.Hand(s).Count).ToArray());
            // Only the visible wall tiles of seat 0's row are counted.
            Assert.Equal(63, t.Scene.Row<DeskPai>(0).Count(m => m.Visible));
            Assert.True(t.Obj("Table/DeskSeat/Mark1/Zhuang").activeSelf);
            Assert.False(t.Obj("Table/DeskSeat/Mark1/Zi").activeSelf);
            // the players' panel gave way to the seats' cards
            Assert.False(t.On("UI/Begin"));
            Assert.Equal("阿明", t.Shown("UI/Info/User1/Nick"));
            Assert.Equal("1 倍", t.Shown("UI/Info/Jiabei1"));
        }
    }

    [Fact]
    public void JinFlip_4_11_ShowsTheJin_WallFlowersGoToTheDealersRow_Answers()
    {
        using (Table t = new Table())
        {
            Deal(t);
            t.Send("4 11 b:0 b:1 b:27 b:1 b:47");
            // Like the deal, the jin flip is answered with a single 0.
            Assert.Equal(new byte[] { 0 }, Answer(t, 4, 11));
            Assert.Equal(new byte[] { 47 }, Vals(t.Scene.Row<BuhuaPai>(1)));
            Assert.Equal("1花", t.Shown("UI/Info/Hua1"));
            Majiang jin = t.Obj("UI/Laizi/Jin").GetComponent<Majiang>();
            Assert.True(t.On("UI/Laizi/Jin"));
            Assert.Equal("d27_jin", jin.GetComponent<UISprite>().spriteName);
            // The wall flower went to the dealer's row only, and my flower row stays empty.
            Assert.Empty(Vals(t.Scene.Row<BuhuaPai>(0)));
        }
    }

    [Fact]
    public void Stake_4_12_SetsTheTablesStake()
    {
        using (Table t = new Table())
        {
            Deal(t, "i:3 i:20");
            // 60 comes from the stake frame's two values, 3 x 20.
            Assert.Equal("60", t.Shown("UI/Func/Dijin"));
        }
    }

    [Fact]
    public void FlowerReplacement_4_13_SwapsTheFlowerIntoTheFlowerRow_Answers()
    {
        using (Table t = new Table())
        {
            Start(t);
            Assert.Equal(new byte[] { 0 }, t.Sent(4, 13)[0]);
            Assert.Equal(Waiting, Vals(t.Scene.Hand(0)));
            Assert.Equal(new byte[] { 46 }, Vals(t.Scene.Row<BuhuaPai>(0)));
            Assert.Equal("1花", t.Shown("UI/Info/Hua0"));
            // another seat's flower: the row and count change, the hand keeps its size
            t.Send("4 13 b:2 b:2 b:1 b:49 b:1 b:15");
            // This is the second 4_13 answer; the first was sent in Start.
            Assert.Equal(new byte[] { 0 }, Answer(t, 4, 13, 2));
            Assert.Equal(new byte[] { 49 }, Vals(t.Scene.Row<BuhuaPai>(2)));
            Assert.Equal("1花", t.Shown("UI/Info/Hua2"));
            Assert.Equal(16, t.Scene.Hand(2).Count);
        }
    }

    [Fact]
    public void RobTheJin_4_14_TheRobbersHandTakesTheJin()
    {
        using (Table t = new Table())
        {
            // I rob it: the jin lands as my 17th tile and my hand lies down
            Start(t);
            // This rob offer carries only zeros. Pressing rob answers { 3, 0, 0 }.
            t.Send("4 14 b:0 b:0 b:0 b:0");
            t.Get<uiGameOper>().sm_qiangjin_click();
            Assert.Equal(new byte[] { 3, 0, 0 }, Answer(t, 4, 14));
            // The rob result names me (b:0). The jin 27 then becomes my 17th tile, drawn face up
            // as d27.
            t.Send("4 14 b:3 b:0 b:27 b:27");
            t.Run(1f);
            Assert.Equal(Waiting.Concat(new byte[] { 27 }), Vals(t.Scene.Hand(0)));
            Assert.Equal("d27", Sprites(t.Scene.Hand(0))[16]);
        }
        using (Table t = new Table())
        {
            // the dealer robs it: the tile it gives up lies face down among its discards
            Start(t);
            t.Send("4 14 b:0 b:0 b:0 b:0");
            // Skipping first is needed so that the second case goes on to the dealer's rob.
            t.Get<uiGameOper>().sm_buqiang_click();
            Answer(t, 4, 14);
            // Seat 1, the dealer, robs the jin. It gives up 40, which lies face down as "back"
            // while keeping its value 40.
            t.Send("4 14 b:2 b:1 b:40 b:27");
            t.Run(1f);
            Assert.Equal(new[] { "back" }, Sprites(t.Scene.Row<DachuPai>(1)));
            Assert.Equal(40, t.Scene.Row<DachuPai>(1)[0].PaiVal);
            Assert.Equal(27, t.Scene.Hand(1)[16].PaiVal);
            Assert.Equal(17, t.Scene.Hand(1).Count);
        }
    }

    [Fact]
    public void Draw_4_20_GivesTheTile_CountsTheWallDown_MarksTheSeat()
    {
        using (Table t = new Table())
        {
            Start(t);
            t.Send("4 20 b:1 i:0 b:0 i:80 b:1");
            // The draw frame carried 80, and the counter reads 79, as the line's own comment
            // records. Units 9 gives offset 0.785, and each lower digit takes 0.1 off (78 gives
            // 0.685, 77 gives 0.585).
            Assert.Equal(new[] { 0.785f, 0.585f }, Left(t));   // 79
            TweenColor mark1 = t.Obj("Table/DeskSeat/Mark1").GetComponent<TweenColor>();
            // While seat 1 is to play, its mark pulses in PingPong. The next seat's draw sets it
            // back to Once.
            Assert.True(mark1.enabled && mark1.style == UITweener.Style.PingPong);
            t.Send("4 21 b:1 b:1 b:40 b:0");
            Answer(t, 4, 21);
            t.Send("4 20 b:2 i:0 b:38 i:79 b:0");
            t.Run(0.5f);
            Assert.Equal(17, t.Scene.Hand(2).Count);
            Assert.Equal(new[] { 0.685f, 0.585f }, Left(t));   // 78
            Assert.Equal(UITweener.Style.Once, mark1.style);
            // my draw: the tile stands apart at the right end and my countdown runs
            t.Send("4 21 b:2 b:1 b:38 b:0");
            Answer(t, 4, 21, 2);
            t.Send("4 20 b:0 i:0 b:39 i:78 b:1");
            t.Run(0.5f);
            // The drawn 39 is appended after the 16 hand tiles, at index 16.
            Assert.Equal(Waiting.Concat(new byte[] { 39 }), Vals(t.Scene.Hand(0)));
            Assert.Equal("h39", Sprites(t.Scene.Hand(0))[16]);
            Assert.Equal(new[] { 0.585f, 0.585f }, Left(t));   // 77
            // It is my turn, so the countdown shows. Left alone, it would play the drawn tile, as
            // the HuCheck test shows.
            Assert.True(t.On("UI/Daojishi"));
        }
    }

    [Fact]
    public void AnySeatsOperation_4_21_DiscardKongAndPungShowOnTheTable()
    {
        using (Table t = new Table())
        {
            OthersPlay(t);
            Assert.Equal(new byte[] { 40 }, Vals(t.Scene.Row<DachuPai>(1)));
            // seat 2's hidden kong: four tiles face down, two flowers' worth, hand down to 13
            Assert.Equal(new[] { "back", "back", "back", "back" }, Sprites(t.Scene.Row<CpgPai>(2)));
            Assert.Equal("2花", t.Shown("UI/Info/Hua2"));
            Assert.Equal(13, t.Scene.Hand(2).Count);
            // seat 3's pung takes seat 2's 32 off the discards
            Assert.Equal(new byte[] { 32, 32, 32 }, Vals(t.Scene.Row<CpgPai>(3)));
            // Seat 3's pung removed seat 2's 32 from the discards.
            Assert.Empty(Vals(t.Scene.Row<DachuPai>(2)));
            Assert.Equal(new byte[] { 39 }, Vals(t.Scene.Row<DachuPai>(3)));
            Assert.Equal(13, t.Scene.Hand(3).Count);
            // My hand is unchanged by the other seats' play.
            Assert.Equal(Waiting, Vals(t.Scene.Hand(0)));
        }
    }

    [Fact]
    public void HuCheck_4_22_ARefusedWinGetsNoHuButton_TheTurnGoesOn()
    {
        using (Table t = new Table())
        {
            FirstDiscard(t);
            t.Send("4 20 b:0 i:0 b:28 i:79 b:1");
            // Drawing 28 triggers the check frame { 0, 0 }.
            Assert.Equal(new byte[] { 0, 0 }, Answer(t, 4, 22));
            // b:1 refuses the win. No hu button shows, and the countdown goes on running.
            t.Send("4 22 b:0 b:1 l:0 l:0 l:0");
            t.Run(0.2f);
            Assert.False(t.On("UI/Oper/Btns/btnHu"));
            Assert.True(t.On("UI/Daojishi"));
            // the countdown plays the drawn 28
            Assert.Equal(new byte[] { 0, 1, 28, 0 }, Answer(t, 4, 21, 2));
        }
    }

    [Fact]
    public void WinPanel_4_48_ShowsStakeWinTypeAndPoints()
    {
        using (Table t = new Table())
        {
            Win(t);
            t.Send(Win48);
            t.Run(1f);
            // One second after the frame, the panel is not yet shown. It is visible after four.
            Assert.False(t.On("UI/Suanfen/HuPai"));
            t.Run(3f);
            Assert.Equal("50", t.Shown("UI/Suanfen/HuPai/Dijin"));
            Assert.Equal("自摸", t.Shown("UI/Suanfen/HuPai/HuType"));
            // 50 x 2 x 4 = 400 from each of the three other seats, which gives 1200.
            Assert.Equal("+1200", t.Shown("UI/Suanfen/HuPai/Defen"));   // 50 x2 x4 from each of 3
            Assert.Equal("", t.Shown("UI/Suanfen/HuPai/Name0"));
        }
    }

    [Fact]
    public void HandsRevealed_4_49_TurnsUpOtherHandsAndHiddenKongs()
    {
        using (Table t = new Table())
        {
            OthersPlay(t);
            // Seats 1 to 3 each carry a count and pairs of tile and number. Seat 2 also turns up
            // its hidden kong's tile, 38.
            t.Send("4 49 b:4 b:0 b:0 b:1 b:16 bytes:10,2,11,2,15,2,22,2,23,2,29,2,34,2,38,2 b:2 b:13 bytes:10,1,12,1,13,1,14,1,15,1,21,1,22,1,23,1,27,2,33,1,34,1,39,1"
                + " b:3 b:13 bytes:17,3,18,3,19,3,39,3,40,1 b:0 b:1 b:2 b:1 b:38 b:4 bytes:0,0,0,0");
            Assert.Equal(new byte[] { 10, 10, 11, 11, 15, 15, 22, 22, 23, 23, 29, 29, 34, 34, 38, 38 }, Vals(t.Scene.Hand(1)));
            Assert.Equal(new byte[] { 10, 12, 13, 14, 15, 21, 22, 23, 27, 27, 33, 34, 39 }, Vals(t.Scene.Hand(2)));
            // The jin in a revealed hand keeps its jin sprite, here at index 8 after 27 is sorted
            // in.
            Assert.Equal("d27_jin", Sprites(t.Scene.Hand(2))[8]);
            Assert.Equal(new byte[] { 17, 17, 17, 18, 18, 18, 19, 19, 19, 39, 39, 39, 40 }, Vals(t.Scene.Hand(3)));
            Assert.Equal(new byte[] { 38, 38, 38, 38 }, Vals(t.Scene.Row<CpgPai>(2)));
            // Only the last tile of the turned-up hidden kong shows its face.
            Assert.Equal(new[] { "back", "back", "back", "d38" }, Sprites(t.Scene.Row<CpgPai>(2)));
            // My own hand is not touched by the reveal.
            Assert.Equal(Waiting, Vals(t.Scene.Hand(0)));
        }
    }

    [Fact]
    public void Settlement_4_50_ShowsEachSeatsLinesAndTheWinnersTiles()
    {
        using (Table t = new Table())
        {
            Win(t);
            t.Send(Win48, Win50);
            t.Run(6f);
            // This table stake is 2 x 50, from Deal's stake frame.
            Assert.Equal("100", t.Shown("UI/Suanfen/Fen/Dijin"));
            Assert.Equal("平胡", t.Shown("UI/Suanfen/Fen/HuName"));
            Assert.Equal("老陈", t.Shown("UI/Suanfen/Fen/Item3/Nick"));
            Majiang[] hands = Enumerable.Range(0, 17).Select(i => t.Obj("UI/Suanfen/Fen/Hands/" + i).GetComponent<Majiang>()).ToArray();
            // The winner's tiles start with the winning 28, followed by the hand.
            Assert.Equal(new byte[] { 28 }.Concat(Waiting), hands.Where(m => m.Visible).Select(m => m.PaiVal));
            // Only one flower slot shows, and it holds the 46 that was replaced in Start.
            Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => t.On("UI/Suanfen/Fen/Hua/" + i)));
            Assert.Equal(46, t.Obj("UI/Suanfen/Fen/Hua/0").GetComponent<Majiang>().PaiVal);
            // The seats' lines appear 3.5 s after the panel, so they are read only after this
            // wait.
            t.Run(3.5f);
            string[] lines = Enumerable.Range(0, 3).SelectMany(i => new[] { "txt00", "txt01" }.Select(c => t.Shown("UI/Suanfen/Fen/Item0/Line" + i + "/" + c))).ToArray();
            Assert.Equal(new[] { "总花分", "1花", "平胡自摸", "×2", "花分结算", "+1500" }, lines);
            Assert.Equal("-500", t.Shown("UI/Suanfen/Fen/Item1/Line2/txt01"));
            Assert.Equal(new[] { "+900", "-300" }, new[] { 0, 1 }.Select(i => t.Shown("UI/Suanfen/Fen/Item" + i + "/Defen")));
            // no round-over flag: the start menu comes back when the settlement closes
            t.Run(3f);
            Assert.True(t.On("UI/MainOper/Btn0"));
        }
    }

    [Fact]
    public void Reconnect_4_60_RestoresHandMeldsDiscardsFlowersAndMyTurn()
    {
        using (Table t = new Table())
        {
            // Each record's " b:10 " field becomes " b:20 ", the value the 4_1 frames use for
            // ready.
            t.Send(Seating.Select(s => s.Replace(" b:10 ", " b:20 ")).ToArray());
            t.Send("4 60 b:0 bytes:14,16,16,16 bytes:10,1,12,1,13,1,14,1,16,1,24,1,25,1,26,1,33,2,35,1,36,1,37,1,39,1 bytes:3,4,0,0 b:1 b:27 b:12"
                + " bytes:11,0,46,0,11,0,47,0,11,0,48,0,11,2,49,0,1,0,32,0,1,1,18,0,1,2,28,0,1,3,40,0,1,0,39,0,5,1,21,0,0,0,21,0,0,0,21,0"
                + " b:1 b:60 b:0 i:2 i:50 b:0 b:0 b:4 bytes:3,0,1,0");
            t.Run(0.5f);
            // After the reconnect, my hand is laid out in this order, not in the order of the
            // frame's tile bytes.
            Assert.Equal(new byte[] { 33, 33, 35, 36, 37, 39, 24, 25, 26, 10, 12, 13, 14, 16 }, Vals(t.Scene.Hand(0)));
            Assert.Equal(new byte[] { 21, 21, 21 }, Vals(t.Scene.Row<CpgPai>(0)));
            Assert.Equal(new[] { "32 39", "18", "28", "40" }, Enumerable.Range(0, 4).Select(s => string.Join(" ", Vals(t.Scene.Row<DachuPai>(s)))));
            Assert.Equal(new byte[] { 46, 47, 48 }, Vals(t.Scene.Row<BuhuaPai>(0)));
            Assert.Equal(new byte[] { 49 }, Vals(t.Scene.Row<BuhuaPai>(2)));
            Assert.Equal(new[] { "3花", "1花" }, new[] { 0, 2 }.Select(i => t.Shown("UI/Info/Hua" + i)));
            Assert.Equal(27, t.Obj("UI/Laizi/Jin").GetComponent<Majiang>().PaiVal);
            Assert.True(t.Obj("Table/DeskSeat/Mark0/Zhuang").activeSelf);
            Assert.Equal("阿明", t.Shown("UI/Info/User1/Nick"));
            // 100 is the frame's stake pair, 2 x 50.
            Assert.Equal("100", t.Shown("UI/Func/Dijin"));
            // my turn again: the countdown plays for me
            Assert.Equal(new byte[] { 0, 1, 12, 0 }, Answer(t, 4, 21));
        }
        using (Table t = new Table())
        {
            // back during the deal: no jin and no table records yet; the client answers the deal
            t.Send(Seating);
            // This frame carries no jin and no table records. The client still answers with its
            // deal reply.
            t.Send("4 60 b:0 bytes:16,17,16,16 bytes:10,2,11,2,12,2,13,2,14,2,15,2,16,2,17,2 bytes:3,4,0,0 b:0 b:0"
                + " b:10 b:64 b:1 i:2 i:50 b:0 b:0 b:4 bytes:0,0,0,0");
            Assert.Equal(new byte[] { 0 }, Answer(t, 4, 10));
            Assert.Equal(16, t.Scene.Hand(0).Count);
        }
    }

    [Fact]
    public void RoundOver_4_100_ClientAnswersAtTheSettlementsEnd_Value2ShowsTheMenu()
    {
        using (Table t = new Table())
        {
            Win(t);
            t.Send(Win48, Win50, "4 100 b:1");
            // Round-over b:1 is answered with { 1 } only once the settlement has run its course.
            Assert.Equal(new byte[] { 1 }, Answer(t, 4, 100));
            t.Run(0.5f);
            // After value 1, the start menu stays hidden.
            Assert.False(t.On("UI/MainOper"));
            t.Send("4 100 b:2");
            // Value 2 brings up the menu, where Btn1 reads 换桌.
            Assert.True(t.On("UI/MainOper/Btn2"));
            Assert.Equal("换桌", t.Shown("UI/MainOper/Btn1/Txt"));
        }
    }

    [Fact]
    public void DrawnRound_4_50Type2_ShowsNoPanels_TheStartMenuComesBack()
    {
        using (Table t = new Table())
        {
            FirstDiscard(t);
            // A 4_50 of type 2 shows neither the win panel nor the settlement. The start menu
            // comes back within four seconds.
            t.Send("4 50 b:2");
            t.Run(4f);
            Assert.False(t.On("UI/Suanfen/Fen") || t.On("UI/Suanfen/HuPai"));
            Assert.True(t.On("UI/MainOper/Btn0"));
        }
    }
}
