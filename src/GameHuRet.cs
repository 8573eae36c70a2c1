/*
 * Carries the win-result figures for one settlement: base stake, multiplier, score, fan counts,
 * player names, and four lists of hu names and fan values. Init empties those lists so that an
 * instance can be reused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameHuRet
{
    private const long HFO_WIN            = 1L << 15;
    private const long HFO_QIDUI      = 1L << 7;   //七对
    private const long HFO_PPH      = 1L << 2;   //碰碰胡
    private const long HFO_PH            = 1L << 0;       //平胡

    /// <summary>
    /// The shift is done on a long. On an int, 1 &lt;&lt; 31 would give a negative value that
    /// widens to 0xFFFFFFFF80000000 instead of 2147483648.
    /// </summary>
    private const long YINGHU = ((long)1 << 31); // 硬胡
    private const long ZIMO = ((long)1 << 30); //自摸
    private const long DIANPAO = ((long)1 << 29); //点炮
    
    private const long GANGKAI = ((long)1 << 28); //杠上花
    private const long HAIDILAO = ((long)1 << 27); //海底捞

    private const long QIANGGANG = ((long)1 << 26); // 抢杠和
    private const long BUHUA = ((long)1 << 25); //自摸补花
    private const long MENQING = ((long)1 << 24); //门清

    private const long HFO_19           = 1L << 23;

    private const long HFO_JYS    = 1L << 22;   //JingyouSi

    /// <summary>
    /// These shift an int and then widen it to long. That keeps the value positive because every
    /// shift here is below 31.
    /// </summary>
    private const long LONG1 = 1 << 21;
    private const long LONG2 = 1 << 20;
    private const long LONG3 = 1 << 19;
    private const long GENG1 = 1 << 18;
    private const long GENG2 = 1 << 17;
    private const long GENG3 = 1 << 16;
    private const long TIAN_HU = 1 << 15;
    private const long DI_HU = 1 << 14;
    private const long GANGPAO = 1 << 13;


    private const long HFO_QYS            = 1L << 0;   //清一色

    public int fangjiandijin;
    public int caifubeilv;
    public byte losecount;
    public byte daigen;
    public long defen;
    public int winfan;
    public int zongfanshu;
    public int HuPaiTyp = -1;
    public string[] userNames = new string[4];
    public int huway = 1; //1 是正常胡法，2是赖子摸炮, 40是仙人无主牌胡，41是仙人有主牌带财胡，42是仙人无主牌带财胡，43是仙人有主牌胡， 9是破财胡
    public List<string> huname = new List<string>();
	public List<string> hufanshu = new List<string>();
    public List<int> jiafanshu = new List<int>();
    public List<int> chengfanshu = new List<int>();
    public string GetHuName()
    {
        string str = string.Empty;

        return str.Trim();
    }

    public void Init(long hutype0, long hutype1, long hutype2)
    {
        huname.Clear();
        hufanshu.Clear();
        jiafanshu.Clear();
        chengfanshu.Clear();
    }
}
