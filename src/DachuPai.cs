/*
 * Shows each player's discarded tiles. Start builds a hidden grid of 6 by 4 tiles for every seat
 * under that seat's keyPoint, and DachuIndex holds each seat's next free slot. Chupai fills that
 * slot and usually lifts the tile to the seat's DachuPoint as CurrDachuPai, with a highlight.
 * ClearDachu sends the tile back to its grid slot, while Hide takes it away again and rewinds the
 * index. Init rewinds the grid for a new round, and ReConncet refills it from lists of tile
 * values.
 */
using UnityEngine;
using System.Collections.Generic;

public class DachuPai : PaiArr 
{
    private const int cnRowNum = 6;
    private const int cnLineNum = 4;

    [SerializeField]
    private Transform[] DachuPoint;
    private List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    private Vector3[] allPaiPos = new Vector3[24];
    /// <summary>
    /// This is the next free slot per seat. It is a byte, so decrementing it from 0 wraps to 255,
    /// which the Hide methods clamp back to 0.
    /// </summary>
    private byte[] DachuIndex = new byte[cnPlayerNum];

    void Start()
    {
        for (int i = 0; i < cnPlayerNum; ++i)
        {
            AllPai[i] = new List<Majiang>();
            DachuIndex[i] = 0;
        }

        InitAllPos();
        for (int row = 0; row < cnPlayerNum; ++row)
        {
            for (int line = 0; line < cnLineNum; ++line)
            {
                for (int zhu = 0; zhu < cnRowNum; ++zhu)
                {
                    int idx = line * cnRowNum + zhu;
                    GameObject obj = Instantiate(prefPai) as GameObject;
                    Majiang pai = obj.GetComponent<Majiang>();
                    pai.SetParent(keyPoint[row]);
                    pai.LocalPos = allPaiPos[idx];
                    pai.Visible = false;

                    AllPai[row].Add(pai);
                }
            }
        }
    }

    void InitAllPos()
    {
        for (int line = 0; line < cnLineNum; ++line)
        {
            for (int row = 0; row < cnRowNum; ++row)
            {
                int idx = line * cnRowNum + row;
                allPaiPos[idx] = xoffset * row + zoffset * line;
                // Each slot gets a random shift of up to 1% of zoffset. The shift is computed
                // once, so all seats share the same uneven layout.
                allPaiPos[idx] += zoffset * Random.Range(-1f, 1f) * 0.01f;
            }
        }
    }

    public void Init()
    {
        for (int i = 0; i < cnPlayerNum; ++i )
        {
            DachuIndex[i] = 0; //这步把标记重置，好让床牌不用重新插入
        }

        CurrDachuPai = null;
        for (int row = 0; row < cnPlayerNum; ++row)
        {
            foreach (Majiang pai in AllPai[row])
            {
                pai.Visible = false;
                pai.TurnRound = false;
            }
        }
    }

    /// <summary>
    /// The seat equal to player shows every tile but its last, and its index points at that last
    /// slot, so its next Chupai writes there. Other seats show every tile and continue after them.
    /// With an empty list, the player seat keeps its old index and any other seat gets 0. Each list
    /// may hold at most 24 values, the number of slots.
    /// </summary>
    public void ReConncet(List<byte>[] DacPai, byte player)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            if (player == i)
            {
                if (DacPai[i].Count > 0)
                {
                    DachuIndex[i] = (byte)(DacPai[i].Count - 1);
                }

                for (int j = 0; j < DacPai[i].Count - 1; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                }
            }
            else
            {
                DachuIndex[i] = (byte)DacPai[i].Count;
                for (int j = 0; j < DacPai[i].Count; j++)
                {
                    AllPai[i][j].Visible = true;
                    AllPai[i][j].PaiVal = DacPai[i][j];
                }
            }
        }
    }

    public void Chupai(byte playerIndex, byte val)
    {
        AllPai[playerIndex][DachuIndex[playerIndex]].Visible = true;
        AllPai[playerIndex][DachuIndex[playerIndex]].PaiVal = val;

        // When the dealer discards the QiangVal tile, that tile is flipped in place and never
        // becomes CurrDachuPai. The early return skips the shared increment below, so the index
        // still advances exactly once.
        if (val == GameRun.Self.currDeskData.QiangVal && playerIndex == GameRun.Self.currDeskData.CurrZhuangIndex)
        {
            Debug.LogError("就翻你的牌!!!!!!!! " + playerIndex + " " + val + " " + DachuIndex[playerIndex]);
            AllPai[playerIndex][DachuIndex[playerIndex]].TurnRound = true;
            DachuIndex[playerIndex]++;
            return;
        }
        else
        {
            CurrDachuPai = AllPai[playerIndex][DachuIndex[playerIndex]];
            CurrDachuPai.Owner = playerIndex;
            CurrDachuPai.MoveTo(null, DachuPoint[playerIndex], -1f);
            EffectHelper.Self.ShowCurrDachu(CurrDachuPai.transform);

            CurrDachuPai.SetLaizi(LaiziArr, GangArr);
        }
            
        DachuIndex[playerIndex]++;
    }

    public void ClearDachu()
    {
        if (CurrDachuPai != null && CurrDachuPai.Visible)
        {
            CurrDachuPai.MoveTo(CurrDachuPai.LocalPos, new Vector3(1f, 1f, 1f), 0.2f);
            // The sound waits the same 0.2 s given to MoveTo, so it plays when the tile lands.
            StartCoroutine(PlaySound());
        }

        CurrDachuPai = null;
        EffectHelper.Self.HideCurrDachu();
    }

    System.Collections.IEnumerator PlaySound()
    {
        yield return new WaitForSeconds(0.2f);
        SoundHelper.Self.PlaySound("dapai");
    }

    public void Hide()
    {
        if (CurrDachuPai != null)
        {
            byte ind = CurrDachuPai.Owner;
            DachuIndex[ind]--;

            // No seat has more than 24 slots, so a value above 30 can only come from decrementing
            // 0. It is clamped back to 0.
            if (DachuIndex[ind] > 30)
                DachuIndex[ind] = 0;

            CurrDachuPai.Visible = false;
            CurrDachuPai = null;
        }
    }
    //解决牌库牌和弃牌点牌重复的问题
    public void Hide(bool isHu)//吃碰杠 打出来的牌放到此处
    {
        // Does nothing when isHu is false. Unlike Hide(), it leaves CurrDachuPai set, so a later
        // ClearDachu finds the tile invisible and skips the move back.
        if (isHu)
        {
            if (CurrDachuPai != null)
            {
                byte ind = CurrDachuPai.Owner;

                if (ind < cnPlayerNum)
                {
                    DachuIndex[ind]--;

                    if (DachuIndex[ind] > 30)
                    {
                        DachuIndex[ind] = 0;
                    }
                }
               
                CurrDachuPai.Visible = false;
            }
        }
    }
   

    public void FindPaiChangecol(byte val)
    {
        for (int row = 0; row < cnPlayerNum; ++row)
        {
            foreach (Majiang pai in AllPai[row])
            {
                if (pai.Visible && pai.PaiVal == val)
                {
                    ChangeColor(pai, MjColor.select);
                }
            }
        }
    }

    /// <summary>
    /// Returns one entry per slot, 24 in all, with 0 for hidden slots, so entry i is grid slot i of
    /// that seat.
    /// </summary>
    public List<byte> GetPlayerPai(byte playerindex)
    {

        List<byte> pailist = new List<byte>();
        foreach (Majiang pai in AllPai[playerindex])
        {
            if (pai.Visible)
            {
                pailist.Add(pai.PaiVal);
            }
            else
            {
                pailist.Add(0);
            }

        }
        return pailist;
    }
}
