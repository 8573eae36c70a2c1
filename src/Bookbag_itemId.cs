public enum Bookbag_itemId
{
    WenHou = 1,
    WuMei = 2,
    JiaBei = 3,
    BanPiVal = 4,
    FlyingHuaJi = 5,
    FlyingShoe = 6,
}
