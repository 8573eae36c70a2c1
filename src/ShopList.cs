/*
 * Builds shop entries from a JSON array in order, reading id, coinType, price and name from each
 * element.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 商店（config/game.json 的 shop）
/// </summary>
public class ShopList
{
    /// <summary>
    /// Kept in the array's order, so Find returns the first match when ids repeat.
    /// </summary>
    public List<ShopItem> Items = new List<ShopItem>();

    public ShopList(JsonData shop)
    {
        for (int i = 0; i < shop.Count; i++)
        {
            ShopItem item = new ShopItem();
            item.ItemId = (int)shop[i]["id"];
            item.CoinType = (int)shop[i]["coinType"];
            item.Price = (int)shop[i]["price"];
            item.Name = (string)shop[i]["name"];
            Items.Add(item);
        }
    }
}
