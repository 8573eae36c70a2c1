/// <summary>
/// 牌桌上的一个玩家（来自服务器的玩家消息）
/// </summary>
public class Player
{
    public int Uid;
    public string Nick = string.Empty;
    public byte PlayerIndex;
    public byte Siteid;
    public byte State;   //0 大厅，10 未准备，20 准备/游戏中
    public int Deskid;
    public bool IsReConnect;
    public int JiabeiNum;
    public int JinYan;   //1 = 禁言
    public bool Enable;
    /// <summary>
    /// ReadPlayer fills all three balances; Room.checkCanEnterRoom compares only m_Coin0.
    /// </summary>
    public long m_Coin0;
    public long m_Coin3;
    public long m_Coin6;
    public string HeadImgName = string.Empty;
    public string Newhead = string.Empty;
    public string Autograph = string.Empty;
    public int MeiliLevel;
    public int GameWinNum;
    public int GameLoseNum;
    public int MotoringID;
    public int VipLevel;
    public VipInfo VipInfo;   //null = 不是 VIP
    /// <summary>
    /// Created with the player; each decode replaces its two item lists.
    /// </summary>
    public Bag Bag = new Bag();

    /// <summary>
    /// Read-only alias of Uid.
    /// </summary>
    public int m_Uid
    {
        get { return Uid; }
    }
}

/// <summary>
/// Declared 0, 1, 2 in order; this is the first byte of a 3_3 message.
/// </summary>
public enum Player_Change_type
{
    CHANGE_STATE,
    CHANGE_ADD,
    CHANGE_NORMAL,
}

/// <summary>
/// Values match the 0 and 20 codes noted on State.
/// </summary>
public enum UserState
{
    NormalHall = 0,
    Playing = 20,
}
