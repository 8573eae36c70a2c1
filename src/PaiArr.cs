/*
 * Base of the five tile rows (hands, discards, claimed groups, wall, flowers). Each row builds its
 * tiles from prefPai under the seat's keyPoint anchor and lays them out with the shared offsets.
 * The jin and gang values, the last discarded tile and the colouring are shared by all rows:
 * ChangeColor tints a tile, ReColor turns the tinted tiles back to normal, except those tinted
 * unclick, which stay locked until UnLockColor.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaiArr : MonoBehaviour
{
    #region 变量
    protected const int cnPlayerNum = 4;

    //麻将牌的预制体
    [SerializeField]
    protected GameObject prefPai;
    //每个玩家的牌的锚点
    [SerializeField]
    protected Transform[] keyPoint;

    //牌宽, 层高, 行深
    public static readonly Vector3 xoffset = new Vector3(0.62f, 0f, 0f);
    public static readonly Vector3 yoffset = new Vector3(0f, 0.42f, 0f);
    public static readonly Vector3 zoffset = new Vector3(0f, 0f, 0.82f);

    //当前的金和杠牌
    public static List<byte> LaiziArr = new List<byte>();
    public static List<byte> GangArr = null;

    //最后打出的牌
    public static Majiang CurrDachuPai = null;

    static readonly Color colSelect = new Color(1f, 1f, 0.5f);
    static readonly Color colActive = new Color(0.6f, 1f, 0.6f);
    static readonly Color colUnclick = new Color(0.5f, 0.5f, 0.5f);

    static List<Majiang> colorPai = new List<Majiang>();
    static List<Majiang> lockPai = new List<Majiang>();
    #endregion

    public static void SetLaizi(List<byte> laizi, List<byte> gang)
    {
        LaiziArr = laizi;
        GangArr = gang;
    }

    public static void ChangeColor(Majiang pai, MjColor col)
    {
        // A locked tile keeps its unclick colour whatever else asks for.
        if (lockPai.Contains(pai))
            return;
        if (col == MjColor.unclick)
        {
            pai.ShowColor(colUnclick);
            lockPai.Add(pai);
        }
        else
        {
            pai.ShowColor(col == MjColor.select ? colSelect : colActive);
            colorPai.Add(pai);
        }
    }

    public static void ReColor()
    {
        foreach (Majiang pai in colorPai)
        {
            if (pai != null && !lockPai.Contains(pai))
                pai.ShowColor(Color.white);
        }
        colorPai.Clear();
    }

    public static void UnLockColor()
    {
        foreach (Majiang pai in lockPai)
        {
            if (pai != null)
                pai.ShowColor(Color.white);
        }
        lockPai.Clear();
    }
}
