public class CurrRoomInfo
{
    public int roomIndex;
    public int coinType;
}
