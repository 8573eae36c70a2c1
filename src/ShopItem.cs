/// <summary>
/// One shop entry: item id, currency type, price and display name.
/// </summary>
public class ShopItem
{
    public int ItemId;
    public int CoinType;
    public int Price;
    public string Name;
}
