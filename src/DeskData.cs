/*
 * Holds the shared state of one table round: wild and gang tile lists, dice, current player and
 * operation, dealer, and per-seat arrays and flags. Init returns every field to its starting value
 * between rounds.
 */
using System.Collections.Generic;


public class DeskData
{
    public List<byte> LaiziArr = new List<byte>(); //当前赖子
    public List<byte> GangArr = new List<byte>();  //当前杠牌

    public byte LaiziPi;//财神对应的皮子
    public byte[] SaiziArr;
    public byte rec4_100Cmd;
    public int CaifuPower = 1;  //当前财富值，牌面上有财神的时候，这个会加倍
    public int DeskDijin = 1;  //当前底金
    /// <summary>
    /// The value 255 marks that no player or seat has been chosen yet.
    /// </summary>
    public byte CurrPlayerIndex = 255; //当前出牌玩家
    public byte CurrPlayerSeat = 255;
    public PaiOper CurrOper = PaiOper.OPER_NULL; //当前操作
    public byte CurrPaiVal;  //当前操作对应牌
    
    public byte CurrZhuangIndex = 255;
    public byte[] DingQueArr = new byte[4];
    public byte QiangVal; //选中的牌
    public byte[] huaNum = new byte[4];//花数
    public List<byte> BugangPaiNoFen = new List<byte>();//补杠牌
    public int[] JiaBeiVal = new int[4] { 1, 1, 1, 1 };//加倍
    public int[] JinYan = new int[4];//禁言0是允许

    public bool FlgNeedGuoZhuang;
    public int LastHuFanShu; //最后一个玩家的分数
    public int DeskLeftPai = 0;

    public int CurrGameState;

    public bool[] HaveHupai = new bool[4];
	
    public void Init()
    {

        LaiziPi = 0;
        SaiziArr = null;
        LaiziArr.Clear();
        GangArr.Clear();
        CaifuPower = 1;
        DeskDijin = 1;
        CurrPlayerIndex = 255;
        CurrPlayerSeat = 255;
        CurrOper = PaiOper.OPER_NULL;
        CurrPaiVal = 0;
        CurrZhuangIndex = 255;
        // The per-seat arrays are replaced, not cleared, so code still holding an old array keeps
        // its old values. The lists, by contrast, are cleared in place.
        DingQueArr = new byte[4];
        QiangVal = 0;
        huaNum = new byte[4];
        JiaBeiVal = new int[4] { 1, 1, 1, 1 };
        JinYan = new int[4];
        FlgNeedGuoZhuang = false;
        LastHuFanShu = 0;
        BugangPaiNoFen.Clear();
        DeskLeftPai = 0;
        // Init sets this to 1, while a newly constructed object starts at 0.
        CurrGameState = 1;
        HaveHupai = new bool[4];
    }
}
