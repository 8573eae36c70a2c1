/// <summary>
/// Finds shop items by id, or by currency and id in a given list; null when none matches.
/// </summary>
public static class ShopConfig
{
    public static ShopItem GetShopItemByID(int itemId)
    {
        return GameConfig.ShopList.Items.Find(i => i.ItemId == itemId);
    }

    public static ShopItem GetShopItemByCointype(ShopList list, int coinType, int itemId)
    {
        return list.Items.Find(i => i.CoinType == coinType && i.ItemId == itemId);
    }
}
