/*
 * Tile operations as they travel on the wire (one byte or int each), and the small value tables
 * that go with the tile rows.
 */

public enum PaiOper
{
    OPER_NULL = 0,
    OPER_CHUPAI,
    OPER_CHI_L,
    OPER_CHI_M,
    OPER_CHI_R,
    OPER_PENG,
    OPER_MGANG,
    OPER_BGANG,
    OPER_AGANG,
    OPER_PIZI,
    OPER_LAIZIG,
    OPER_BUHUA,
    OPER_TING,
    OPER_JIABEI,
    OPER_HU,
    OPER_ZHAHU,
    OPER_HAIDILAO,
    OPER_GUO
}

//手牌事件的方式 0 = 点击
public enum PaiState
{
    Click = 0
}

//补花的状态
public enum StateHold
{
    BUHUA_IsReconnent = 3,
    BUHUA_TOO_OFF = 4
}

//特效的索引
public enum EffectNameIndex
{
    None = -1,
    Chi = 0,
    Peng,
    Gang,
    Hua,
    Hu,
    Huang,
    Fangpao,
    Zimo,
    CurrPai
}

//258 做将的牌值: 万 10-18, 条 21-29, 筒 32-40
public enum MajiangVal
{
    ERWAN_MAJIANG = 11,
    WUWAN_MAJIANG = 14,
    BAWAN_MAJIANG = 17,
    ERTIAO_MAJIANG = 22,
    WUTIAO_MAJIANG = 25,
    BATIAO_MAJIANG = 28,
    ERTONG_MAJIANG = 33,
    WUTONG_MAJIANG = 36,
    BATONG_MAJIANG = 39
}
