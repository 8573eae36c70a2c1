public class GameString
{
    public static class cnString
    {
        public const string Sf_djjb = "底金加倍";
        public const string Sf_bei = "倍";
        public const string SF_ZongHF = "总花分";
        public const string Tp_Hua = "花";
        public const string SF_HuaFenJS = "花分结算";
        public const string RET_PIHU = "平胡";
        public const string RET_ZIMO = "自摸";
        public const string RET_DAHU = "大胡";
        public const string RET_DIANPAO = "点炮";
        public const string RET_JINLONG = "金龙";
        public const string RET_JINJIANG = "金将";
        public const string RET_SANJINDAO = "三金倒";
        public const string RET_QIANGJIN = "抢金";
        public const string RET_TIANHU = "天胡";
        public const string RET_ERSHIHUA = "二十花";
        public const string RET_WUHUAGUO = "无花果";
        public const string RET_YIZHIHUA = "一枝花";
        public const string RET_CHENBAO = "承包";
        public const string RET_FANCHENBAO = "反承包";
        public const string btn_QuitDesk = "退出";
        public const string btn_ChangeDesk = "换桌";
    }
}
