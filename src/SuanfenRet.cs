/*
 * Holds the settlement view of one hand: winner, discarder, per-seat names, scores and animation
 * lines, and flags for the winning pattern. SetHutype decodes hutype0 into one hu name and its
 * flag, plus the qianggang flag from hutype1. AddAniString appends paired name and multiplier
 * lines for a seat.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuanfenRet
{
    private const long RET_PIHU = ((long)1 << 0);  //平胡
    private const long RET_1HUA = ((long)1 << 4);  //有花
    private const long RET_0HUA = ((long)1 << 8);
    private const long RET_20HUA = ((long)1 << 12); //20华
    private const long RET_TIANHU = ((long)1 << 16);
    private const long RET_QIANGJIN = ((long)1 << 20);
    private const long RET_3JIN = ((long)1 << 24);
    private const long RET_JINQUE = ((long)1 << 28);
    private const long RET_JINLONG = ((long)1 << 29);

    /// <summary>
    /// These masks reuse bit positions of the first group (RET_ZIMO and RET_PIHU are both bit 0),
    /// so they are tested against a different word. SetHutype checks RET_QIANGGANG against hutype1.
    /// </summary>
    private const long RET_ZIMO = ((long)1 << 0);
    private const long RET_DIANPAO = ((long)1 << 4);
    private const long RET_QIANGGANG = ((long)1 << 8);
    private const long RET_GANGKAI = ((long)1 << 12);
    public bool isHuangzhuang;
    public bool is3Jindao;
    public bool isWuHuaGuo;
    public bool isZimo;
    public bool is1ZhiHua;
    public bool isPihu;
    public bool isJinLong;
    public bool isTianhu;
    public bool is20Hua;
    public bool isQiangJin;
    public bool isQiangGang;
    private string huname;

    public List<byte> hands;
    public List<byte> cpg;
    public List<byte> buhua;
    public string Caifubeilv;
    public byte WinnerIndex;
    public int PaoIndex = -1;
    public string[] userNames = new string[4];
    public List<string>[] ani0 = new List<string>[4];
    public List<string>[] ani1 = new List<string>[4];
    public string[] defen = new string[4];
    public long[] defenlong = new long[4];
    public byte[] ChenBao = new byte[4];
    public bool[] isdafei = new bool[4];
    /// <summary>
    /// Each seat gets its own pair of lists, so AddAniString can append without null checks.
    /// </summary>
    public SuanfenRet()
    {
        for (int i = 0; i < 4; ++i)
        {
            ani0[i] = new List<string>();
            ani1[i] = new List<string>();
        }
    }
    public string HuName
    {
        get { return this.huname; }
    }
    /// <summary>
    /// Only type 1 adds anything. ani0 and ani1 grow together, so entry i of one pairs with entry i
    /// of the other. A val of 3 adds "x 3", and a val of 0 or less adds an empty string.
    /// </summary>
    public void AddAniString(byte idx, string name, int val, byte type)
    {
        if (type == 1)
        {
            this.ani0[idx].Add(name);
            if (val > 0)
            {
                this.ani1[idx].Add("x " + val);
            }
            else
            {
                this.ani1[idx].Add(string.Empty);
            }
        }
    }
    public void SetHutype(long hutype0, long hutype1, long hutype2)
    {
        this.huname = string.Empty;
        // The checks run from highest priority down, and only the first matching bit counts. For
        // example, hutype0 = (1 << 24) | 1 gives the sanjindao name and sets is3Jindao, while
        // isPihu stays as it was. No flag is ever set back to false here, so a reused instance
        // keeps flags from an earlier call.
        if ((hutype0 & RET_JINLONG) > 0)
        {
            this.huname += GameString.cnString.RET_JINLONG;
            isJinLong = true;
        }
        else if ((hutype0 & RET_JINQUE) > 0)
        {
            this.huname = GameString.cnString.RET_JINJIANG;
        }
        else if ((hutype0 & RET_3JIN) > 0)
        {
            this.huname = GameString.cnString.RET_SANJINDAO;
            is3Jindao = true;
        }
        else if ((hutype0 & RET_QIANGJIN) > 0)
        {
            this.huname = GameString.cnString.RET_QIANGJIN;
            isQiangJin = true;
        }
        else if ((hutype0 & RET_TIANHU) > 0)
        {
            this.huname = GameString.cnString.RET_TIANHU;
            isTianhu = true;
        }
        else if ((hutype0 & RET_20HUA) > 0)
        {
            this.huname = GameString.cnString.RET_ERSHIHUA;
            is20Hua = true;
        }
        else if ((hutype0 & RET_0HUA) > 0)
        {
            this.huname = GameString.cnString.RET_WUHUAGUO;
            isWuHuaGuo = true;
        }
        else if ((hutype0 & RET_1HUA) > 0)
        {
            this.huname = GameString.cnString.RET_YIZHIHUA;
            is1ZhiHua = true;
        }
        else if ((hutype0 & RET_PIHU) > 0)
        {
            isPihu = true;
            this.huname += (GameString.cnString.RET_PIHU);
        }

        if ((hutype1 & RET_QIANGGANG) > 0)
        {
            isQiangGang = true;
        }
    }
}
