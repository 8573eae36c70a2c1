using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// MJHelper's hand rules and the operation checks that the table's jobs rest on.
public class MJHelperTests : IDisposable
{
    static readonly FieldInfo runSelf = typeof(GameRun).GetField("self", BindingFlags.NonPublic | BindingFlags.Static);
    readonly MJHelper mj = new MJHelper();

    public MJHelperTests()
    {
        Engine.Reset();
        // The checks read GameRun.Self (pengClick, huaNum): a bare GameRun with fresh desk data.
        GameRun run = (GameRun)RuntimeHelpers.GetUninitializedObject(typeof(GameRun));
        run.currDeskData = new DeskData();
        runSelf.SetValue(null, run);
        mj.Init();
    }

    public void Dispose()
    {
        runSelf.SetValue(null, null);
    }

    // Tile counts as MJHelper keeps them; index 43 counts jin.
    static sbyte[] Counts(params int[] tiles)
    {
        sbyte[] c = new sbyte[54];
        foreach (int t in tiles)
            c[t]++;
        return c;
    }

    static List<byte> Hand(params int[] tiles)
    {
        return tiles.Select(t => (byte)t).ToList();
    }

    static Majiang Tile(byte val, byte owner)
    {
        Majiang m = new GameObject("mj").AddComponent<Majiang>();
        m.PaiVal = val;
        m.Owner = owner;
        return m;
    }

    string Ops()
    {
        return string.Join(",", mj.CurrOper.Select(o => o.Oper + " " + o.Pai));
    }

    [Fact]
    public void Hu23333_WinsWithSetsAndPair_AndJinStandsInForAnyTile()
    {
        // Five sets (chows and pungs) and a pair: a win without jin.
        Assert.True(mj.hu23333(Counts(10, 11, 12, 13, 13, 13, 21, 22, 23, 27, 28, 29, 35, 35, 35, 38, 38)));
        // One tile off (38 39 is no pair): no win.
        Assert.False(mj.hu23333(Counts(10, 11, 12, 13, 13, 13, 21, 22, 23, 27, 28, 29, 35, 35, 35, 38, 39)));
        // The same hand with a jin in place of 39: the jin completes the pair.
        Assert.True(mj.hu23333(Counts(10, 11, 12, 13, 13, 13, 21, 22, 23, 27, 28, 29, 35, 35, 35, 38, 43)));
    }

    [Fact]
    public void CheckOper_OffersChiOnlyFromLeftSeat_PengAndGangFromAny_NothingOnJin()
    {
        mj.AddPai(Hand(11, 12, 13, 13, 13, 16, 18, 21, 24, 26, 27, 29, 32, 35, 38, 40));

        mj.CheckOper(Tile(13, 3), 10);
        Assert.Equal("OPER_CHI_R 11,OPER_PENG 13,OPER_MGANG 13", Ops());

        mj.CheckOper(Tile(13, 1), 10);
        Assert.Equal("OPER_PENG 13,OPER_MGANG 13", Ops());

        mj.SetLaizi(Hand(13), null);
        mj.CheckOper(Tile(13, 3), 10);
        Assert.Equal("", Ops());
    }

    [Fact]
    public void CheckOperZimo_OffersConcealedAndAddedKong_NoneOnLastTile()
    {
        mj.AddPai(Hand(21, 21, 21, 21, 35, 35, 10, 14, 18, 24, 29, 32, 38, 40));
        mj.Oper(0, PaiOper.OPER_PENG, 35, 0);
        mj.AddPai(PaiOper.OPER_NULL, 35);

        mj.CheckOperZimo(35, 5);
        Assert.Equal("OPER_AGANG 21,OPER_BGANG 35", Ops());

        mj.CheckOperZimo(35, 0);
        Assert.Equal("", Ops());
    }

    [Fact]
    public void CheckTing_ListsTheDiscardAndItsWaits_CountingHeldJin()
    {
        // Discarding 40 leaves four sets, a pair and 35 36: waiting on 34 or 37.
        mj.AddPai(Hand(10, 11, 12, 13, 14, 15, 21, 22, 23, 24, 25, 26, 32, 32, 35, 36, 40));
        mj.CheckOperNoHu(10);
        PlayerOper ting = Assert.Single(mj.CurrOper);
        Assert.Equal(PaiOper.OPER_TING, ting.Oper);
        Assert.Equal((byte)40, Assert.Single(ting.tingPaiDic.Keys));
        Assert.Equal(new byte[] { 34, 37 }, ting.tingPaiDic[40]);

        // With 21 as jin, 38 38 and the jin make a set: discarding 40 still waits on 34 or 37.
        mj.Init();
        mj.SetLaizi(Hand(21), null);
        mj.AddPai(Hand(10, 11, 12, 13, 14, 15, 24, 25, 26, 32, 32, 35, 36, 38, 38, 21, 40));
        mj.CheckOperNoHu(10);
        ting = mj.CurrOper.Single(o => o.Oper == PaiOper.OPER_TING);
        Assert.Contains((byte)34, ting.tingPaiDic[40]);
        Assert.Contains((byte)37, ting.tingPaiDic[40]);
    }
}
