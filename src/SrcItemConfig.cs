/*
 * Builds the item table from a JSON array, taking id and type from each element, and finds items
 * by id.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 道具表（config/game.json 的 items）
/// </summary>
public class SrcItemConfig
{
    public List<ItemSrc> ItemList = new List<ItemSrc>();

    public SrcItemConfig(JsonData items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            ItemSrc item = new ItemSrc();
            item.Srcid = (int)items[i]["id"];
            item.SrcType = (int)items[i]["type"];
            ItemList.Add(item);
        }
    }

    public ItemSrc GetSrcItemById(int id)
    {
        // Returns the first item with that id, or null.
        return ItemList.Find(i => i.Srcid == id);
    }
}
