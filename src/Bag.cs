using System.Collections.Generic;

/// <summary>
/// 背包：自己的道具和收到的礼物
/// </summary>
public class Bag
{
    public List<ItemSrc> Items = new List<ItemSrc>();
    public List<ItemSrc> RevItems = new List<ItemSrc>();

    public ItemSrc FindItem(int id)
    {
        return Items.Find(i => i.Srcid == id);
    }

    public ItemSrc GetRevItemCountByID(int id)
    {
        return RevItems.Find(i => i.Srcid == id);
    }
}
