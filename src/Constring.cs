namespace ConstString
{
    public static class Constring
    {
        public const string strCreateDeskTip = "房间已创建，密码：{0}，等待好友加入";
        public const string strcurrDiJin = "当前底金：{0}";
        public const string strNoLeave = "游戏中不能离开";
        public const string strCaifuIndex = "财富第{0}名";
        public const string strCaifuIndex1 = "第{0}名";
        public const string strCanSai2 = "成为VIP后才能四倍加倍";
        public const string strLoginTip10 = "倍";
        public const string strKaiShi = "开始";
        public const string strNoPlayer = "该玩家已离开";
        public static readonly string[] coinScale = { "", "十", "百", "千", "万", "十万", "百万", "千万", "亿" };
    }
}
