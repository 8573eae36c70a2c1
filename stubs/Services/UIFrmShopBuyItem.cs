// Stands in for the billing frame that buys a shop item: it shows the offer and always answers
// unpaid; nothing is bought.
using System;
using UnityEngine;

public class UIFrmShopBuyItem : UIFrmBase
{
    public void ShowBuyItem(ShopItem item)
    {
        ShowText(string.Format("购买{0}：{1}（未支付）", item.Name, item.Price));
        Console.WriteLine("[billing stand-in] buy offer " + item.Name + ": unpaid");
    }
}
