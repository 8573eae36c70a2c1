/*
 * Keeps a fixed pool of 17 tile objects for each of four seats and shows a hand by changing each
 * tile's visibility, value and 2D/3D state, rather than creating or destroying tiles. Each row's
 * list order is its layout order: the tile at index i is moved to allPaiPos[i]. Sorting or
 * reinserting in the list is therefore how tiles are rearranged, and slot 0 is the separate
 * drawn-tile spot. Only player 0's tiles get values up front and forward clicks. For the other
 * seats, random visible tiles are hidden, and values are written only when their hands are
 * revealed. Start must build the pool before any other call.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;



/// <summary>
/// prefPai, keyPoint, xoffset, LaiziArr, GangArr and ReColor are used unqualified and are inherited
/// from PaiArr. CurrDachuPai and ChangeColor are reached through PaiArr directly.
/// </summary>
public class HandsPai : PaiArr
{
    #region 变量
    /// <summary>
    /// Every row holds exactly this many tiles, and loops index rows from 0 to cnPaiNum-1 directly.
    /// </summary>
    const int cnPaiNum = 17;

    //每个人的手牌序列
    List<Majiang>[] AllPai = new List<Majiang>[cnPlayerNum];


    //每张牌的本地坐标
    Vector3[] allPaiPos = new Vector3[cnPaiNum];
    #endregion

    #region 事件函数
    /// <summary>
    /// Raised only for player 0's tiles, through myPaiEvents, with whatever arguments the tile's
    /// eventPai passes.
    /// </summary>
    public event MjClick eventsHandsPai;

    //手牌数量满足出牌条件
    public bool CanChupai
    {
        // Counts player 0's visible tiles. A hand of 3n+2 tiles must discard: 14 visible gives 14
        // % 3 == 2, while 13 visible gives 1.
        get { return GetHandsPaiIndex(0).Count % 3 == 2; }
    }

    //开启或关闭自己手牌的事件触发
    public void OpenEvents(bool val)
    {
        // Only visible tiles are switched. Hidden pool tiles keep their EventsEnable, unlike
        // ReConncetEnable, which sets all 17.
        foreach (Majiang item in AllPai[0])
        {
            if (item.Visible)
                item.EventsEnable = val;
        }
    }

    //胡牌时镜头看着的牌
    public Majiang GetHupaiLookAt(byte playerindex)
    {
        // Returns a fixed slot per seat as the camera target. The index differs by seat and needs
        // the rows that Start fills.
        if (playerindex == 0)
            return AllPai[playerindex][3];
        if (playerindex == 1)
            return AllPai[playerindex][5];
        if (playerindex == 2)
            return AllPai[playerindex][4];
        return AllPai[playerindex][7];
    }

    void Start()
    {
        
        // The rows must exist before the pooling loop below adds to them. Each row ends with
        // exactly cnPaiNum tiles in slot order.
        for (int i = 0; i < cnPlayerNum; i++)
            AllPai[i] = new List<Majiang>();
        InitAllPos();
        for (int i = 0; i < cnPlayerNum; i++)
		{
            for (int jj = 0; jj < cnPaiNum; jj++)
            {
                // Each tile is made once from prefPai and parented under its seat's keyPoint
                // anchor, so allPaiPos values are local to that seat. Every tile starts hidden.
                GameObject pai1 = Instantiate(prefPai) as GameObject;
                Majiang p = pai1.GetComponent<Majiang>();
                p.SetParent(keyPoint[i]);
                p.LocalPos = allPaiPos[jj];
                p.Visible = false;
                //加一个委托到麻将牌中
                if (i == 0)
                    p.eventPai += myPaiEvents;
                AllPai[i].Add(p);
            }  
		}
        
    }
    /// <summary>
    /// Relays a click from one of player 0's tiles to eventsHandsPai, passing the tile and way
    /// unchanged. Nothing happens when there are no subscribers.
    /// </summary>
    void myPaiEvents(Majiang val,int way)
    {
        if( eventsHandsPai != null)
            eventsHandsPai(val,way);
        
    }
    #endregion
    
   
    void InitAllPos()
    {
        // Slots 1..16 sit at -16 to -1 times xoffset: slot 1 at -16, slot 16 at -1. Slot 0 is then
        // overridden to +0.5, which leaves a one-and-a-half step gap after slot 16 for the drawn
        // tile.
        for (int i = 0;i < cnPaiNum;i ++)
        {
            //全部都被盖起来的势态下的坐标
            allPaiPos[i] = ((float)i - cnPaiNum) * xoffset;
            if (i == 0)
                allPaiPos[i] = 0.5f * xoffset;
        }
    }
    //以下是外部可以可以调用的函数
    public void Init()
    {
        // Sends every pooled tile back to its home slot and hides it. This needs Start to have
        // filled the rows.
        for (int i = 0; i < cnPlayerNum; i++)
        {
            for (int j = 0; j < cnPaiNum; j++)
            {
                AllPai[i][j].SetLocalPos(allPaiPos[j]);
                AllPai[i][j].Visible = false;
            }
        }
    }
    //玩家出牌
    public void Chupai(byte playerIndex, byte val)
    {
        // Player 0's values are known, so the exact tile is hidden. The loop stops at the first
        // visible match, so holding a pair loses only one tile.
        if (playerIndex == 0)
        { //第0个玩家出牌 有特效
            for (int i = 0; i < AllPai[playerIndex].Count; i++)
            {
                if (AllPai[playerIndex][i].PaiVal == val && AllPai[playerIndex][i].Visible)
                {
                    AllPai[playerIndex][i].Visible = false;
                    ReColor();
                    break;
                }
            }
        }
        else
        {
            this.FindRndPaiHide(playerIndex, 1);//只要隐藏手里的牌就可以了，因为主控玩家会生成飞行的牌
        }
    }

    public Majiang GetMyHandRandomPai()
    {
        // Picks a tile for player 0 to play. It takes the first visible tile whose Huase equals
        // this seat's DingQueArr entry. Otherwise it takes slot 0 if visible, and otherwise slot
        // 13.
        byte queSe = GameRun.Self.currDeskData.DingQueArr[0];
        foreach (Majiang item in AllPai[0])
        {
            if (item.Visible && item.Huase == queSe) { return item; } //优先打缺门的牌
        }
        if (AllPai[0][0].Visible) return AllPai[0][0];//最后的牌优先
        return AllPai[0][13];//否则是最后两张的第一张牌
    }

    //玩家起牌
    public void Qipai(byte playerindex, List<byte> paiVal)
    {
        // Slot i is paired with paiVal[i]. Slots that are already visible are left as they are,
        // and their entry is skipped, so the list has to line up with slot order from 0.
        for (int i = 0; i < paiVal.Count; i++)
        {
            if (AllPai[playerindex][i].Visible==false)
            {
                if (playerindex == 0)
                {
                    AllPai[playerindex][i].To2D = true;
                    AllPai[playerindex][i].PaiVal = paiVal[i];
                }
                AllPai[playerindex][i].Visible = true;
            }
        }
    }
    //玩家起牌
    public void Qipai(byte playerIndex, PaiOper oper,byte val)
    {
        // Player 0 gets the drawn value in slot 0. The bigger stand animation plays only for
        // OPER_MGANG, OPER_BGANG, OPER_AGANG, OPER_PIZI, OPER_LAIZIG and OPER_BUHUA. Laizi marking
        // is refreshed in every case.
        if (playerIndex == 0)
        {
            AllPai[playerIndex][0].PaiVal = val;
            AllPai[playerIndex][0].To2D = true;
            if (oper==PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG||
                oper == PaiOper.OPER_PIZI || oper == PaiOper.OPER_LAIZIG||oper==PaiOper.OPER_BUHUA)
            AllPai[playerIndex][0].PlayAni(MjAni.mjStandBigAni, true);
            AllPai[playerIndex][0].SetLaizi(LaiziArr, GangArr);
        }
        else
        {
            // If slot 0 still shows the previous draw, the immediate sort moves a hidden pool tile
            // to index 0, because BubbleSort puts hidden tiles first. The old tile thereby joins
            // the row, and the freed slot 0 is shown for the new draw.
            if (AllPai[playerIndex][0].Visible == true)
            {
                SortHandsPai(playerIndex, false);
                AllPai[playerIndex][0].Visible = true;
            }
            else//如果最后一张牌被杠了，少一张牌必然是这一张牌,从后面再摸一张牌
            {
                AllPai[playerIndex][0].Visible = true;
            }
        }
        
    }
    //玩家收手牌
    public void SetPlayerHandsPai(byte playerIndex, List<byte> paiArr)
    {
        // A list of exactly 17 values fills slots 0..16. Any other list starts at slot 1 and
        // leaves slot 0 free; for example, 13 values fill slots 1..13. A list that doesn't fit
        // from its start slot runs past the 17-slot row.
        int i = paiArr.Count;
        int index = 1;//最后一张牌隐藏
        if (i == cnPaiNum)
        {
            index = 0;
        }
        foreach (byte item in paiArr)
        {
             AllPai[playerIndex][index++].PaiVal = item;
        }
    }

    //玩家收剩下的手牌
    public void SetPlayerLeftPai(byte playerIndex, List<byte> pai, byte lastpai)
    {
        int i = 0;
        bool started = false;
        // Player 0's row is left unchanged.
        if (playerIndex != 0)
        {
            if (AllPai[playerIndex][0].Visible == true)
            {
                // Slot 0 takes lastpai. The first time the read cursor meets an equal value in
                // pai, that value is skipped so it isn't written twice. Example: pai {2,5,5,7}
                // with lastpai 5 gives slot 0 the value 5, and the visible slots 1..16 get 2, 5, 7
                // in order. pai needs an entry for every visible tile plus the skipped copy.
                AllPai[playerIndex][0].PaiVal = lastpai;
                for (int j = 1; j < cnPaiNum; j++)
                {
                    if (AllPai[playerIndex][j].Visible)
                    {
                        if (started == false && pai[i] == lastpai)
                        { i++; started = true; }
                        AllPai[playerIndex][j].PaiVal = pai[i++];
                    }
                }
            }
            else
            {
                // With slot 0 hidden, the visible tiles take pai values in slot order.
                foreach (var item in AllPai[playerIndex])
                {
                    if (item.Visible == true) item.PaiVal = pai[i++];
                }
            }
        }
    }

    //玩家发牌
    public void Fapai(byte playerIndex, int index, byte num)
    {
        // The whole range index..index+num-1 must fit in the 17 slots, otherwise nothing is shown
        // and no sound plays. For example, index 16 with num 4 is ignored.
        if (index + num <= cnPaiNum)
        {
            for (int i = 0; i < num; i++)
            {
                if (playerIndex == 0)
                {
                    // Player 0's tiles switch to 2D and play mjStandAni. Other seats are made
                    // visible and play mjStandAni1.
                    AllPai[playerIndex][index + i].To2D = true;
                    AllPai[playerIndex][index + i].PlayAni(MjAni.mjStandAni, true);
                }
                else
                {
                    AllPai[playerIndex][index + i].Visible = true;
                    AllPai[playerIndex][index + i].PlayAni(MjAni.mjStandAni1, true);
                }
            }
            // Plays once per call, not once per tile.
            SoundHelper.Self.PlaySound("qipai");
        }
    }


    List<byte> GetHandsPaiIndex(byte playerIndex)
    {
        // Collects the slot indices, not the values, of visible tiles in slot order. Its Count is
        // the visible hand size that CanChupai, FindRndPaiHide and the sorts use.
        List<byte> val = new List<byte>();
        for (int i = 0; i < AllPai[playerIndex].Count; i++)
        {
            if (AllPai[playerIndex][i].Visible) val.Add((byte)i);
        }
        return val;
    }
    //寻找一个随机牌隐藏掉
    void FindRndPaiHide(byte playerIndex, byte num)
    {
        List<byte> handsIndex = GetHandsPaiIndex(playerIndex);
        // Needs strictly more visible tiles than num; when Count <= num, nothing is hidden.
        if (handsIndex.Count > num)
        {
            // Hides num consecutive visible tiles starting at a random offset. rnd falls in
            // 0..Count-num-1, so the last visible tile is never picked. Example: 14 visible with
            // num 2 gives rnd 0..11, and it hides handsIndex[rnd] and handsIndex[rnd+1].
            int rnd = UnityEngine.Random.Range(0, 100) % (handsIndex.Count - num);
            for (int i = 0; i < num; i++)
            {
                AllPai[playerIndex][handsIndex[rnd + i]].Visible = false;
            }
        }
    }

    public void SetLaiziFlg(byte playerindex)
    {
        // Refreshes laizi marking from LaiziArr and GangArr on one seat's visible tiles only.
        foreach (var item in AllPai[playerindex])
        {
            if (item.Visible)
            {
                item.SetLaizi(LaiziArr, GangArr);
            }
        }
    }

    //获得玩家的牌
    public List<byte> GetPlayerPai(byte playerindex)
    {
        // Builds one entry per slot, with 0 for a hidden tile, so the list is always 17 long and
        // each position matches its slot.
        List<byte> pai = new List<byte>();

        foreach (var item in AllPai[playerindex])
        {
            if (item.Visible)
                pai.Add(item.PaiVal);
            else pai.Add(0);
        }
        // When slot 0 is hidden and a tile is held in PaiArr.CurrDachuPai, that tile's value fills
        // entry 0. The hand is then reported together with that tile.
        if (!AllPai[playerindex][0].Visible && PaiArr.CurrDachuPai != null)
        {
            pai[0] = PaiArr.CurrDachuPai.PaiVal;
        }
        else { }
        return pai;
    }

    
    //选择了操作 之后 将选择的牌隐藏 
    public void HideOperPai(byte playerIndex, PaiOper oper, byte val)
    {
        // For player 0, the exact tiles are hidden by value. Other seats lose the same number of
        // random visible tiles, since their values aren't tracked here.
        switch (oper)
        {
            // In all three chi cases, val is the lowest of three consecutive values, and two of
            // val..val+2 are hidden. CHI_L hides val+1 and val+2, CHI_M hides val and val+2, and
            // CHI_R hides val and val+1. For example, val 3 with CHI_M hides 3 and 5.
            case PaiOper.OPER_CHI_L:
                if (playerIndex == 0)
                {
                    FindAndHide((byte)(val + 1), playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_M:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 2), playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_CHI_R:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide((byte)(val + 1), playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 2);
                }
                break;
            // OPER_PENG hides two copies, OPER_MGANG three and OPER_AGANG four. Each FindAndHide
            // call reaches the next copy, because a hidden tile no longer matches FindPai.
            case PaiOper.OPER_PENG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 2);
                }
                break;
            case PaiOper.OPER_MGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 3);
                }
                break;
            case PaiOper.OPER_AGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 4);
                }
                break;
            // The remaining one-tile operations hide a single copy.
            case PaiOper.OPER_BGANG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 1);
                }
                break;
            case PaiOper.OPER_PIZI:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 1); ;
                }
                break;
            case PaiOper.OPER_LAIZIG:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 1); ;
                }
                break;
            case PaiOper.OPER_BUHUA:
                if (playerIndex == 0)
                {
                    FindAndHide(val, playerIndex);
                }
                else
                {
                    this.FindRndPaiHide(playerIndex, 1);
                }
                break;
            default:
                break;
        }
    }

    //查找一张可见的牌
    public Majiang FindPai(byte pai, byte playerIndex)
    {
        // Returns the first visible tile in slot order with that value, or null when there is
        // none.
        foreach (var item in AllPai[playerIndex])
        {
            if (item.PaiVal == pai && item.Visible == true) return item;
        }
        return null;
    }
    //查找并隐藏一张牌
    public void FindAndHide(byte pai, byte playerIndex)
    {
        Majiang paiscript = this.FindPai(pai, playerIndex);
        // A missing tile is ignored, so asking to hide more copies than are held just stops when
        // none are left.
        if (paiscript != null)
        {
            paiscript.Visible = false;
        }
    }


    //高亮显示吃碰杠的牌
    public void ActiveOperPai(byte val, PaiOper oper)
    {
        // Highlights, on player 0's row, the same tiles that HideOperPai hides for that operation.
        // OPER_BUHUA and unlisted operations highlight nothing.
        switch (oper)
        {
            case PaiOper.OPER_CHI_L:
                FindpaiChangecol((byte)(val + 1));
                FindpaiChangecol((byte)(val + 2));
				break;
            case PaiOper.OPER_CHI_M:
                FindpaiChangecol(val);
                FindpaiChangecol((byte)(val + 2));
                break;
            case PaiOper.OPER_CHI_R:
                FindpaiChangecol(val);
                FindpaiChangecol((byte)(val + 1));
                break;
            case PaiOper.OPER_PENG:
                FindpaiChangecol(val, 2);
				break;
            case PaiOper.OPER_MGANG:
                FindpaiChangecol(val, 3);
				break;
            case PaiOper.OPER_AGANG:
                FindpaiChangecol(val, 4);
                break;
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
                FindpaiChangecol(val);
                break;
            default:
                break;
        }
    }

    //不能操作的牌变暗
    public void LockOperPai(PlayerOper oper)
    {
        // Sets each visible player 0 tile whose value isn't a key of oper.tingPaiDic to
        // MjColor.unclick. Tiles whose values are keys keep their current color.
        foreach (var item in AllPai[0])
        {
            if (item.Visible && !oper.tingPaiDic.ContainsKey(item.PaiVal)) { PaiArr.ChangeColor(item, MjColor.unclick); }
        }
    }
    void FindpaiChangecol(byte val)
    {
        // Colors only the first visible match on player 0's row.
        Majiang pai = FindPai(val, 0);
        if (pai != null)
        {
            PaiArr.ChangeColor(pai, MjColor.active);
        }
    }
    void FindpaiChangecol(byte val, byte count)
    {
        int i = 0;
        // Colors up to count visible matches in slot order. For example, count 2 with three
        // matching tiles marks only the first two.
        foreach (var item in AllPai[0])
        {
            if (i < count && item.PaiVal == val && item.Visible == true)
            {
                PaiArr.ChangeColor(item, MjColor.active);
                i++;
            }
        }
    }

    //理牌 整理牌
    public void SortHandsPai(byte playerIndex, bool needAni)
    {
        // There are three paths. An animated sort for another seat runs the Sort coroutine. A
        // non-animated sort for any seat reorders and moves at once. An animated sort for player 0
        // reorders and then pulls one tile out to slot 0.
        if (needAni && playerIndex != 0)
        { StartCoroutine(Sort(playerIndex)); }
        else if (needAni == false)
        {
            BubbleSort(playerIndex);//排序
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo( allPaiPos[i], -1f);
            }
        }
        else if (needAni && playerIndex == 0)//这个是麻将牌出现的瞬间排序效果
        {
            BubbleSort(playerIndex);//排序
            // With a 3n+2 count, the last tile after sorting goes to index 0, the separate
            // drawn-tile slot. The row stays at 17 entries because the insert comes before the
            // removal of the old end.
            if (GetHandsPaiIndex(playerIndex).Count % 3 == 2)
            {
                Majiang tmp = AllPai[playerIndex][cnPaiNum - 1];
                AllPai[playerIndex].Insert(0, tmp);
                AllPai[playerIndex].RemoveAt(AllPai[playerIndex].Count - 1);
            }
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo( allPaiPos[i], -1f);
            }
        }
    }
    IEnumerator Sort(byte playerIndex)
    {
        // When slot 0 holds a tile, that tile first flies to a random spot in the visible part of
        // the row, and then the whole row moves to its sorted slots.
        if (AllPai[playerIndex][0].Visible == true)
        {
            Majiang tmp = AllPai[playerIndex][0];//暂时保存
            List<byte> handsindex = this.GetHandsPaiIndex(playerIndex);

            // diff is the hidden count, so tmpidx lands among the visible slots. With 14 visible,
            // diff is 3 and tmpidx falls in 3..16.
            int diff = cnPaiNum - handsindex.Count;
            int tmpidx = diff + UnityEngine.Random.Range(0, 100) % handsindex.Count;
            // Inserting before removing keeps the original tmp at index 0 for RemoveAt. BubbleSort
            // then decides the final order, so tmpidx only chooses where the first flight goes.
            AllPai[playerIndex].Insert(tmpidx, tmp);//插在某个位置
            AllPai[playerIndex].RemoveAt(0);//移除第0张牌
            BubbleSort(playerIndex);//排序
            tmp.PlayAni(MjAni.mjMoveBeg, false);
            // The waits match the moves: 0.1 s for mjMoveBeg, 0.3 s for the flight and 0.1 s for
            // the row shift, followed by mjMoveEnd.
            yield return new WaitForSeconds(0.1f);
            tmp.MoveTo(allPaiPos[tmpidx], 0.3f);
            yield return new WaitForSeconds(0.3f);
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo( allPaiPos[i], 0.1f);
            }
            yield return new WaitForSeconds(0.1f);
            tmp.PlayAni(MjAni.mjMoveEnd, true);
        }
        else
        {
            // Without a drawn tile, the row just slides to its sorted slots over 0.3 s.
            BubbleSort(playerIndex);//排序
            for (int i = 0; i < cnPaiNum; i++)
            {
                AllPai[playerIndex][i].MoveTo( allPaiPos[i], 0.3f);
            }
        }
    }

    void BubbleSort(byte playerIndex)
    {
        // Sorts the row in place. Hidden tiles bubble to low indices ahead of visible ones. Among
        // tiles of equal visibility, the same Huase sorts by ascending PaiVal, and a different
        // Huase puts the higher Huase at the lower index. Rows of fewer than two tiles are left
        // alone.
        int iLen = AllPai[playerIndex].Count - 1;
        if (iLen > 0)
        {
            for (int i = 0; i < iLen; i++)
            {
                for (int j = iLen; j > i; j--)
                {
                    if (AllPai[playerIndex][j].Visible != AllPai[playerIndex][j - 1].Visible)
                    {
                        if (AllPai[playerIndex][j - 1].Visible == true)
                        {
                            Majiang t = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = t;
                        }
                    }
                    else if (AllPai[playerIndex][j].Huase == AllPai[playerIndex][j - 1].Huase)
                    {
                        if (AllPai[playerIndex][j].PaiVal < AllPai[playerIndex][j - 1].PaiVal)
                        {
                            Majiang t = AllPai[playerIndex][j];
                            AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                            AllPai[playerIndex][j - 1] = t;
                        }
                    }
                    else if (cmpHuase(AllPai[playerIndex][j].Huase, AllPai[playerIndex][j - 1].Huase))
                    {
                        Majiang t = AllPai[playerIndex][j];
                        AllPai[playerIndex][j] = AllPai[playerIndex][j - 1];
                        AllPai[playerIndex][j - 1] = t;
                    }
                }
            }
        }
    }
    bool cmpHuase(byte h1, byte h2)
    {
        // Returns true when h1 is greater, which makes BubbleSort swap so that higher Huase values
        // move earlier in the row.
        return h1 > h2;
    }


    //玩家胡牌动画
    public void PlayerHuAni(byte playerIndex, byte pai)
    {
        // With a held discard, slot 0 is placed at that tile's transform, given the winning value
        // and sent home over 0.5 s. The win therefore animates from the discard into the hand.
        if (PaiArr.CurrDachuPai != null)
        {
            SoundHelper.Self.PlaySound("effDianpao");
            EffectHelper.Self.ShowEffect(EffectNameIndex.Fangpao, PaiArr.CurrDachuPai.transform, 0.5f);
            AllPai[playerIndex][0].MoveTo(null, PaiArr.CurrDachuPai.transform, -1f);
            AllPai[playerIndex][0].Visible = true;
            AllPai[playerIndex][0].PaiVal = pai;
            AllPai[playerIndex][0].MoveBack(allPaiPos[0], 0.5f);
            AllPai[playerIndex][0].PlayAni(MjAni.mjDaopai, true);
        }
        else
        {
            // Without a discard, slot 0 already holds the drawn tile. Only other seats need its
            // value written, because Qipai sets player 0's value when the tile is drawn.
            if (playerIndex != 0)
            {
                AllPai[playerIndex][0].PaiVal = pai;
            }
            AllPai[playerIndex][0].PlayAni(MjAni.mjDaopai, true);
            SoundHelper.Self.PlaySound("effHu");
            EffectHelper.Self.ShowEffect(EffectNameIndex.Zimo, AllPai[playerIndex][0].transform, 5);
        }
        // Both of these steps act only on player 0's tiles, whichever seat won.
        OpenEvents(false);//胡牌之后关闭事件触发

        this.To3D();//胡牌之后所有的牌转换成3d
    }


    /// <summary>
    /// Plays the same flight as a win from a discard, but the tile starts at the desk's LaiziPi
    /// tile, which is then hidden.
    /// </summary>
    public void PlayTianHuAni(byte playerIndex, byte pai)
    {
        SoundHelper.Self.PlaySound("effHu");
        EffectHelper.Self.ShowEffect(EffectNameIndex.Zimo, AllPai[playerIndex][0].transform, 5);
        AllPai[playerIndex][0].MoveTo(null, GameRun.Self.playerDeskPai.LaiziPi.transform, -1f);
        AllPai[playerIndex][0].Visible = true;
        AllPai[playerIndex][0].PaiVal = pai;
        AllPai[playerIndex][0].MoveBack(allPaiPos[0], 0.5f);
        AllPai[playerIndex][0].PlayAni(MjAni.mjDaopai, true);
        GameRun.Self.playerDeskPai.LaiziPi.Visible = false;
        OpenEvents(false);//胡牌之后关闭事件触发
        this.To3D();//胡牌之后所有的牌转换成3d
    }

    /// <summary>
    /// Turns only player 0's visible tiles to 3D; other rows are unchanged.
    /// </summary>
    void To3D()
    {
        foreach (var item in AllPai[0])
        {
            if (item.Visible)
            item.To3D = true;
        }
    }

    public void SetLeftPai(List<byte>[] PlayerHandpai, byte[] lastpai)
    {
        // Reveals seats 1..3 from per-seat value lists. The remaining values fill visible slots
        // 1..16 in order, and the next unused value, if any, goes to slot 0.
        for(byte i=1;i<cnPlayerNum;i++)
        {
            int j = 0;
            if(lastpai[i]>0)
            {
                // Runs only when lastpai[i] > 0. List.Remove drops just the first matching value
                // and changes the caller's list in place.
                PlayerHandpai[i].Remove(lastpai[i]);
            }
            for(int k=1;k<cnPaiNum;k++)
            {
                if(AllPai[i][k].Visible && j<PlayerHandpai[i].Count)
                {
                    AllPai[i][k].PaiVal = PlayerHandpai[i][j++];
                    AllPai[i][k].SetLaizi(LaiziArr, GangArr);
                }
            }
            // Slot 0 gets the next value whether or not it is visible. For example, {1,2,9} with
            // lastpai 0 and two visible slots sets slots 1 and 2 to 1 and 2, and slot 0 to 9.
            if(PlayerHandpai[i].Count>j)
            {
                AllPai[i][0].PaiVal = PlayerHandpai[i][j];
                AllPai[i][0].SetLaizi(LaiziArr, GangArr);
            }
        }
    }

    public Majiang GetLookAtPai()
    {
        // Returns a fixed camera-target slot for the first seat, in index order, whose HaveHupai
        // flag is set. Returns null when no seat has one.
        for (byte i = 0; i < cnPlayerNum;i++)
        { 
            if(GameRun.Self.currDeskData.HaveHupai[i])
            {
                if(i==0)//自己的牌 第7张看着
                {
                    return AllPai[0][7];
                }
                else if(i==1)
                {
                    return AllPai[1][9];
                }
                else if(i==2)
                {
                    return AllPai[2][7];
                }
                else
                {
                    return AllPai[3][10];
                }
            }
        }
        return null;
    }

    public void ShowHuPai(byte playerIndex)
    {
        // Only shows slot 0; its value is not changed here.
        if(AllPai[playerIndex][0].Visible==false)
        {//如果玩家最后一张牌没显示出来 则显示出来
            AllPai[playerIndex][0].Visible = true;
        }

    }

    /// <summary>
    /// ret 1 lays down slots 1..16 of the first winning seat. ret 2 lays down slots 1..16 of every
    /// seat without a win, plus slot 0 when it is visible with a nonzero value. ret 3 turns player
    /// 0 to 3D and lays down every visible tile of all seats. The daopai sound follows 0.1 s later
    /// for any ret.
    /// </summary>
    public void PlayDaoPaiAnim(int ret)
    {
        if(ret==1)
        {
            for(byte i=0;i<cnPlayerNum;i++)
            {
                if(GameRun.Self.currDeskData.HaveHupai[i])
                {
                    for (int j = 1; j < cnPaiNum; j++)
                    {
                        if (AllPai[i][j].Visible)
                        {
                            AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                        }
                    }
                    // The break stops after the first winner, so only the lowest winning index is
                    // animated.
                    break;
                }
            }
        }
        else if(ret==2)
        {//玩家输了 则播放导牌的动画
            for (byte i = 0; i < cnPlayerNum; i++)
            {
                if (!GameRun.Self.currDeskData.HaveHupai[i])
                {
                    for (int j = 1; j < cnPaiNum; j++)
                    {
                        if (AllPai[i][j].Visible)
                        {
                            AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                            if(AllPai[i][0].Visible && AllPai[i][0].PaiVal != 0)//如果最后一张牌可以显示 则播放导牌动画
                            AllPai[i][0].PlayAni(MjAni.mjDaopai, true);
                        }
                    }
                    
                }
            }
        }
        else if(ret==3)
        {//所有牌转换成3d 然后导牌播放完毕
            this.To3D();
            for (byte i = 0; i < cnPlayerNum; i++)
            {
                for (int j = 0; j < cnPaiNum; j++)
                {
                    if (AllPai[i][j].Visible)
                    {
                        AllPai[i][j].PlayAni(MjAni.mjDaopai, true);
                    }
                }

            }
        }
        StartCoroutine(PlaydaopaiSound());
    }

    public void ShowOper(byte playerIndex, byte val, bool zimo)
    {
        // Acts only when slot 0 is hidden: it plays the gang sound and writes val into slot 0
        // without showing it.
        if(AllPai[playerIndex][0].Visible == false)
        {
            SoundHelper.Self.PlaySound("gangpai");
            AllPai[playerIndex][0].PaiVal = val;
            return;
        }
    }

    IEnumerator PlaydaopaiSound()
    {
        yield return new WaitForSeconds(0.1f);
        SoundHelper.Self.PlaySound("daopai");
    }







    /// <summary>
    /// Rebuilds the hands after a reconnect. Other seats show their first hands[i] pool tiles and
    /// sort at once, which moves the shown tiles behind the hidden ones. Player 0's first
    /// mypai.Count slots get values, 2D mode and laizi marking, and are sorted before events are
    /// enabled.
    /// </summary>
    public void ReConncet(byte[] hands, List<byte> mypai)//重连接
    {
        //剩下的牌设置手动翻起来
        for(byte i=1;i<cnPlayerNum;i++)
        {
            for(byte j=0;j<hands[i];j++)
            {
                AllPai[i][j].Visible = true;
            }
            SortHandsPai(i, false);
        }
        for(int i=0;i<mypai.Count;i++)
        {
            AllPai[0][i].PaiVal = mypai[i];
            AllPai[0][i].To2D = true;
            AllPai[0][i].SetLaizi(LaiziArr, GangArr);
        }
        SortHandsPai(0, false);
        ReConncetEnable();
    }
    void ReConncetEnable()
    {
        // Enables events on all 17 of player 0's tiles, hidden ones included.
        foreach (Majiang item in AllPai[0])
        {
            //开启每张牌的事件触发
            item.EventsEnable = true;
        }
    }
}
