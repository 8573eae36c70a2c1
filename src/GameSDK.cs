/// <summary>
/// VIP 等级：coin6 达到 config/game.json 的 vip 门槛的个数；每 5 级一个大等级
/// </summary>
public static class GameSDK
{
    public static int GetVIPLevel(long coin6)
    {
        int level = 0;
        foreach (LitJson.JsonData min in GameConfig.Settings["vip"])
        {
            if (coin6 >= (long)min)
            {
                level++;
            }
        }
        return level;
    }

    public static int GetVipLevelByCoin6(long coin6)
    {
        return GetVIPLevel(coin6) / 5;
    }
}
