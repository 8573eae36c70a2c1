/*
 * Lays out each player's flower tiles on the table and reveals them one at a time as the round
 * goes on. Start builds twelve hidden tiles per player under that player's keyPoint, at the slots
 * InitAllPos computes. ShowOper reveals the next free slot, and BuhuaIndex remembers that slot per
 * player. Init hides every tile and rewinds the counters for a new round. ReConncet rebuilds the
 * same state from per-player value lists, and GetPlayerPai reads it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuhuaPai : PaiArr
{
    #region method

    /// <summary>
    /// Starts this instance.
    /// 为每个玩家创建12个花牌
    /// </summary>
    void Start()
    {
        // The lists and counters are filled before any tile is built; AllPai and BuhuaIndex are
        // sized for four players.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            BuhuaIndex[i] = 0;
        }
        // The slot positions must exist before the loop below places tiles at them.
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < cnLineNum; j++)
            {
                for (int k = 0; k < cnRowNum; k++)
                {
                    // Slots are counted row by row: row j, column k gives j*4+k, so row 2, column
                    // 1 is slot 9. This matches the order InitAllPos fills allPaiPos and the order
                    // tiles are appended to AllPai[i].
                    int com = j * cnRowNum + k;
                    GameObject obj = Instantiate(prefPai) as GameObject;
                    obj.transform.parent = keyPoint[i];
                    obj.transform.localRotation = Quaternion.identity;
                    obj.transform.localPosition = allPaiPos[com];
                    Majiang mjscript = obj.GetComponent<Majiang>();
                    mjscript.SetParent(keyPoint[i]);
                    mjscript.LocalPos = allPaiPos[com];
                    // Tiles stay hidden until ShowOper or ReConncet reveals them.
                    mjscript.Visible = false;
                    AllPai[i].Add(mjscript);
                }
            }
        }
    }


    /// <summary>
    /// 初始化花牌位置（每人12个，保存到allPaiPos）
    /// 3行x4列
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnLineNum; i++)
        {
            for (int j = 0; j < cnRowNum; j++)
            {
                int com = i * cnRowNum + j;
                // Columns step by xoffset and rows step back by zoffset; row 1, column 2 (slot 6)
                // lands at 2*xoffset - zoffset.
                allPaiPos[com] = xoffset * j - zoffset * i;
                // Each slot is nudged by up to ±3% of zoffset. The nudge is drawn once here, so
                // all four players share the same slightly uneven layout.
                allPaiPos[com] += zoffset * UnityEngine.Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    /// <summary>
    /// 获取某个玩家的花牌列表
    /// </summary>
    /// <param name="playerindex">玩家索引</param>
    /// <returns>某个玩家花牌值数组（未显示的为0）</returns>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        List<byte> IdList = new List<byte>();
        foreach (Majiang paiscript in AllPai[playerindex])
        {
            // The result always has one entry per slot (twelve), in slot order, with 0 for a tile
            // that is still hidden.
            if (paiscript.Visible)
            {
                IdList.Add(paiscript.PaiVal);
            }
            else
            {
                IdList.Add(0);
            }
        }
        return IdList;
    }

    /// <summary>
    /// Init this instance.
    /// 重置四个玩家的花牌
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            BuhuaIndex[i] = 0;
        }
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang mjscript in AllPai[i])
            {
                mjscript.Visible = false;
            }
        }
    }

    /// <summary>
    /// 根据玩家索引显示该玩家的下一张花牌
    /// </summary>
    /// <param name="playerIndex">玩家索引</param>
    /// <param name="oper">操作类型</param>
    /// <param name="val">花牌值</param>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val)
    {
        // Once all twelve slots are used, further flowers for that player are ignored; oper is not
        // read.
        if (BuhuaIndex[playerIndex] > AllPai[playerIndex].Count - 1)
        {
            return;
        }
        // The counter moves on only when the slot was still hidden, so a call on an already shown
        // slot changes nothing.
        if (!AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible)
        {
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Visible = true;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].PaiVal = val;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].Owner = playerIndex;
            AllPai[playerIndex][BuhuaIndex[playerIndex]].SetLaizi(LaiziArr, GangArr);
            BuhuaIndex[playerIndex]++;
            return;
        }
    }


    /// <summary>
    /// 查找指定花牌并将其标亮
    /// </summary>
    /// <param name="val">花牌值</param>
    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang paiscript in AllPai[i])
            {
                if (paiscript.Visible
                    && paiscript.PaiVal == val)
                {
                    ChangeColor(paiscript, MjColor.select);
                }
            }
        }
    }

    /// <summary>
    /// 断线重连
    /// </summary>
    /// <param name="buhua">每个人的花牌数组(四个人数组)</param>
    public void ReConncet(List<byte>[] buhua)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            // The count becomes the next free slot, so later ShowOper calls continue after the
            // restored tiles. Slots past each list's length are left as they were.
            BuhuaIndex[i] = (byte)buhua[i].Count;
            for (int j = 0; j < buhua[i].Count; j++)
            {
                AllPai[i][j].Visible = true;
                AllPai[i][j].PaiVal = buhua[i][j];
                AllPai[i][j].SetLaizi(LaiziArr, GangArr);
            }
        }
    }

    #endregion

    #region values
    /// <summary>
    /// 3x4=12
    /// </summary>
    const int cnLineNum = 3;
    const int cnRowNum = 4;

    /// <summary>
    ///  每个玩家可以放12个花牌
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// 摆放的12个花牌的实际坐标
    /// </summary>
    Vector3[] allPaiPos = new Vector3[12];
    /// <summary>
    /// 当前花牌索引
    /// </summary>
    byte[] BuhuaIndex = new byte[cnPlayerNum];
    #endregion
}
