/*
 * Shows each player's claimed groups (chows, pungs and kongs) in up to five four-slot groups per
 * player. Start builds twenty hidden tiles per player at the slots InitAllPos computes. ShowOper
 * fills the next group in order and records it in currOper, whose count decides where the next
 * group goes. An added kong instead reuses the matching pung's fourth slot. ReConnect replays
 * stored groups through ShowOper, GetPlayerPai reads the tiles back, and Init clears everything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CpgPai : PaiArr
{
    #region method

    /// <summary>
    /// Starts this instance.
    /// 为每个玩家创建20张牌
    /// </summary>
    void Start()
    {
        // currOper must exist before ShowOper; its length per player is the number of groups
        // shown.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            AllPai[i] = new List<Majiang>();
            currOper[i] = new List<PlayerOper>();
        }
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; ++i)
        {
            for (int j = 0; j < cnOperNum; j++)
            {
                for (int k = 0; k < cnOperPai; k++)
                {
                    // Slot = group * 4 + position in group, so group 2, position 3 is slot 11.
                    int com = cnOperPai * j + k;
                    GameObject obj = Instantiate(prefPai) as GameObject;
                    Majiang mjscript = obj.GetComponent<Majiang>();
                    mjscript.SetParent(keyPoint[i]);
                    mjscript.LocalPos = allPaiPos[com];
                    mjscript.Visible = false;
                    AllPai[i].Add(mjscript);
                }
            }
        }
    }
    /// <summary>
    /// 初始化20张牌的位置（保存到allPaiPos）
    /// 5x4=20
    /// </summary>
    void InitAllPos()
    {
        for (int i = 0; i < cnOperNum; i++)
        {
            for (int j = 0; j < cnOperPai; j++)
            {
                int com = cnOperPai * i + j;
                // The fourth slot is placed off the group's second tile by -yoffset, not beside
                // the third. Group 0's fourth slot sits at xoffset - yoffset. It copies the
                // already nudged position, then gets its own nudge.
                if (j == cnOperPai - 1)
                {
                    allPaiPos[com] = allPaiPos[com - 2] - yoffset;
                }
                else
                {
                    // Each tile steps by xoffset, and each group is pulled back half a tile. Group
                    // 1, position 0 is at 4*xoffset - 0.5*xoffset = 3.5*xoffset.
                    allPaiPos[com] = xoffset * (i * cnOperPai + j) + Oper_width * i;
                }
                allPaiPos[com] += zoffset * UnityEngine.Random.Range(-1f, 1f) * 0.03f;
            }
        }
    }

    /// <summary>
    /// Reset this instance.
    /// 重置玩家的牌以及清楚标记
    /// </summary>
    public void Init()
    {
        // Clearing currOper makes the next ShowOper start again at group 0.
        foreach (List<PlayerOper> oper in currOper)
        {
            oper.Clear();
        }
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang mjscript in AllPai[i])
            {
                mjscript.Visible = false;
                mjscript.TurnRound = false;
            }
        }
    }

    /// <summary>
    /// 查找指定牌并标记，进行标亮
    /// </summary>
    /// <param name="val">牌值</param>
    public void FindPaiChangecol(byte val)
    {
        for (int i = 0; i < cnPlayerNum; i++)
        {
            foreach (Majiang mjscript in AllPai[i])
            {
                if (mjscript.Visible
                    && mjscript.PaiVal == val)
                {
                    ChangeColor(mjscript, MjColor.select);
                }
            }
        }
    }

    /// <summary>
    /// For players 1 to 3 (player 0 is skipped), clears TurnRound on the fourth slot of the first
    /// four groups wherever it is shown.
    /// </summary>
    public void huTurnRound()
    {
        for (int i = 1; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                int com = j * cnOperPai;
                if (AllPai[i][3 + com].Visible && AllPai[i][3 + com].TurnRound)
                {
                    AllPai[i][3 + com].TurnRound = false;
                }
            }
        }
    }

    /// <summary>
    /// 显示指定玩家的吃碰杠在指定玩家的碰吃杠牌区
    /// </summary>
    /// <param name="playerIndex">玩家索引</param>
    /// <param name="oper">操作类型-碰吃杠</param>
    /// <param name="val">牌值</param>
    /// <param name="needani">是否播放从打出的牌移动过来的动画</param>
    public void ShowOper(byte playerIndex, PaiOper oper, byte val, bool needani)
    {
        float f = 0.3f;
        // The next group starts after all groups recorded so far. With five slots per player, a
        // sixth group would index past the twenty tiles.
        int index = currOper[playerIndex].Count * cnOperPai;
        byte num = 0;
        // Chow orders put the claimed value in a different place. With val = 5, CHI_L shows 5,6,7;
        // CHI_M shows 6,5,7; CHI_R shows 7,5,6.
        switch (oper)               //三张牌，分持到三个位置
        {
            case PaiOper.OPER_CHI_L:
                AllPai[playerIndex][index].PaiVal = val;
                AllPai[playerIndex][index + 1].PaiVal = (byte)(val + 1);
                AllPai[playerIndex][index + 2].PaiVal = (byte)(val + 2);
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                num = 3;
                break;
            case PaiOper.OPER_CHI_M:
                AllPai[playerIndex][index].PaiVal = (byte)(val + 1);
                AllPai[playerIndex][index + 1].PaiVal = val;
                AllPai[playerIndex][index + 2].PaiVal = (byte)(val + 2);
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                num = 3;
                break;
            case PaiOper.OPER_CHI_R:
                AllPai[playerIndex][index].PaiVal = (byte)(val + 2);
                AllPai[playerIndex][index + 1].PaiVal = val;
                AllPai[playerIndex][index + 2].PaiVal = (byte)(val + 1);
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                num = 3;
                break;
            case PaiOper.OPER_PENG:
                AllPai[playerIndex][index].PaiVal = val;
                AllPai[playerIndex][index + 1].PaiVal = val;
                AllPai[playerIndex][index + 2].PaiVal = val;
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                num = 3;
                break;
            case PaiOper.OPER_MGANG:
                AllPai[playerIndex][index].PaiVal = val;
                AllPai[playerIndex][index + 1].PaiVal = val;
                AllPai[playerIndex][index + 2].PaiVal = val;
                AllPai[playerIndex][index + 3].PaiVal = val;
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                num = 4;
                break;
            case PaiOper.OPER_BGANG:    //加杠:找到当前碰的那张把它杠起来
                // An added kong fills the fourth slot of the pung group with the same value and
                // changes that group's Oper. Group i's slots start at i*4 because groups are
                // stored in the order they were shown. If no matching pung exists, nothing
                // changes.
                for (int i = 0; i < currOper[playerIndex].Count; i++)
                {
                    if (currOper[playerIndex][i].Oper == PaiOper.OPER_PENG)
                    {
                        int com = i * cnOperPai;
                        if (currOper[playerIndex][i].Pai == val)
                        {
                            AllPai[playerIndex][com + 3].PaiVal = val;
                            AllPai[playerIndex][com + 3].Visible = true;
                            currOper[playerIndex][i].Oper = oper;
                            // CurrDachuPai now points at this tile.
                            CurrDachuPai = AllPai[playerIndex][com + 3];
                            break;
                        }
                    }
                }
                break;
            // A concealed kong shows all four tiles with TurnRound set. num stays 0, so no move or
            // sound runs for it.
            case PaiOper.OPER_AGANG:
                AllPai[playerIndex][index].PaiVal = val;
                AllPai[playerIndex][index + 1].PaiVal = val;
                AllPai[playerIndex][index + 2].PaiVal = val;
                AllPai[playerIndex][index + 3].PaiVal = val;
                currOper[playerIndex].Add(new PlayerOper(playerIndex, oper, val));
                for (int i = 0; i < cnOperPai; i++)
                {
                    AllPai[playerIndex][index + i].Visible = true;
                    AllPai[playerIndex][index + i].TurnRound = true;
                }

                // For player 0 the fourth tile keeps TurnRound off.
                if (playerIndex == 0)
                    AllPai[playerIndex][index + 3].TurnRound = false;       //0用户
                break;
            default:
                break;
        }
        // num is set only for chows, pungs and exposed kongs, so only these get the reveal loop,
        // the move and the sound coroutine.
        if (num > 0)        //显示公共区的牌
        {
            for (int i = 0; i < num; i++)
            {
                AllPai[playerIndex][index + i].Visible = true;
            }
            // The group's first tile is sent to the last discarded tile with MoveTo and then
            // brought back with MoveBack(0.3).
            if (needani
                && CurrDachuPai != null)
            {
                AllPai[playerIndex][index].MoveTo(null, CurrDachuPai.transform);
                AllPai[playerIndex][index].MoveBack(f);
            }
            StartCoroutine(PlaySound(oper, f));
        }
    }

    /// <summary>
    /// 播放音效的协程
    /// </summary>
    /// <param name="oper">玩家操作</param>
    /// <param name="time">时间</param>
    IEnumerator PlaySound(PaiOper oper, float time)
    {
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
                yield return new WaitForSeconds(time - 0.05f);
                break;
            case PaiOper.OPER_AGANG:
                break;
            case PaiOper.OPER_BGANG:
                break;
        }
    }

    /// <summary>
    /// Reconnect the specified operarr and opertype.
    /// </summary>
    /// <param name="operarr">从服务器获取opers数组的信息(牌).</param>
    /// <param name="opertype">Opertype.从服务器获取opers数组的信息(操作类型).</param>
    /// <param name="operfrom">Operfrom.从服务器获取pengFromArr数组的信息(操作来源).</param>
    public void ReConnect(List<byte>[] operarr, List<PaiOper>[] opertype, List<byte>[] operfrom)
    {
        // Groups are replayed in stored order with no animation, so they land in the same slots.
        // An added kong is found again if its pung came earlier in the list.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < opertype[i].Count; j++)
            {
                ShowOper((byte)i, opertype[i][j], operarr[i][j],false);
            }
        }
    }

    /// <summary>
    /// 获取某个玩家的吃碰杠牌
    /// </summary>
    /// <param name="playerindex">玩家索引</param>
    /// <returns>某个玩家手牌吃碰杠牌(杠对象标识为100)</returns>
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // The result always has twenty entries. Each hidden slot gives 0 and each shown TurnRound
        // tile gives 100 in place of its value.
        List<byte> IdList = new List<byte>();
        foreach (Majiang paiscript in AllPai[playerindex])
        {
            if (paiscript.Visible)
            {
                if (paiscript.TurnRound)
                {
                    IdList.Add(100);
                }
                else
                {
                    IdList.Add(paiscript.PaiVal);
                }
            }
            else
            {
                IdList.Add(0);
            }
        }
        return IdList;
    }
    /// <summary>
    /// Sets the left pai.
    /// </summary>
    /// <param name="PlayeragangPai">Playeragang pai.</param>
    public void SetLeftPai(List<byte>[] PlayeragangPai)
    {
        // One value per concealed kong of seats 1..3, in the order the kongs were shown; the
        // fourth tile is turned up as huTurnRound does.
        for (int i = 1; i < PlayeragangPai.Length; i++)
        {
            if (PlayeragangPai[i] == null)
                continue;
            int j = 0;
            for (int k = 0; k < currOper[i].Count && j < PlayeragangPai[i].Count; k++)
            {
                if (currOper[i][k].Oper == PaiOper.OPER_AGANG)
                {
                    for (int n = 0; n < cnOperPai; n++)
                    {
                        AllPai[i][k * cnOperPai + n].PaiVal = PlayeragangPai[i][j];
                        AllPai[i][k * cnOperPai + n].SetLaizi(LaiziArr, GangArr);
                    }
                    AllPai[i][k * cnOperPai + 3].TurnRound = false;
                    j++;
                }
            }
        }
    }
    #endregion

    #region values

    /// <summary>
    /// 每个玩家最多5组吃碰杠
    /// </summary>
    const int cnOperNum = 5;
    /// <summary>
    /// 每组4张牌
    /// </summary>
    const int cnOperPai = 4;
    /// <summary>
    /// 两组之间的间距（-0.5倍牌宽）
    /// </summary>
    readonly Vector3 Oper_width = -0.5f * xoffset;

    /// <summary>
    /// 每个玩家的20张吃碰杠牌
    /// </summary>
    List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];
    /// <summary>
    /// The twenty slot positions, computed once and shared by all four players.
    /// </summary>
    Vector3[] allPaiPos = new Vector3[20];
    /// <summary>
    /// 当前吃碰杠操作
    /// </summary>
    List<PlayerOper>[] currOper = new List<PlayerOper>[cnPlayerNum];

    #endregion
}
/// <summary>
/// 玩家操作（吃碰杠），保存了一副牌
/// </summary>
public class PlayerOper
{
    /// <summary>
    /// key-听牌，value-听牌数组
    /// </summary>
    public Dictionary<byte, List<byte>> tingPaiDic;
    /// <summary>
    /// 玩家操作-默认空
    /// </summary>
    public PaiOper Oper = PaiOper.OPER_NULL;
	/// <summary>
	/// 玩家出的牌
	/// </summary>
	public byte Pai;
    /// <summary>
    /// 玩家索引
    /// </summary>
    public byte Pindex;
    /// <summary>
    /// Initializes a new instance of the <see cref="PlayerOper"/> class.
    /// </summary>
    /// <param name="pindex">玩家索引.</param>
    /// <param name="oper">玩家操作（吃碰杠）.</param>
    /// <param name="pai">牌.</param>
    public PlayerOper(byte pindex, PaiOper oper, byte pai)
    {
        Pindex = pindex;
        // Oper can change after construction: ShowOper turns a pung into the added-kong type when
        // its fourth tile arrives.
        Oper = oper;
		Pai = pai;
    }
}
