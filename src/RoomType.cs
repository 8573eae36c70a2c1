/// <summary>
/// One configured room: its index, state and minimum coin per currency.
/// </summary>
public class RoomType
{
    public int RoomIndex;
    public int RoomState;
    public CoinLimit[] LimitCoin;   //按货币种类
}
