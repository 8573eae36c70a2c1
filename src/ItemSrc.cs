using UnityEngine;

/// <summary>
/// 道具：配置里的种类（SrcType 2 = 礼物），背包里的数量
/// </summary>
public class ItemSrc
{
    public int SrcType;
    public int Srcid;
    public int Count;

    /// <summary>
    /// 图标 Resources/Item/id
    /// </summary>
    public Texture GetItemIco()
    {
        return Resources.Load<Texture>("Item/" + Srcid);
    }
}
