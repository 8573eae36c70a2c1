/// <summary>
/// 当前牌桌。座位号换成界面上的序号：index = (siteId - 我的座位号 + 4) % 4，自己是 0
/// </summary>
public static class Desk
{
    public static Player[] Players = { new Player(), new Player(), new Player(), new Player() };
    public static int DeskType;   //0 = 比赛场，1 = 有房主和密码的私人桌
    public static int Owner;      //房主 uid
    public static string DeskPwd = string.Empty;

    //按座位号放的玩家
    static Player[] sites = { Players[0], Players[1], Players[2], Players[3] };
    static byte mySiteId;

    public static byte GetMySiteID()
    {
        return mySiteId;
    }

    public static byte GetPlayerIndexBySiteId(byte siteId)
    {
        return (byte)((siteId - mySiteId + 4) % 4);
    }

    public static Player GetPlayerByID(int uid)
    {
        foreach (Player p in Players)
        {
            if (p.Uid == uid)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// 服务器发来的玩家坐到他的座位上；自己的座位号变了就重排所有人
    /// </summary>
    public static void SetPlayer(Player player)
    {
        for (int i = 0; i < 4; i++)
        {
            if (sites[i] == player)
            {
                sites[i] = new Player();
            }
        }
        sites[player.Siteid] = player;
        if (player.Uid == GameConfig.MyUid)
        {
            mySiteId = player.Siteid;
        }
        for (byte i = 0; i < 4; i++)
        {
            byte index = GetPlayerIndexBySiteId(i);
            Players[index] = sites[i];
            sites[i].PlayerIndex = index;
        }
    }
}

public enum DeskType
{
    Match = 0,
    XinShou = 2,
}

public enum Desk_event_type
{
    SuanFenOver = 1,
    GameOver = 2,
    GameAllOver = 4,
    HideAllPanel = 5,
}

public enum DeskMSG
{
    light = 2,
}

public enum GameHall
{
    change,
    begin = 2,
}

public enum Baop
{
    CHENBAO,
    FANCHENBAO,
}
