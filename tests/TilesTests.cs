/*
 * Builds each tile row with Row, steps frames through Engine.Step, then reads back the placement,
 * visibility, values and colours of the Majiang objects under each seat anchor. Every test begins
 * with Engine.Reset, so frames, errors and static row state such as PaiArr.CurrDachuPai start
 * fresh. Row writes the private prefab and anchor fields by reflection right after AddComponent,
 * and each test steps its first frame only after that. Key, Shown and ByX all rely on the anchors
 * being the row's first four children, in seat order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tile rows (PaiArr and its five children) with their Majiang tiles, run through stand-in frames.
public class TilesTests
{
    /// <summary>
    /// Looks the field up on the declaring type t, so a private field declared on PaiArr can be set
    /// on a subclass instance. GetField returns null for an unknown name, and SetValue then throws.
    /// </summary>
    static void Set(object o, System.Type t, string field, object val)
    {
        t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, val);
    }

    // A row on its own object: four seat anchors 10 units apart and a one-tile prefab.
    static T Row<T>() where T : PaiArr
    {
        // The helper components go on their own object, created before the row component is added.
        GameObject helpers = new GameObject("helpers");
        helpers.AddComponent<SoundHelper>();
        helpers.AddComponent<ResHelper>();
        helpers.AddComponent<EffectHelper>();
        // The Majiang goes on the object that Engine.Prefab returns, and that object is what gets
        // stored in prefPai.
        GameObject pai = Engine.Prefab(new GameObject("pai"));
        pai.AddComponent<Majiang>();
        GameObject row = new GameObject("row");
        Transform[] keys = new Transform[4];
        // The anchors become the row's first children in seat order. Seat i sits at x = 10*i, so
        // seat 3 is at x = 30.
        for (int i = 0; i < 4; i++)
        {
            keys[i] = new GameObject("key" + i).transform;
            keys[i].parent = row.transform;
            keys[i].localPosition = new Vector3(i * 10f, 0f, 0f);
        }
        T arr = row.AddComponent<T>();
        Set(arr, typeof(PaiArr), "prefPai", pai);
        Set(arr, typeof(PaiArr), "keyPoint", keys);
        return arr;
    }

    /// <summary>
    /// Child index equals seat number only because Row adds the four anchors before anything else.
    /// </summary>
    static Transform Key(PaiArr arr, int seat)
    {
        return arr.transform.GetChild(seat);
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, so hidden tiles drop out of this
    /// count.
    /// </summary>
    static int Shown(PaiArr arr, int seat)
    {
        return Key(arr, seat).GetComponentsInChildren<Majiang>().Length;
    }

    // Visible tiles of a seat in the order they stand on the table (left to right).
    static byte[] ByX(PaiArr arr, int seat)
    {
        return Key(arr, seat).GetComponentsInChildren<Majiang>()
            .OrderBy(m => m.transform.localPosition.x).Select(m => m.PaiVal).ToArray();
    }

    static Color ColorOf(Majiang m)
    {
        return m.GetComponent<UISprite>().color;
    }

    [Fact]
    public void HandsPai_DealsSortsAndHidesForDiscardsAndClaims()
    {
        Engine.Reset();
        HandsPai hands = Row<HandsPai>();
        Engine.Step(0.02f);
        // Sixteen values for seat 0. Seat 1 never gets values and is dealt by count only.
        byte[] dealt = { 22, 11, 35, 12, 11, 5, 13, 11, 24, 36, 17, 28, 33, 39, 15, 26 };
        hands.SetPlayerHandsPai(0, dealt.ToList());
        // Four deals of four start at slots 1, 5, 9 and 13, which covers slots 1 to 16 and leaves
        // slot 0 for the drawn tile.
        for (int i = 0; i < 4; i++)
        {
            hands.Fapai(0, i * 4 + 1, 4);
            hands.Fapai(1, i * 4 + 1, 4);
        }
        Assert.Equal(16, Shown(hands, 0));
        // GetPlayerPai lists slot 0 first, and it still reads 0 before any draw.
        Assert.Equal(new byte[] { 0 }.Concat(dealt), hands.GetPlayerPai(0));
        Assert.False(hands.CanChupai);

        // Only a tile drawn into slot 0 makes CanChupai true.
        hands.Qipai(0, PaiOper.OPER_NULL, 47);
        Assert.True(hands.CanChupai);
        Assert.Equal(47, hands.GetPlayerPai(0)[0]);

        // A discard hides one copy of a pair; sorting puts higher suits first and values up.
        hands.Chupai(0, 11);
        Assert.False(hands.CanChupai);
        hands.SortHandsPai(0, false);
        // The deal held three 11s, and after the discard two remain. Value 5 and the drawn 47 come
        // last.
        byte[] sorted = { 33, 35, 36, 39, 22, 24, 26, 28, 11, 11, 12, 13, 15, 17, 5, 47 };
        Assert.Equal(new byte[] { 0 }.Concat(sorted), hands.GetPlayerPai(0));
        // The x order matches the data order, so sorting moves the tile objects as well as the
        // values.
        Assert.Equal(sorted, ByX(hands, 0));

        // Claims hide the hand's part of the group; a missing copy is skipped.
        hands.HideOperPai(0, PaiOper.OPER_CHI_M, 11);
        hands.HideOperPai(0, PaiOper.OPER_PENG, 36);
        hands.SortHandsPai(0, false);
        // Sixteen tiles become thirteen. The middle chow on 11 removes one 11 and the 13, and the
        // pung on 36 finds only one 36 to hide.
        Assert.Equal(new byte[] { 33, 35, 39, 22, 24, 26, 28, 11, 12, 15, 17, 5, 47 }, ByX(hands, 0));

        // Other seats lose tiles without values.
        Assert.Equal(16, Shown(hands, 1));
        // Even with value 0, a pung hides two of seat 1's tiles (16 to 14), and the discard hides
        // one more.
        hands.HideOperPai(1, PaiOper.OPER_PENG, 0);
        Assert.Equal(14, Shown(hands, 1));
        hands.Chupai(1, 0);
        Assert.Equal(13, Shown(hands, 1));

        // My tiles' clicks and hovers reach the table only once events are opened.
        List<int> ways = new List<int>();
        Majiang last = null;
        // The way codes follow the order of the messages sent below: 0 for click, 1 for hover on,
        // 2 for hover off.
        hands.eventsHandsPai += (m, way) => { last = m; ways.Add(way); };
        Majiang flower = Key(hands, 0).GetComponentsInChildren<Majiang>().First(m => m.PaiVal == 47);
        flower.gameObject.SendMessage("OnClick");
        // Before OpenEvents, the click reaches no handler.
        Assert.Empty(ways);
        hands.OpenEvents(true);
        flower.gameObject.SendMessage("OnClick");
        flower.gameObject.SendMessage("OnHover", true);
        flower.gameObject.SendMessage("OnHover", false);
        Assert.Equal(new[] { 0, 1, 2 }, ways);
        Assert.Same(flower, last);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CpgPai_ShowsGroupsInOrderAndTurnsAPungIntoAnAddedKong()
    {
        Engine.Reset();
        CpgPai cpg = Row<CpgPai>();
        Engine.Step(0.02f);
        cpg.ShowOper(1, PaiOper.OPER_PENG, 22, false);
        cpg.ShowOper(1, PaiOper.OPER_CHI_R, 11, false);
        cpg.ShowOper(1, PaiOper.OPER_AGANG, 35, false);
        cpg.ShowOper(0, PaiOper.OPER_AGANG, 35, false);
        List<byte> seat1 = cpg.GetPlayerPai(1);
        // Each group takes four slots, and 0 fills the fourth slot of a three-tile group. The
        // right chow on 11 is stored as 13, 11, 12. Seat 1's concealed kong reads 100 four times,
        // while seat 0's own shows 35 in its fourth slot.
        Assert.Equal(new byte[] { 22, 22, 22, 0, 13, 11, 12, 0, 100, 100, 100, 100 }, seat1.Take(12));
        Assert.Equal(new byte[] { 100, 100, 100, 35 }, cpg.GetPlayerPai(0).Take(4));

        // The added kong on 22 reuses the pung's four slots instead of opening a new group. Its
        // fourth tile becomes the current discard.
        cpg.ShowOper(1, PaiOper.OPER_BGANG, 22, false);
        Assert.Equal(new byte[] { 22, 22, 22, 22 }, cpg.GetPlayerPai(1).Take(4));
        Assert.Same(Key(cpg, 1).GetChild(3).GetComponent<Majiang>(), PaiArr.CurrDachuPai);

        // A claimed group's first tile flies in from the discard and settles at its slot.
        Majiang first = Key(cpg, 2).GetChild(0).GetComponent<Majiang>();
        // LocalPos is read before the claim and serves as the slot's resting place.
        Vector3 home = first.LocalPos;
        cpg.ShowOper(2, PaiOper.OPER_PENG, 5, true);
        // With the last argument true, the group's first tile starts at the current discard's
        // world position.
        Assert.Equal(PaiArr.CurrDachuPai.transform.position, first.transform.position);
        // After 20 frames of 0.02 s, which is 0.4 s, the tile is back at home.
        for (int i = 0; i < 20; i++)
            Engine.Step(0.02f);
        Assert.Equal(home, first.transform.localPosition);

        // Next round a pung lands in the slots of last round's concealed kong: face up.
        cpg.Init();
        cpg.ShowOper(0, PaiOper.OPER_PENG, 22, false);
        Assert.Equal(new byte[] { 22, 22, 22, 0 }, cpg.GetPlayerPai(0).Take(4));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DachuPai_LaysDiscardsAndGivesUpTheLastOneToAClaim()
    {
        Engine.Reset();
        GameObject runObj = new GameObject("run");
        // The object is kept inactive. The test only needs the GameRun instance and its
        // currDeskData.
        runObj.SetActive(false);
        GameRun run = runObj.AddComponent<GameRun>();
        // The private static self is set so that code reading GameRun's singleton finds this
        // instance.
        typeof(GameRun).GetField("self", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, run);
        DachuPai dachu = Row<DachuPai>();
        Transform[] points = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            points[i] = new GameObject("point" + i).transform;
            // Each point differs only in z, so seat 2's discard can be told apart by position.
            points[i].localPosition = new Vector3(0f, 5f, i);
        }
        Set(dachu, typeof(DachuPai), "DachuPoint", points);
        Engine.Step(0.02f);

        dachu.Chupai(2, 25);
        Majiang shown = PaiArr.CurrDachuPai;
        Assert.Equal(points[2].position, shown.transform.position);
        // ClearDachu drops the current-discard marker. Fifteen frames later, 0.3 s, the tile has
        // settled at its slot in the row.
        dachu.ClearDachu();
        Assert.Null(PaiArr.CurrDachuPai);
        for (int i = 0; i < 15; i++)
            Engine.Step(0.02f);
        Assert.Equal(shown.LocalPos, shown.transform.localPosition);

        dachu.Chupai(2, 26);
        // Discards fill a seat's slots in order, and unused slots read 0.
        Assert.Equal(new byte[] { 25, 26, 0 }, dachu.GetPlayerPai(2).Take(3));
        Assert.Equal(2, PaiArr.CurrDachuPai.Owner);

        // The claimed discard leaves the row and the next discard takes its place.
        dachu.Hide();
        Assert.Null(PaiArr.CurrDachuPai);
        Assert.Equal(new byte[] { 25, 0 }, dachu.GetPlayerPai(2).Take(2));
        dachu.Chupai(2, 27);
        Assert.Equal(new byte[] { 25, 27, 0 }, dachu.GetPlayerPai(2).Take(3));

        // The dealer's robbed tile lies face down in its own slot; next round that slot is face up.
        run.currDeskData.CurrZhuangIndex = 1;
        run.currDeskData.QiangVal = 33;
        dachu.Chupai(1, 33);
        dachu.Chupai(1, 34);
        Assert.Equal(new byte[] { 33, 34, 0 }, dachu.GetPlayerPai(1).Take(3));
        Majiang robbed = Key(dachu, 1).GetChild(0).GetComponent<Majiang>();
        Assert.True(robbed.TurnRound);
        // After Init, the same Majiang in slot 0 takes the new value 35 face up.
        dachu.Init();
        dachu.Chupai(1, 35);
        Assert.False(robbed.TurnRound);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeskPai_WallStartsWhereTheDiceSayAndDrawsFromBothEnds()
    {
        Engine.Reset();
        DeskPai desk = Row<DeskPai>();
        Engine.Step(0.02f);
        desk.Show();
        // Dealer 0, dice 3+4: seat (0+7-1)%4 = 2's wall, 15-3 = stack 12, upper tile first.
        desk.SetSaiziArr(0, new byte[] { 3, 4 });
        Transform wall2 = Key(desk, 2);
        // Head and Tail start two children apart on the same wall.
        Assert.Same(wall2.GetChild(25).GetComponent<Majiang>(), desk.Head);
        Assert.Same(wall2.GetChild(27).GetComponent<Majiang>(), desk.Tail);

        // Four tiles drawn from the head walk down from child 25, so 22 is the last one hidden and
        // Head moves to 21.
        desk.Fapai(4, true);
        Assert.False(wall2.GetChild(22).GetComponent<Majiang>().Visible);
        Assert.Same(wall2.GetChild(21).GetComponent<Majiang>(), desk.Head);
        // One tile drawn from the tail hides child 27, and Tail moves in to 26.
        desk.Fapai(1, false);
        Assert.False(wall2.GetChild(27).GetComponent<Majiang>().Visible);
        Assert.Same(wall2.GetChild(26).GetComponent<Majiang>(), desk.Tail);

        // The jin's wall piece sits where the tail tile was taken.
        desk.UpdateLaiziPos(false);
        // Passing false places the piece at the tail end, on child 27.
        Assert.Equal(wall2.GetChild(27).position, desk.LaiziPi.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Colours_UnclickStaysLockedUntilReleased()
    {
        Engine.Reset();
        HandsPai hands = Row<HandsPai>();
        Engine.Step(0.02f);
        // This Qipai overload takes the whole hand as a list.
        hands.Qipai(0, new List<byte> { 11, 11, 12, 13, 14 });
        Majiang[] tiles = Key(hands, 0).GetComponentsInChildren<Majiang>();
        PlayerOper ting = new PlayerOper(0, PaiOper.OPER_TING, 0);
        ting.tingPaiDic = new Dictionary<byte, List<byte>> { { 11, null }, { 12, null } };

        // The pung offer on 11 colours tile 0. Tile 3 is then made active.
        hands.ActiveOperPai(11, PaiOper.OPER_PENG);
        PaiArr.ChangeColor(tiles[3], MjColor.active);
        // Once the ting offer locks colours, tile 3 turns grey. A later select on tile 4 yields
        // the same grey instead of the select colour, while tile 2 stays white.
        hands.LockOperPai(ting);
        PaiArr.ChangeColor(tiles[4], MjColor.select);
        Color grey = ColorOf(tiles[3]);
        Assert.NotEqual(Color.white, grey);
        Assert.Equal(grey, ColorOf(tiles[4]));
        Assert.NotEqual(Color.white, ColorOf(tiles[0]));
        Assert.Equal(Color.white, ColorOf(tiles[2]));

        // ReColor restores tiles 0 and 1 but leaves the locked grey in place. Only UnLockColor
        // clears it.
        PaiArr.ReColor();
        Assert.Equal(Color.white, ColorOf(tiles[0]));
        Assert.Equal(Color.white, ColorOf(tiles[1]));
        Assert.Equal(grey, ColorOf(tiles[3]));
        Assert.Equal(grey, ColorOf(tiles[4]));

        PaiArr.UnLockColor();
        Assert.All(tiles, m => Assert.Equal(Color.white, ColorOf(m)));
    }

    [Fact]
    public void CtrSaizi_RollsForTheTimeThenShowsTheThrow()
    {
        Engine.Reset();
        GameObject dice = new GameObject("saizi");
        CtrSaizi ctr = dice.AddComponent<CtrSaizi>();
        UISprite[] faces = { dice.AddComponent<UISprite>(), dice.AddComponent<UISprite>() };
        Set(ctr, typeof(CtrSaizi), "saizi", faces);
        Engine.Step(0.02f);
        // The dice roll for 1.5 s. Seventy frames of 0.02 s (1.4 s) stay inside the roll, and the
        // face changes at least once. Ten more frames reach 1.6 s, when the faces show the thrown
        // 3 and 5.
        ctr.Play(3, 5, 1.5f, true);
        HashSet<string> seen = new HashSet<string>();
        for (int i = 0; i < 70; i++)
        {
            Engine.Step(0.02f);
            seen.Add(faces[0].spriteName);
        }
        Assert.True(seen.Count > 1);
        for (int i = 0; i < 10; i++)
            Engine.Step(0.02f);
        Assert.Equal("saizi3", faces[0].spriteName);
        Assert.Equal("saizi5", faces[1].spriteName);
    }
}
