/*
 * Tracks the local player's mahjong hand as a count per tile value, plus how many copies of each
 * value are visible on the table, and uses them to work out which actions (chi, peng, gangs, hu,
 * ting) to offer. Tile values index 54-slot count arrays, and slot 43 holds the number of wild
 * tiles once the values listed in CurrLaizi are folded into it. Init resets the state, AddPai or
 * ReConncet load the hand, and Oper or Re_Oper apply table actions; the Check methods then clear
 * and refill CurrOper. Win tests run on copies through hu23333 (one pair plus triplets and runs)
 * and hu7Dui. A hu found locally stays pending until the server's answer reaches AskHuCallBack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MJHelper
{
    /// <summary>
    /// Count of each tile value in the local hand, indexed by value; checkers work on copies, so
    /// this array changes only through Init, AddPai and Oper.
    /// </summary>
    private sbyte[] MyHandsPai = new sbyte[54];//我的牌
    /// <summary>
    /// Per tile value, how many copies actions have put in view; GetDeskNoShow combines it with the
    /// hand to count the copies still unseen.
    /// </summary>
    private sbyte[] DeskShow = new sbyte[54];//可见牌数量

    private const int CNT_STRING_MAX_MAJIANG = 54;
    /// <summary>
    /// Slot in the count arrays where wild tiles are pooled; the win checkers spend its count to
    /// cover any shortfall in a pair, triplet or run.
    /// </summary>
    private const int ANYTHING_MAJIANG = 43; //增加一个位置用来记录癞子个数
    private const int AA_MAJIANG = 2;
    private const int AAA_MAJIANG = 3;
    private const int ABC_MAJIANG = 1;
    private const int MAX_HAND_CARD_MAJIANG = 14;

    /// <summary>
    /// Melds the local player has declared; for a chi the stored Pai is the lowest tile of the run,
    /// and a bugang relabels the matching peng entry in place rather than adding a new one.
    /// </summary>
    private List<PlayerOper> MyOper = new List<PlayerOper>();
    /// <summary>
    /// Actions offered for the current decision; each Check method clears it first, and
    /// AskHuCallBack may later strip its hu entries.
    /// </summary>
    public List<PlayerOper> CurrOper = new List<PlayerOper>();

    private List<byte> CurrLaizi;
    private List<byte> CurrGangpai;
    /// <summary>
    /// Set when a hu was found locally and confirmation was requested through GameMsg; cleared in
    /// AskHuCallBack.
    /// </summary>
    private bool flgAskingServerHu = false;
    private byte queHuase;

    /// <summary>
    /// Tiles that would win after the local player's last discard, or null when there are none or
    /// when the hand holds the missing suit.
    /// </summary>
    public List<byte> CurrCanhuPai;

    public MJHelper()
    {
    }

    public bool IsAskingHu
    {
        get
        {
            return flgAskingServerHu;
        }
    }

    public byte QueHuase
    {
        set
        {
            queHuase = value;
        }
    }

    #region init
    /// <summary>
    /// Run before a new hand: zeroes both count arrays, drops melds, options and wild lists, clears
    /// the missing suit and resets the peng-repeat guard.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            MyHandsPai[i] = 0;
            DeskShow[i] = 0;
        }
        MyOper.Clear();
        CurrOper.Clear();
        PengVal = 0;
        flgAskingServerHu = false;
        CurrLaizi = null;
        CurrGangpai = null;
        CurrCanhuPai = null;
        queHuase = 0;
    }


    public byte[] GetHuaseNum()
    {
        return GetHuaseNum(MyHandsPai);
    }
    /// <summary>
    /// Sums counts into index 1 for values 1-9, index 2 for 10-20, index 3 for 21-31 and index 4
    /// for 32-40. Index 0 always stays 0, so reading the result with a missing suit of 0 finds no
    /// tiles. Values from 41 up, the wild slot included, are not counted.
    /// </summary>
    public byte[] GetHuaseNum(sbyte[] hands)
    {
        byte[] retHua = new byte[5];

        for (byte i = 1; i < 10; i++)
        {
            if (hands[i] > 0)
            {
                retHua[1] += (byte)hands[i];
            }
        }
        for (byte i = 10; i < 21; i++)
        {
            if (hands[i] > 0)
            {
                retHua[2] += (byte)hands[i];
            }
        }
        for (byte i = 21; i < 32; i++)
        {
            if (hands[i] > 0)
            {
                retHua[3] += (byte)hands[i];
            }
        }
        for (byte i = 32; i <= 40; i++)
        {
            if (hands[i] > 0)
            {
                retHua[4] += (byte)hands[i];
            }
        }
        return retHua;
    }

    /// <summary>
    /// operpai and opertype are parallel lists. A bugang entry upgrades an earlier peng of the same
    /// tile, so the peng has to come before its bugang in the lists, otherwise the bugang is
    /// dropped. Desk counts are not touched here.
    /// </summary>
    public void ReConncet(List<byte> laiziarr, List<byte> gangArr, List<byte> pai, List<byte> operpai, List<PaiOper> opertype)
    {
        CurrLaizi = laiziarr;
        CurrGangpai = gangArr;
        AddPai(pai);
        for (int i = 0; i < operpai.Count; i++)
        {
            if (opertype[i] != PaiOper.OPER_BGANG)
                MyOper.Add(new PlayerOper(0, opertype[i], operpai[i]));
            else
            {
                foreach (PlayerOper playerOper in MyOper)
                {
                    if (playerOper.Oper == PaiOper.OPER_PENG && playerOper.Pai == operpai[i])
                    {
                        playerOper.Oper = opertype[i];
                        break;
                    }
                }
            }
        }
    }

    public void SetLaizi(List<byte> laiziarr, List<byte> gangArr)
    {
        CurrLaizi = laiziarr;
        CurrGangpai = gangArr;
    }

    public void AddPai(List<byte> pai)
    {
        foreach (byte val in pai)
        {
            // Each list entry adds one copy, so a value listed twice counts as two.
            MyHandsPai[val] += 1;
        }
    }
    public void AddPai(PaiOper oper, byte pai)
    {
        MyHandsPai[pai] += 1;
    }

    public int GetDeskNoShow(byte val)
    {
        // Four copies exist of each tile. Example: 1 seen on the desk and 2 in hand leaves 4-1-2 =
        // 1. A negative result from over-counting is clamped to 0.
        int ret = 4 - DeskShow[val] - MyHandsPai[val];
        if (ret > 0)
            return (byte)ret;
        return 0;
    }

    /// <summary>
    /// Replays a past action onto the desk counts only and leaves the hand alone. Unlike Oper,
    /// which adds only the tiles that came from a hand, it counts each meld in full: a peng adds 3,
    /// and a chi adds pai, pai+1 and pai+2, where pai is the lowest tile.
    /// </summary>
    public void Re_Oper(byte playerindex, PaiOper oper, byte pai, byte type)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
                DeskShow[pai] += 1;
                DeskShow[pai + 1] += 1;
                DeskShow[pai + 2] += 1;
                break;
            case PaiOper.OPER_PENG:
                DeskShow[pai] += 3;
                break;
            case PaiOper.OPER_MGANG:
                DeskShow[pai] += 4;
                break;
            case PaiOper.OPER_BGANG:
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_AGANG:
                DeskShow[pai] += 4;
                break;
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_HU:
                // Only a hu of type 4 puts its tile in view.
                if (type == 4)
                    DeskShow[pai] += 1;
                break;
            default:
                break;
        }
    }
    /// <param name="type">胡牌类型</param>
    public void Oper(byte playerindex, PaiOper oper, byte pai, byte type)
    {
        // Desk counts rise whoever acts, but the hand and meld list change only when playerindex
        // is 0. A claimed tile was already counted when its OPER_CHUPAI ran, so a peng adds 2 and
        // a chi adds only its two tiles from the hand.
        switch (oper)
        {
            case PaiOper.OPER_CHUPAI:
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 0)
                        MyHandsPai[pai] -= 1;
                    // The remaining hand is copied with wilds pooled into slot 43, so that
                    // GetCanHuPai can list the tiles that would now win.
                    sbyte[] hands = new sbyte[CNT_STRING_MAX_MAJIANG];
                    Array.Copy(MyHandsPai, hands, CNT_STRING_MAX_MAJIANG);
                    if (CurrLaizi != null)
                    {
                        foreach (byte laizi in CurrLaizi)
                        {
                            hands[ANYTHING_MAJIANG] += hands[laizi];
                            hands[laizi] = 0;
                        }
                    }
                    CurrCanhuPai = GetCanHuPai(hands);
                }
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_CHI_L://左吃 例如 56吃
                // pai is the claimed tile and the lowest of the run, so pai+1 and pai+2 leave the
                // hand; for example, pai 14 removes one 15 and one 16.
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai + 1] > 0)
                        MyHandsPai[pai + 1] -= 1;
                    if (MyHandsPai[pai + 2] > 0)
                        MyHandsPai[pai + 2] -= 1;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai + 1] += 1;
                DeskShow[pai + 2] += 1;
                break;
            case PaiOper.OPER_CHI_M:
                // The claimed tile is the middle one, pai+1, so pai and pai+2 leave the hand.
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 0)
                        MyHandsPai[pai] -= 1;
                    if (MyHandsPai[pai + 2] > 0)
                        MyHandsPai[pai + 2] -= 1;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai] += 1;
                DeskShow[pai + 2] += 1;
                break;
            case PaiOper.OPER_CHI_R:
                // The claimed tile is the highest one, pai+2, so pai and pai+1 leave the hand.
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 0)
                        MyHandsPai[pai] -= 1;
                    if (MyHandsPai[pai + 1] > 0)
                        MyHandsPai[pai + 1] -= 1;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai] += 1;
                DeskShow[pai + 1] += 1;
                break;
            case PaiOper.OPER_PENG:
                // At least two copies must be in hand for any to be removed; with fewer, the hand
                // is left as it is but the meld is still recorded.
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 1)
                        MyHandsPai[pai] -= 2;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai] += 2;
                break;
            case PaiOper.OPER_MGANG:
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 2)
                        MyHandsPai[pai] -= 3;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai] += 3;
                break;
            case PaiOper.OPER_BGANG:
                // A bugang moves one copy from the hand onto an existing peng, which is relabelled
                // instead of adding a new meld.
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 0)
                        MyHandsPai[pai] -= 1;
                    foreach (PlayerOper playerOper in MyOper)
                    {
                        if (playerOper.Oper == PaiOper.OPER_PENG && playerOper.Pai == pai)
                        {
                            playerOper.Oper = oper;
                            break;
                        }
                    }
                }
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_AGANG:
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 3)
                        MyHandsPai[pai] -= 4;
                    MyOper.Add(new PlayerOper(0, oper, pai));
                }
                DeskShow[pai] += 4;
                break;
            // Each of these three actions plays one tile out of the hand and into view.
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                if (playerindex == 0)
                {
                    if (MyHandsPai[pai] > 0)
                        MyHandsPai[pai] -= 1;
                }
                DeskShow[pai] += 1;
                break;
            case PaiOper.OPER_HU:
                if (type == 4)
                    DeskShow[pai] += 1;
                break;
            default:
                break;
        }
    }
    #endregion

    /// <summary>
    /// True when val appears in either the wild list or the gang list; either list may be null.
    /// </summary>
    private bool IsLaiziPizi(byte val)
    {
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                if (val == laizi)
                    return true;
            }
        }
        if (CurrGangpai != null)
        {
            foreach (byte pizi in CurrGangpai)
            {
                if (val == pizi)
                    return true;
            }
        }
        return false;
    }

    #region checkOper
    /// <summary>
    /// Checks a tile another player discarded. Wild and gang tiles can never be claimed, so those
    /// return with CurrOper empty. A ming gang is offered only while leftNum is above 0.
    /// </summary>
    public void CheckOper(Majiang pai, int leftNum)
    {
        CurrOper.Clear();
        if (CurrLaizi != null && CurrLaizi.Contains(pai.PaiVal))
            return;
        if (CurrGangpai != null && CurrGangpai.Contains(pai.PaiVal))
            return;
        checkChi(pai);
        checkPeng(pai);
        if (leftNum > 0)
        {
            checkMgang(pai);
        }
        checkHu(pai);
    }
    /// <summary>
    /// 抢杠胡检测
    /// </summary>
    public void CheckOperQG(Majiang pai)
    {
        // Only hu is tested, with the tile added to a copy of the hand.
        CurrOper.Clear();
        checkHu(pai);
    }

    /// <summary>
    /// The drawn tile is already in the hand. The peng guard is reset, concealed and added gangs
    /// are offered only while tiles remain, then hu is tested on the hand as held and ting options
    /// are collected.
    /// </summary>
    public void CheckOperZimo(byte val, int leftNum)
    {
        CurrOper.Clear();
        GameRun.Self.pengClick = false;
        if (leftNum > 0)
        {
            checkAngang();
            checkBugang(val);
        }
        checkHu(val);
        checkTing();
    }

    /// <summary>
    /// Only hu is tested, on the hand as held.
    /// </summary>
    public void CheckHaidinao(byte val)
    {
        CurrOper.Clear();
        checkHu(val);
    }

    /// <summary>
    /// Same sequence as CheckOperZimo minus the hu test.
    /// </summary>
    public void CheckOperNoHu(int left)
    {
        CurrOper.Clear();
        GameRun.Self.pengClick = false;
        if (left > 0)
        {
            checkAngang();
            checkBugang(0);
        }
        checkTing();
    }

    /// <summary>
    /// Wild and gang tiles are zeroed in a copy so they cannot fill a run. Runs are offered only
    /// when pai.Owner is 3 and val is between 8 and 42. Each option stores the lowest tile of its
    /// run: claiming 15 while holding 13, 14, 16 and 17 offers CHI_R at 13, CHI_M at 14 and CHI_L
    /// at 15.
    /// </summary>
    private void checkChi(Majiang pai)
    {
        byte val = pai.PaiVal;
        sbyte[] tmpMyHandsPai = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(MyHandsPai, tmpMyHandsPai, CNT_STRING_MAX_MAJIANG);
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                tmpMyHandsPai[laizi] = 0;
            }
        }
        if (CurrGangpai != null)
        {
            foreach (byte pizi in CurrGangpai)
            {
                tmpMyHandsPai[pizi] = 0;
            }
        }
        if (pai.Owner == 3 && val > 7 && val < ANYTHING_MAJIANG)
        {
            if (tmpMyHandsPai[val - 2] > 0 && tmpMyHandsPai[val - 1] > 0)
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_CHI_R, (byte)(val - 2)));
            }
            if (tmpMyHandsPai[val - 1] > 0 && tmpMyHandsPai[val + 1] > 0)
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_CHI_M, (byte)(val - 1)));
            }
            if (tmpMyHandsPai[val + 1] > 0 && tmpMyHandsPai[val + 2] > 0)
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_CHI_L, val));
            }
        }
    }
    /// <summary>
    /// Last tile checkPeng looked at. A different tile clears GameRun.Self.pengClick, so a set
    /// pengClick blocks a peng only while the same value keeps coming up.
    /// </summary>
    private byte PengVal = 0;
    private void checkPeng(Majiang pai)
    {
        byte val = pai.PaiVal;
        if (PengVal != pai.PaiVal)
        {
            GameRun.Self.pengClick = false;
        }
        // Tiles whose Huase matches the missing suit are never offered for peng; this return also
        // leaves PengVal unchanged.
        if (queHuase == pai.Huase)
            return;
        // Needs at least two copies in hand.
        if (MyHandsPai[val] > 1 && !GameRun.Self.pengClick)
        {
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_PENG, val));
        }
        PengVal = pai.PaiVal;
    }
    /// <summary>
    /// Offered with three copies in hand, skipping the missing suit.
    /// </summary>
    private void checkMgang(Majiang pai)
    {
        byte val = pai.PaiVal;
        if (queHuase == pai.Huase)
            return;
        if (MyHandsPai[val] > 2)
        {
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_MGANG, val));
        }
    }
    /// <summary>
    /// Scans a copy with wild and gang tiles zeroed for any value held exactly four times outside
    /// the missing suit. Each such value becomes its own option.
    /// </summary>
    private void checkAngang()
    {
        sbyte[] tmpMyHandsPai = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(MyHandsPai, tmpMyHandsPai, CNT_STRING_MAX_MAJIANG);
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                tmpMyHandsPai[laizi] = 0;
            }
        }
        if (CurrGangpai != null)
        {
            foreach (byte pizi in CurrGangpai)
            {
                tmpMyHandsPai[pizi] = 0;
            }
        }
        for (int i = 1; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (tmpMyHandsPai[i] == 4 && getPaiHuase((byte)i) != queHuase)
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_AGANG, (byte)i));
            }
        }
    }

    /// <summary>
    /// Maps 1-7 to 1, 8-18 to 2, 19-29 to 3 and 30-40 to 4; 0 and values from 41 up give 0.
    /// </summary>
    private byte getPaiHuase(byte val)
    {
        byte ret = 0;
        if (val < 8)
            ret = 1;
        else if (val < 19)
            ret = 2;
        else if (val < 30)
            ret = 3;
        else if (val < 41)
            ret = 4;
        return ret;
    }

    /// <summary>
    /// Returns the highest held value in 1-7 or 46-53, so any held tile from the upper range takes
    /// precedence over the lower one; 0 means none is held.
    /// </summary>
    public byte checkBuhua()
    {
        byte tmp = 0;
        for (byte i = 1; i < 8; i++)
        {
            if (MyHandsPai[i] > 0)
            {
                tmp = i;
            }
        }

        for (byte i = 46; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (MyHandsPai[i] > 0)
            {
                tmp = i;
            }
        }
        return tmp;
    }
    /// <summary>
    /// Every declared peng whose tile is also held in the hand becomes an added-gang option.
    /// </summary>
    private void checkBugang(byte val)
    {
        foreach (PlayerOper playerOper in MyOper)
        {
            if (playerOper.Oper == PaiOper.OPER_PENG && MyHandsPai[playerOper.Pai] > 0)
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_BGANG, playerOper.Pai));
            }
        }
    }

    /// <summary>
    /// Offers at most one wild gang, for the first listed wild value that is held.
    /// </summary>
    private void checkLzgang()
    {
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                if (MyHandsPai[laizi] > 0)
                {
                    CurrOper.Add(new PlayerOper(0, PaiOper.OPER_LAIZIG, laizi));
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Offers at most one gang-tile action, for the first listed gang value that is held.
    /// </summary>
    private void checkPzgang()
    {
        if (CurrGangpai != null)
        {
            foreach (byte pizi in CurrGangpai)
            {
                if (MyHandsPai[pizi] > 0)
                {
                    CurrOper.Add(new PlayerOper(0, PaiOper.OPER_PIZI, pizi));
                    return;
                }
            }
        }
    }
    #endregion

    #region checkQG
    /// <summary>
    /// 抢金检测 0没胡牌 2有人胡 3癞子 4金吊 5天胡
    /// </summary>
    public int checkQiangJin(byte playerIndex, byte val)
    {
        // Wild values are pooled into slot 43 of a copy first. Every winning branch adds an
        // OPER_HU carrying val, and the returned int reports which case matched. The dealer with
        // an already complete hand gets 5 before anything else, and holding exactly three wilds
        // gives 4.
        CurrOper.Clear();
        // 不检查花猪
        sbyte[] hands = new sbyte[CNT_STRING_MAX_MAJIANG];
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(MyHandsPai, hands, CNT_STRING_MAX_MAJIANG);
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                hands[ANYTHING_MAJIANG] += hands[laizi];
                hands[laizi] = 0;
            }
        }
        if (playerIndex == GameRun.Self.currDeskData.CurrZhuangIndex && hu23333(hands))
        {
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, val));
            return 5;
        }
        //癞子明金吊
        if (hands[ANYTHING_MAJIANG] == 3)
        {
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, val));
            return 4;
        }
        // A non-dealer is tested with one extra wild added to the hand; success gives 3.
        if (playerIndex != GameRun.Self.currDeskData.CurrZhuangIndex)
        {
            Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
            tmp[ANYTHING_MAJIANG] += 1;
            if (hu23333(tmp))
            {
                CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, val));
                return 3; //癞子点炮
            }
            else
            {
                return 0;
            }
        }
        else
        {
            // The dealer instead tries swapping each held value for a wild, one value at a time.
            // The first swap that completes the hand is stored in QiangVal and gives 2. At i = 43
            // the swap cancels out, so that pass retests the unchanged hand.
            for (byte i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
            {
                if (hands[i] > 0)
                {
                    Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
                    tmp[i] -= 1;
                    tmp[ANYTHING_MAJIANG] += 1;

                    if (hu23333(tmp))
                    {
                        GameRun.Self.currDeskData.QiangVal = i;
                        CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, val));
                        return 2; //有人胡
                    }
                }
            }
            return 0;
        }

    }
    #endregion

    #region checkHu
    /// <summary>
    /// Adds the tile to a copy before testing, since that tile is not in the hand yet.
    /// </summary>
    private void checkHu(Majiang pai)
    {
        sbyte[] hands = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(MyHandsPai, hands, CNT_STRING_MAX_MAJIANG);
        hands[pai.PaiVal] += 1;
        checkHu(hands, pai.PaiVal);
    }
    /// <summary>
    /// The drawn tile is already counted in the hand, so the copy is tested unchanged.
    /// </summary>
    private void checkHu(byte val)
    {
        sbyte[] hands = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(MyHandsPai, hands, CNT_STRING_MAX_MAJIANG);
        checkHu(hands, val);
    }
    /// <summary>
    /// Pools wilds into slot 43 of the given array, which each caller passes as its own copy. A hu
    /// is assumed when huaNum[0] is 20 or more, when three or more wilds are held, or when the
    /// pair-plus-sets or seven-pairs test passes. The server is then asked to confirm, and the hu
    /// option is added at once; AskHuCallBack removes it if the hu is rejected.
    /// </summary>
    private void checkHu(sbyte[] hands, byte val)
    {
        if (CurrLaizi != null)
        {
            foreach (byte laizi in CurrLaizi)
            {
                hands[ANYTHING_MAJIANG] += hands[laizi];
                hands[laizi] = 0;
            }
        }

        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);

        bool flghu = false;
        if (GameRun.Self.currDeskData.huaNum[0] >= 20)
        {
            flghu = true;
        }
        if (tmp[ANYTHING_MAJIANG] >= 3)
        {
            flghu = true;
        }
        else if (hu23333(tmp))
        {
            flghu = true;
        }
        else if (hu7Dui(tmp) == 1)
        {
            flghu = true;
        }
        if (flghu)
        {
            flgAskingServerHu = true;
            GameMsg.Self.SendMsg_4_22();
            CurrOper.Add(new PlayerOper(0, PaiOper.OPER_HU, val));
            return;
        }
    }
    /// <summary>
    /// Any nonzero ret removes every hu option. When FlgNeedGuoZhuang is set, the hu must also beat
    /// LastHuFanShu: with LastHuFanShu at 4, a reply worth 4 fan is removed, while one worth 6 is
    /// kept and raises LastHuFanShu to 6. Removal walks backwards so RemoveAt does not skip
    /// entries.
    /// </summary>
    public void AskHuCallBack(byte ret, long hutype0, long hutype1, long hutype2)
    {
        bool flgNeedDelete = false;
        if (ret != 0)
        {
            flgNeedDelete = true;
        }
        if (GameRun.Self.currDeskData.FlgNeedGuoZhuang)
        {
            GameHuRet huRet = new GameHuRet();
            huRet.Init(hutype0, hutype1, hutype2);
            if (huRet.zongfanshu <= GameRun.Self.currDeskData.LastHuFanShu)
            {
                flgNeedDelete = true;
            }
            else
            {
                GameRun.Self.currDeskData.LastHuFanShu = huRet.zongfanshu;
            }
        }
        if (flgNeedDelete)
        {
            for (int i = CurrOper.Count - 1; i > -1; i--)
            {
                if (CurrOper[i].Oper == PaiOper.OPER_HU)
                {
                    CurrOper.RemoveAt(i);
                }
            }
        }
        flgAskingServerHu = false;
    }

    /// <summary>
    /// Removes one run starting at the first nonempty slot from begin. Runs never start below index
    /// 10, so a tile left there fails this path. Each of the three slots that drops below zero
    /// costs one wild, and the wild count going negative fails. The rest is tried as a triplet on a
    /// copy and as another run in place; either success is enough.
    /// </summary>
    private bool dealABC(sbyte[] ABCString, int begin, int end)
    {
        int ret = 0;
        int ret2 = 0;
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        for (; ABCString[begin] <= 0 && begin <= end; begin++);
        if (begin > end) return true;
        if (begin < 10) return false;
        for (int i = 0; i < 3; i++)
        {
            ret = begin + i;
            ABCString[ret]--;
            if (ABCString[ret] < 0)
                ABCString[ANYTHING_MAJIANG]--;
        }
        if (ABCString[ANYTHING_MAJIANG] < 0) return false;

        Array.Copy(ABCString, tmp, CNT_STRING_MAX_MAJIANG);
        if (dealAAA(tmp, begin, end)) ret2 += 1;
        if (dealABC(ABCString, begin, end)) ret2 += 1;
        if (ret2 > 0) return true;
        return false;
    }
    /// <summary>
    /// Removes a triplet of the first nonempty value. A shortfall is taken from the wild slot; for
    /// example, a single copy costs two wilds. Running past end with nothing left means every tile
    /// was used.
    /// </summary>
    private bool dealAAA(sbyte[] AAAString, int begin, int end)
    {
        int ret = 0;
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        for (; AAAString[begin] <= 0 && begin <= end; begin++);
        if (begin > end) return true;

        AAAString[begin] -= 3;
        if (AAAString[begin] < 0)
            AAAString[ANYTHING_MAJIANG] += AAAString[begin];

        if (AAAString[ANYTHING_MAJIANG] < 0) return false;
        Array.Copy(AAAString, tmp, CNT_STRING_MAX_MAJIANG);
        if (dealAAA(AAAString, begin, end)) ret += 1;
        if (dealABC(tmp, begin, end)) ret += 1;
        if (ret > 0) return true;
        return false;
    }
    /// <summary>
    /// The triplet branch gets a copy and the run branch the array itself, because each branch
    /// changes the counts it is given.
    /// </summary>
    private bool dealAAA_ABC(sbyte[] cardString, int begin, int end)
    {
        int ret = 0;
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(cardString, tmp, CNT_STRING_MAX_MAJIANG);
        if (dealAAA(tmp, begin, end)) ret += 1;
        if (dealABC(cardString, begin, end)) ret += 1;
        if (ret > 0) return true;
        return false;
    }

    /// <summary>
    /// Tests for one pair plus triplets and runs, using wilds from slot 43 to fill gaps. Only
    /// values up to 40 are read as tiles, so values from 44 up play no part. An empty hand returns
    /// false, while a hand holding only wilds returns true.
    /// </summary>
    public bool hu23333(sbyte[] cntString)
    {
        int ret = 0;
        int end = 40;
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(cntString, tmp, CNT_STRING_MAX_MAJIANG);

        for (int i = 1; i <= ANYTHING_MAJIANG; i++)
        {
            if (tmp[i] > 0)
            {
                ret = i;
                break;
            }
        }
        if (ret == ANYTHING_MAJIANG)
        {
            return true;
        }
        // Each held value is tried as the pair, and a single copy may pair with one wild. Example:
        // counts 11:2, 12:1, 13:1, 14:1 and no wilds. Pairing 11 leaves 12, 13 and 14; the triplet
        // branch would need two wilds and fails, but the run branch empties the hand, so the
        // result is true.
        for (int i = ret; i <= end; i++)
        {
            if (tmp[i] > 0)
            {
                tmp[i] -= 2;
                if ((tmp[i] + tmp[ANYTHING_MAJIANG]) < 0)
                {
                    tmp[i] += 2;
                    continue;
                }
                else if (tmp[i] < 0)
                {
                    tmp[ANYTHING_MAJIANG] += tmp[i];
                }
                if (dealAAA_ABC(tmp, ret, end))
                {
                    return true;
                }
                else
                {
                    // A failed attempt reloads the original counts, because the pair removal and
                    // the deal calls changed tmp.
                    Array.Copy(cntString, tmp, CNT_STRING_MAX_MAJIANG);
                    continue;
                }
            }
        }
        return false;
    }

    //判断是否是258做将 
    private bool Is258Jiang(byte val)
    {
        MajiangVal jiang = (MajiangVal)val;
        if (jiang == MajiangVal.ERTIAO_MAJIANG || jiang == MajiangVal.WUTIAO_MAJIANG || jiang == MajiangVal.BATIAO_MAJIANG ||
            jiang == MajiangVal.ERTONG_MAJIANG || jiang == MajiangVal.WUTONG_MAJIANG || jiang == MajiangVal.BATONG_MAJIANG ||
            jiang == MajiangVal.ERWAN_MAJIANG || jiang == MajiangVal.WUWAN_MAJIANG || jiang == MajiangVal.BAWAN_MAJIANG)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns 0 when any missing-suit tile is held or any chi is declared. Otherwise it returns 1
    /// when every meld tile and every held value below 43 is at most 7, or when all of them are
    /// among the values Is258Jiang accepts. With a missing suit of 0 the first check never
    /// triggers.
    /// </summary>
    private int huLuanfj(sbyte[] cntString)
    {
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(cntString, tmp, CNT_STRING_MAX_MAJIANG);
        byte[] hNum = GetHuaseNum(cntString);        
        if (hNum[queHuase] > 0)
            return 0;
        bool flgXiao = true;
        bool flg258 = true;
        bool flgXiao2 = true;
        bool flg2582 = true;
        foreach (PlayerOper playerOper in MyOper)
        {
            if (playerOper.Oper == PaiOper.OPER_CHI_L || playerOper.Oper == PaiOper.OPER_CHI_M || playerOper.Oper == PaiOper.OPER_CHI_R)
            {
                return 0;
            }
            if (playerOper.Pai > 7)
                flgXiao = false;
            if (!Is258Jiang(playerOper.Pai))
                flg258 = false;
        }
        for (byte i = 1; i < ANYTHING_MAJIANG; i++)
        {
            if (tmp[i] > 0)
            {
                if (i > 7)
                    flgXiao2 = false;
                if (!Is258Jiang(i))
                    flg2582 = false;
            }
        }
        if ((flgXiao && flgXiao2) || (flg258 && flg2582))
        {
            return 1;
        }
        return 0;
    }


    /// <summary>
    /// Counts pairs across every slot, the wild slot 43 included. Three or four copies count as two
    /// pairs, with a 3 using one wild; one or two copies count as one pair, with a 1 using one
    /// wild. It returns 1 only for exactly seven pairs, and -1 once wilds run short. Example: six
    /// pairs plus one single and one wild gives seven.
    /// </summary>
    private int hu7Dui(sbyte[] cntString)
    {
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(cntString, tmp, CNT_STRING_MAX_MAJIANG);
        int dui = 0;
        for (int i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (tmp[i] > 2)
            {
                tmp[i] -= 4;
                dui += 2;
            }
            else if (tmp[i] > 0)
            {
                tmp[i] -= 2;
                dui++;
            }
            if (tmp[i] < 0)
            {
                tmp[ANYTHING_MAJIANG] += tmp[i];
            }
            if (tmp[ANYTHING_MAJIANG] < 0)
            {
                return -1;
            }
        }
        if (dui != 7)
            return -1;
        return 1;
    }
    #endregion

    #region checkTing
    /// <summary>
    /// Works out which discards leave a ready hand. It gives up when more than one tile of the
    /// missing suit is held, and tries seven pairs only when no melds are declared. Each discard is
    /// tested by swapping it for a wild; if that completes the hand, the tiles that would then win
    /// are stored under the discard's value.
    /// </summary>
    private void checkTing()
    {
        Dictionary<byte, List<byte>> tingPaiDic = new Dictionary<byte, List<byte>>();
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        sbyte[] hands = new sbyte[CNT_STRING_MAX_MAJIANG];
        if (GetHuaseNum()[queHuase] > 1)
            return;
        bool flgHu7Dui = true;
        bool flgHu23333 = true;
        if (MyOper.Count > 0)
            flgHu7Dui = false;
        Array.Copy(MyHandsPai, hands, CNT_STRING_MAX_MAJIANG);
        sbyte[] nearPai = getNearPai();
        if (CurrLaizi != null)
        {
            // The wild slot is rebuilt from the listed wild values, so no earlier count at 43
            // carries in.
            hands[ANYTHING_MAJIANG] = 0;
            foreach (byte laizi in CurrLaizi)
            {
                hands[ANYTHING_MAJIANG] += hands[laizi];
                hands[laizi] = 0;
            }
        }
        for (byte i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (hands[i] > 0)
            {
                if (flgHu7Dui)
                {
                    Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
                    tmp[i] -= 1;
                    tmp[ANYTHING_MAJIANG] += 1;
                    if (hu7Dui(tmp) == 1)
                    {
                        Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);                        
                        tmp[i] -= 1;
                        if (!tingPaiDic.ContainsKey(i))
                        {
                            tingPaiDic.Add(i, getTing7Dui(tmp));
                        }
                        else
                        {
                            // Both shapes append to the same list, so a tile can appear twice
                            // under one discard.
                            tingPaiDic[i].AddRange(getTing7Dui(tmp));
                        }
                    }
                }
                if (flgHu23333)
                {
                    Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
                    tmp[i] -= 1;
                    tmp[ANYTHING_MAJIANG] += 1;
                    if (hu23333(tmp))
                    {
                        Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
                        tmp[i] -= 1;
                        if (!tingPaiDic.ContainsKey(i))
                        {
                            tingPaiDic.Add(i, getTingHu23333(tmp, nearPai));
                        }
                        else
                        {
                            tingPaiDic[i].AddRange(getTingHu23333(tmp, nearPai));
                        }
                    }
                }
            }
        }
        // All ready discards travel in a single OPER_TING option through its tingPaiDic.
        if (tingPaiDic.Keys.Count > 0)
        {
            PlayerOper po = new PlayerOper(0, PaiOper.OPER_TING, 0);
            po.tingPaiDic = tingPaiDic;
            CurrOper.Add(po);
        }
    }
    /// <summary>
    /// With seven pairs one tile short, the waiting tile is the first value held once or three
    /// times; at most one value is returned.
    /// </summary>
    private List<byte> getTing7Dui(sbyte[] cnstring)
    {
        List<byte> ret = new List<byte>();
        for (byte i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (cnstring[i] == 1 || cnstring[i] == 3)
            {
                ret.Add(i);
                break;
            }
        }
        return ret;
    }
    /// <summary>
    /// Only values marked in near are tried, each added once to a fresh copy of the hand.
    /// </summary>
    private List<byte> getTingHu23333(sbyte[] hands, sbyte[] near)
    {
        List<byte> ret = new List<byte>();
        sbyte[] hand = new sbyte[CNT_STRING_MAX_MAJIANG];
        for (byte i = 0; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (near[i] > 0)
            {
                Array.Copy(hands, hand, CNT_STRING_MAX_MAJIANG);
                hand[i] += 1;
                if (hu23333(hand))
                {
                    ret.Add(i);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Marks candidate winning tiles from the live hand. Values 1-7 mark only themselves, while
    /// higher values also mark their neighbours; for example, holding 15 marks 14, 15 and 16. Slots
    /// 8, 9, 19, 20, 30, 31, 41 and 42 are then cleared, so they are never candidates.
    /// </summary>
    private sbyte[] getNearPai()
    {
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        for (byte i = 1; i < 8; i++)
        {
            if (MyHandsPai[i] > 0)
            {
                tmp[i] = 1;
            }
        }
        for (byte i = 10; i < CNT_STRING_MAX_MAJIANG; i++)
        {
            if (MyHandsPai[i] > 0)
            {
                tmp[i - 1] = 1;
                tmp[i] = 1;
                tmp[i + 1] = 1;
            }
        }
        tmp[8] = 0;
        tmp[9] = 0;
        tmp[19] = 0;
        tmp[20] = 0;
        tmp[30] = 0;
        tmp[31] = 0;
        tmp[41] = 0;
        tmp[42] = 0;
        return tmp;
    }
    #endregion
    /// <summary>
    /// Takes a hand after a discard, with wilds already pooled, and returns the tiles that would
    /// win, or null when there are none or any missing-suit tile is held. An extra wild stands in
    /// for the unknown incoming tile to test readiness before each shape lists its real winning
    /// tiles. Seven-pairs results are added only if not already present.
    /// </summary>
    private List<byte> GetCanHuPai(sbyte[] hands)
    {
        if (GetHuaseNum()[queHuase] > 0)
            return null;

        List<byte> ret = new List<byte>();
        sbyte[] hand = new sbyte[CNT_STRING_MAX_MAJIANG];
        sbyte[] tmp = new sbyte[CNT_STRING_MAX_MAJIANG];
        Array.Copy(hands, hand, CNT_STRING_MAX_MAJIANG);
        hand[ANYTHING_MAJIANG] += 1;
        if (hu23333(hand))
        {
            Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
            ret.AddRange(getTingHu23333(tmp, getNearPai()));
        }
        if (hu7Dui(hand) == 1)
        {
            Array.Copy(hands, tmp, CNT_STRING_MAX_MAJIANG);
            foreach (byte val in getTing7Dui(tmp))
            {
                if(!ret.Contains(val))
                    ret.Add(val);
            }
        }
        if (ret.Count > 0)
            return ret;
        return null;
    }
}
