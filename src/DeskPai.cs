/*
 * Draws the tile wall and tracks which wall tiles are still in play. Start builds 16 stacks of 2
 * layers for each seat under its keyPoint, plus one separate Laizipi tile. SetSaiziArr turns the
 * dealer seat and two dice into PaiIndex, the order in which wall tiles are taken. Fapai then
 * hides tiles from the head or the tail, Head and Tail expose the next tiles, and UpdateLaiziPos
 * parks the Laizipi tile on the tail. Hide blocks all of this until Init runs again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DeskPai : PaiArr 
{
    private const int cnRowNum = 16;
    private const int cnLayerNum = 2;

    private Majiang Laizipi; //财神对应的皮子
    private List<Majiang> AllPai = new List<Majiang>();
    /// <summary>
    /// There are 32 slots per seat, and an AllPai index is seat*32 + stack*2 + layer.
    /// </summary>
    private Vector3[] allPaiPos = new Vector3[32];
    /// <summary>
    /// Holds the remaining wall tiles as AllPai indices in take order. The head is taken from the
    /// front and the tail from the back.
    /// </summary>
    private List<int> PaiIndex = new List<int>();

    /// <summary>
    /// Set false by Hide and back to true only by Init, not by Show. Every dealing method returns
    /// early while it is false.
    /// </summary>
    private bool visible = true;

    public Majiang LaiziPi { get { return Laizipi; } }

    public Majiang Head
    {
        get
        {
            if (PaiIndex.Count > 0)
            {
                return AllPai[PaiIndex[0]];
            }
            return null;
        }
    }
    public Majiang Tail
    {
        get
        {
            int count = PaiIndex.Count;
            if (count > 0)
            {
                // A gap of exactly 1 between the last two entries means they are both layers of
                // one stack, and the layer-1 tile (the odd index) is returned before layer 0. With
                // a single entry this test is skipped.
                if (count - 2 > -1 && PaiIndex[count - 2] - PaiIndex[count - 1] == 1)
                {
                    return AllPai[PaiIndex[count - 2]];
                }
                return AllPai[PaiIndex[count - 1]];
            }
            return null;
        }
    }


    void Start()
    {
        InitAllPos();
        for (int row = 0; row < cnPlayerNum; ++row)
        {
            for (int line = 0; line < cnRowNum; ++line)
            {
                for (int layer = 0; layer < cnLayerNum; ++layer)
                {
                    int idx = line * cnLayerNum + layer;
                    GameObject obj =  Instantiate(prefPai) as GameObject;
                    Majiang pai = obj.GetComponent<Majiang>();
                    pai.SetParent(keyPoint[row]);
                    pai.LocalPos = allPaiPos[idx];
                    pai.Visible = false;

                    AllPai.Add(pai);
                }
            }
        }

        GameObject laizipiObj = Instantiate(prefPai) as GameObject;
        Laizipi = laizipiObj.GetComponent<Majiang>();
        Laizipi.SetParent(transform);
        Laizipi.Visible = false;
    }

    void InitAllPos()
    {
        for (int line = 0; line < cnRowNum; ++line)
        {
            for (int layer = 0; layer < cnLayerNum; ++layer)
            {
                int idx = line * cnLayerNum + layer;
                allPaiPos[idx] = xoffset * line + yoffset * layer;
                allPaiPos[idx] += zoffset * Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    public void Init()
    {
        visible = true;
        Laizipi.Visible = false;
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = false;
        }
    }

    public void Hide()
    {
        visible = false;
        Laizipi.Visible = false;
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = false;
        }
    }

    public void Show()
    {
        foreach (Majiang pai in AllPai)
        {
            pai.Visible = true;
        }
    }

    public void ReConncet(byte zhuangIdx, byte[] saizi, int leftpai, int ganpai, byte pizi)
    {
        Hide();
    }

    /// <summary>
    /// If fewer than num tiles remain, nothing is removed at all.
    /// </summary>
    public void Fapai(int num, bool ishead)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }
        if (ishead)
        {
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; ++i)
                {
                    AllPai[PaiIndex[0]].Visible = false;
                    PaiIndex.RemoveAt(0);
                }
            }
        }
        else
        {
            if (PaiIndex.Count >= num)
            {
                for (int i = 0; i < num; ++i)
                {
                    int count = PaiIndex.Count;
                    // This is the same stack test as Tail, so dealing from the tail removes
                    // exactly the tile that Tail reported.
                    if (count - 2 > -1 && PaiIndex[count - 2] - PaiIndex[count - 1] == 1)
                    {
                        AllPai[PaiIndex[count - 2]].Visible = false;
                        PaiIndex.RemoveAt(count - 2);
                    }
                    else
                    {
                        AllPai[PaiIndex[count - 1]].Visible = false;
                        PaiIndex.RemoveAt(count - 1);
                    }
                }
            }
        }
    }

    public void Fapai(int indx)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }

        if (PaiIndex.Count > indx)
        {
            AllPai[PaiIndex[indx]].Visible = false;
            PaiIndex.RemoveAt(indx);
        }
    }

    public void SetSaiziArr(byte zhuangIdx, byte[] saizi)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }

        PaiIndex.Clear();

        byte saiziNum = 0;
        byte saiziMin = 7;
            saiziNum = (byte)(saizi[0] + saizi[1]);
            if (saiziMin > saizi[0])
                saiziMin = saizi[0];
            if (saiziMin > saizi[1])
                saiziMin = saizi[1];
        // For example, dealer 0 with dice 1 and 1 gives a sum of 2 and a minimum of 1. With more
        // than one seat, pos is 1, idx is 14, and headIdx is 1*32 + 14*2 + 1 = 61.
        int pos = (zhuangIdx + saiziNum - 1) % cnPlayerNum;
        int idx = 15 - saiziMin;
        int headIdx = pos * cnRowNum * cnLayerNum + idx * cnLayerNum + 1;

        // Indices run down from headIdx to 0 and then wrap from the last index down to headIdx +
        // 1, so each tile appears once. Because headIdx is odd, the tail end always pairs a
        // layer-1 tile with the layer-0 tile of the same stack.
        for (int i = headIdx; i > -1; --i) //先增加上面一层
        {
            PaiIndex.Add(i);
        }

        for (int i = AllPai.Count - 1; i > headIdx; --i)//再增加下面一层
        {
            PaiIndex.Add(i);
        }
    }

    public void UpdateLaiziPos(bool playanim)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }

        if (PaiIndex.Count > 0)
        {
            int count = PaiIndex.Count;
            if (count - 2 > -1)
            {
                // When the last two entries still form a full stack, the Laizipi tile copies
                // Tail's pose and Tail plays its animation.
                if (PaiIndex[count - 2] - PaiIndex[count - 1] == 1)
                {
                    Transform trans = Tail.transform;
                    LaiziPi.transform.position = trans.position;
                    LaiziPi.transform.rotation = trans.rotation;
                    if (playanim)
                        Tail.PlayAni(MjAni.mjNextAni, true);
                    else
                        Tail.PlayAni(MjAni.mjNextAni, true); 
                }
                else
                {
                    // Otherwise, the last tile's layer-1 partner (index + 1) has already been
                    // taken, and the Laizipi tile takes that empty spot.
                    Transform trans = AllPai[PaiIndex[count - 1] + 1].transform;
                    LaiziPi.transform.position = trans.position;
                    LaiziPi.transform.rotation = trans.rotation;
                }
            }
        }
    }

    public void SetLeftPai(List<byte> DeskPai)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }

        StartCoroutine(FenLeftPai(DeskPai));
    }

    /// <summary>
    /// Assigns one value per frame in take order. DeskPai needs at least as many values as PaiIndex
    /// held when the coroutine started.
    /// </summary>
    IEnumerator FenLeftPai(List<byte> DeskPai)
    {
        int leng = PaiIndex.Count;
        int i = 0;
        while(i < leng)
        {
            AllPai[PaiIndex[i]].PaiVal = DeskPai[i];
            ++i;
            yield return 1;
        }
    }



    public void FindPaiChangecol(byte val)
    {
        if (!visible)
        {
            return; //防止牌局结束之后继续发牌
        }

        if(Laizipi.PaiVal == val)
        {
            ChangeColor(Laizipi, MjColor.select);
        }
    }
}
