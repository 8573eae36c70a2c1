/*
 * Translates command-4 game messages between client and server. Outgoing requests are built with
 * MessageManage and sent, while incoming ones arrive through MessageLogic's event and are routed
 * by subcommand to a reader that parses the payload and hands it to GameRun. Each reader consumes
 * fields in the exact order and width the sender wrote them, skipped fields included, so any
 * layout change must be mirrored here. Site ids from the wire are mapped to player indices through
 * Desk before use, and several handlers act only when the sender maps to index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameMsg : MonoBehaviour {

    public GameMsg()
    {
    }

	void Awake()
	{
        // Only the first instance to wake becomes Self; every instance still subscribes below, so
        // two live instances would each handle every message.
        if (self == null)
            self = this;
		MessageLogic.event_MessageArrivaled += DealGameMsg;
	}

	void OnDestroy()
	{
		// Removes the handler added in Awake so a destroyed component stops receiving messages.
		MessageLogic.event_MessageArrivaled -= DealGameMsg;
	}
	
	void DealGameMsg (MessageDate msg) {
		// Other commands are ignored here, and subcommands without a case fall to default and are
		// dropped unread.
		if(msg.MessageCmd == 4)
		{
			switch(msg.MessageSCmd)
			{
			    case 1:
			        DealMsg_4_1(msg);
			        break;
			    case 10:
			        DealMsg_4_10(msg);
			        break;
			    case 11:
			        DealMsg_4_11(msg);
			        break;
			    case 12:
			        DealMsg_4_12(msg);
			        break;
			    case 13:
			        DealMsg_4_13(msg);
			        break;
			    case 14:
			        DealMsg_4_14(msg);
			        break;
			    case 20:
			        DealMsg_4_20(msg);
			        break;
			    case 21:
			        DealMsg_4_21(msg);
			        break;
			    case 22:
			        DealMsg_4_22(msg);
			        break;
			    case 48:
			        DealMsg_4_48(msg);
			        break;
			    case 49:
			        DealMsg_4_49(msg);
			        break;
			    case 50:
			        DealMsg_4_50(msg);
			        break;
			    case 60:
			        DealMsg_4_60(msg);
			        break;
			    case 100:
			        DealMsg_4_100(msg);
			        break;
			    default: 
			        break;
			}
		}
	}
	
	#region 消息处理
	
	public static GameMsg Self
	{
	    get { return self; }
	}
	
	public void SendMsg_4_1(bool isReady)
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 1);
		// The ready flag goes on the wire as 20 when ready and 10 otherwise, not as 1 or 0.
		byte ready = 10;
		if (isReady)
		{
		    ready = 20;
		}
		msg.WriteDate(ready);
		MessageManage.SendMessage( msg);
	}
	
	//游戏开始
	public void SendMsg_4_10()
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 10);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		MessageManage.SendMessage( msg);
	}
	
	//发牌完成
	public void SendMsg_4_11()
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 11);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		MessageManage.SendMessage( msg);
	}
	
	public void SendMsg_4_13()
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 13);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		MessageManage.SendMessage( msg);
	}
	
	/// <summary>
	/// Field order is operation, site, tile, unlike SendMsg_4_21 where the site comes first;
	/// DealMsg_4_14 reads replies in this operation-then-site order.
	/// </summary>
	public void SendMsg_4_14(byte oper, byte pai)
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 14);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(oper);
		msg.WriteDate(siteId);
		msg.WriteDate(pai);
		MessageManage.SendMessage( msg);
	}
	
	public void SendMsg_4_21(PaiOper oper, byte pai, byte type)
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 21);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		msg.WriteDate((byte)oper);
		msg.WriteDate(pai);
		msg.WriteDate(type);
		MessageManage.SendMessage( msg);
	}
	
	public void SendMsg_4_22()
	{
	    MessageDate msg = new MessageDate();
		MessageManage.InitMessageHead(msg, 4, 22);
		byte siteId = Desk.GetMySiteID();
		msg.WriteDate(siteId);
		// The byte after the site id is always sent as 0.
		msg.WriteDate((byte)0);
		MessageManage.SendMessage( msg);
	}
    
    public void SendMsg_4_100()
    {
        MessageDate msg = new MessageDate();
        MessageManage.InitMessageHead(msg, 4, 100);
        msg.WriteDate((byte)1);
        MessageManage.SendMessage(msg);
    }
    
	#endregion
	
	#region 处理游戏中消息
	
	/// <summary>
	/// 准备开局
	/// </summary>
	/// <param name="msg"></param>
	void DealMsg_4_1(MessageDate msg)
	{
		byte sid = msg.ReadByte();
		byte ready = msg.ReadByte();
		byte index = Desk.GetPlayerIndexBySiteId(sid);
		GameRun.Self.G_PlayerReady(index, ready);
		
	}

	void DealMsg_4_10(MessageDate msg)
	{
		byte sid = msg.ReadByte();
		byte banker = msg.ReadByte();
		// C# evaluates array initializer elements left to right, so dice[0] is the first of the
		// four bytes on the wire.
		byte[] dice = {msg.ReadByte(),msg.ReadByte(),msg.ReadByte(),msg.ReadByte()};
		byte jin1 = msg.ReadByte();
		// The byte after jin1 is read and discarded so the tile count lands on the right position.
		msg.ReadByte();
		byte paiNum=msg.ReadByte();
		List<byte> paiArr = new List<byte>();
		for(int i=0;i<paiNum;i++)
		{
			paiArr.Add(msg.ReadByte());
		}

		byte index = Desk.GetPlayerIndexBySiteId(sid);
		byte bankIndex = Desk.GetPlayerIndexBySiteId(banker);
		// All fields are consumed before this check, but only a message whose site maps to index 0
		// starts the round through G_Begin.
		if (index == 0)
		{
			GameRun.Self.G_Begin(bankIndex,dice,paiArr,jin1);
		}
	}

	void DealMsg_4_11(MessageDate msg)
	{
		byte sid = msg.ReadByte();
        // faLaizi is a count, not a tile; that many bytes follow, then the flower list with its
        // own count prefix.
        byte faLaizi = msg.ReadByte();
        List<byte> data = new List<byte>();
        List<byte> data1 = new List<byte>();
        if (faLaizi > 0)
        {
            for (int i = 0; i < faLaizi; i++)
            {
                data.Add(msg.ReadByte());
            }
        }
        byte huaPaiNum = msg.ReadByte();
        if (huaPaiNum > 0)
        {
            for (int i = 0; i < huaPaiNum; i++)
            {
                data1.Add(msg.ReadByte());
            }
        }
        GameRun.Self.G_Fanlaizi(data,data1);
	}
    
    void DealMsg_4_12(MessageDate msg)
    {
        int CaifuBeilv = msg.ReadInt32();
        int zhuozidijin = msg.ReadInt32();
        // The last two 32-bit values are read only to advance past them.
        msg.ReadInt32();
        msg.ReadInt32();
        GameRun.Self.G_SetCaifu(CaifuBeilv, zhuozidijin);
    }
    
    void DealMsg_4_13(MessageDate msg)
    {
       byte sid = msg.ReadByte();
       // The first byte is kept raw as sid and the second is mapped to a player index; G_BuHua
       // receives both.
       byte index = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
       byte oldPaiNum = msg.ReadByte();
       List<byte> OldPai = new List<byte>();
       List<byte> NewPai = new List<byte>();
       for (byte i = 0; i < oldPaiNum; i ++)
       {
          OldPai.Add(msg.ReadByte());
       }
       byte newPaiNum = msg.ReadByte();
       if (newPaiNum > 0)
       {
           for (byte i = 0; i < newPaiNum; i++)
           {
               NewPai.Add(msg.ReadByte());
           }
       }
       GameRun.Self.G_BuHua(sid, index, oldPaiNum, OldPai, newPaiNum, NewPai);
    }
    void DealMsg_4_14(MessageDate msg)
    {
        byte oper = msg.ReadByte();
        byte index = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
        byte paiVal = msg.ReadByte();
        byte huVal = msg.ReadByte();
        GameRun.Self.G_QiangJin(oper,index, paiVal, huVal);
    }
	void DealMsg_4_20(MessageDate msg)
	{
		byte sid = msg.ReadByte();
		// The operation is four bytes wide here, unlike DealMsg_4_21 where it is a single byte.
		PaiOper oper = (PaiOper)msg.ReadInt32();
		byte pai = msg.ReadByte();
		int leftNum = msg.ReadInt32();
		// Mapping the site does not touch the reader, so huaNum is still the next byte after
		// leftNum.
		byte index = Desk.GetPlayerIndexBySiteId(sid);
        byte huaNum = msg.ReadByte();
		GameRun.Self.G_Qipai(index, oper, pai, leftNum,huaNum);
	}

	void DealMsg_4_21(MessageDate msg)
	{
		byte sid = msg.ReadByte();
		PaiOper oper = (PaiOper) msg.ReadByte();
		byte pai = msg.ReadByte();
		byte type = msg.ReadByte();
		byte index = Desk.GetPlayerIndexBySiteId(sid);
		GameRun.Self.G_Oper(index,oper,pai,type);
	}
	
	void DealMsg_4_22(MessageDate msg)
	{
		byte sid = msg.ReadByte();
        byte ret = msg.ReadByte();
		long hutype0 = msg.ReadInt64();
		long hutype1 = msg.ReadInt64();
        long hutype2 = msg.ReadInt64();
		byte myid = Desk.GetPlayerIndexBySiteId(sid);
		// The three hu masks are always read, but AskHuCallBack runs only when the sender maps to
		// index 0.
		if (myid == 0)
		{
            GameRun.Self.mjHelper.AskHuCallBack(ret, hutype0, hutype1, hutype2);
		}
	}

   

	void DealMsg_4_48(MessageDate msg)
	{
		byte sid = msg.ReadByte();
		byte index = Desk.GetPlayerIndexBySiteId(sid);
		// When the site does not map to index 0 nothing after the site byte is read and the
		// message has no effect.
		if (index == 0)
		{
			GameHuRet result = new GameHuRet();
			// Only the name at index 0 is filled in.
			result.userNames[index] = Desk.Players[index].Nick;
			result.fangjiandijin = msg.ReadInt32();
			result.caifubeilv = msg.ReadInt32();
			msg.ReadInt32();
            msg.ReadByte();
            msg.ReadByte();
            msg.ReadByte();
			long huFan  = msg.ReadInt64();
			long BaoPaiHu = msg.ReadInt64();
			long GuaFengHu = msg.ReadInt64();
            result.winfan = msg.ReadInt32();
			byte losecount= msg.ReadByte();
            result.losecount = losecount;
			// The losecount bytes are consumed without being stored, before Init receives the
			// three hu masks.
			for(byte i=0;i<losecount;i++)
			{
			    msg.ReadByte();
			}
			result.Init(huFan,BaoPaiHu,GuaFengHu);
			GameRun.Self.G_Hupai(result);
		}
	}

	void DealMsg_4_49(MessageDate msg)
	{
		byte num = msg.ReadByte();
		// Both arrays are sized by num but indexed by mapped player index, so every mapped index
		// must be below num.
		List<byte>[] clientCards = new List<byte>[num];
		byte[] lastPai=new byte[num];
        for(byte i=0;i<num;i++)
		{
			byte sid = msg.ReadByte();
			byte index = Desk.GetPlayerIndexBySiteId(sid);
			clientCards[index] = new List<byte>();
			byte clientPaidatalen = msg.ReadByte();
			byte getCardValue = 0;
			byte repeatNum = 0;
			byte j=0;
			// Hands are run-length pairs of tile value and repeat count, and j counts tiles, not
			// pairs: with clientPaidatalen 5 the pairs (A,3),(B,2) yield A,A,A,B,B.
			while(j<clientPaidatalen)
			{
				getCardValue = msg.ReadByte();
				repeatNum = msg.ReadByte();
				for(int k=0;k<repeatNum;k++)
				{
					clientCards[index].Add(getCardValue);
				}
				j = (byte)(j+repeatNum);
			}
		}

        byte paiLength1 = msg.ReadByte();
		List<byte> paiLeft = new List<byte>();
		for (int i = 0; i < paiLength1; i ++)
		{
			paiLeft.Add(msg.ReadByte());
		}
		byte huaNum = msg.ReadByte();
		// Always four slots; a seat that sends no flower entry keeps a null list.
		List<byte>[] huaPai = new List<byte>[4];
		for (byte i = 0; i < huaNum; i ++)
		{
            byte sid = msg.ReadByte();
            byte index = Desk.GetPlayerIndexBySiteId(sid);
			huaPai[index] = new List<byte>();
            byte len = msg.ReadByte();
			for (byte j = 0; j < len; j ++)
			{
                huaPai[index].Add(msg.ReadByte());
			}
		}

        // num is reused as the count of last tiles, and the loop variable i is treated as a site
        // id.
        num = msg.ReadByte();
		for(byte i=0;i<num;i++)
		{
			byte index = Desk.GetPlayerIndexBySiteId(i);
			lastPai[index] = msg.ReadByte();
		}
		GameRun.Self.G_SetLeftPai(clientCards,huaPai,paiLeft,lastPai);
	}
	
	void DealMsg_4_50(MessageDate msg)
	{
		SuanfenRet ret = new SuanfenRet();
		// index[s] is the player index for site s; the per-player loop and the winner and loser
		// lookups below all go through it.
		byte[] index = new byte[4];
		for(byte i=0;i<4;i++)
		{
			index[i]=Desk.GetPlayerIndexBySiteId(i);
		}
		byte num =msg.ReadByte();
		// A first byte of 2 only sets isHuangzhuang and reports; the rest of the payload is left
		// unread.
		if (num == 2)
		{
			ret.isHuangzhuang = true;
			GameRun.Self.G_Suanfen(ret);
            return;
		}
		byte zhuang = msg.ReadByte();
		msg.ReadInt32();
		int caifubeilv = msg.ReadInt32();
		msg.ReadInt32();
		msg.ReadByte();
		msg.ReadByte();
		msg.ReadByte();
		byte WinSiteID = msg.ReadByte();
		long huFan1 = msg.ReadInt64();
		long nBaoPai1 = msg.ReadInt64();
		long nGuaFeng1 = msg.ReadInt64();
		ret.SetHutype(huFan1,nBaoPai1,nGuaFeng1);
		byte loseSiteId = msg.ReadByte();
		byte huaCount = msg.ReadByte();
		byte maCount = msg.ReadByte();
        byte huFanNum = msg.ReadByte();
        // When the loser site equals the winner, the winner branch runs for that site, so no
        // RET_DIANPAO label is shown.
        if (loseSiteId == WinSiteID)
        {
            ret.isZimo = true;
        }
		// The player count is read once in the initializer, and j serves both as loop counter and
		// as site id.
		for(byte i=msg.ReadByte(),j=0;j<i;j++)
		{
			msg.ReadInt32();
			long CoinZhong = msg.ReadInt64();
            msg.ReadInt64();
            // The player's m_Coin0 plus this round's change; a result below the room's limitMin
            // sets isdafei for that player.
            long allCoin = Desk.Players[index[j]].m_Coin0 + CoinZhong;
            long roomlimit = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
            if (allCoin < roomlimit)
                ret.isdafei[index[j]] = true;
			// Assigned on every pass with the same value.
			ret.Caifubeilv = GameString.cnString.Sf_djjb + ":" + caifubeilv + GameString.cnString.Sf_bei;
			ret.userNames[index[j]] = Desk.Players[index[j]].Nick;
			// Both branches append exactly four entries to ani0 and four to ani1, keeping each
			// player's label and value rows aligned.
			if(j== WinSiteID)
			{
				ret.ani0[index[j]].Add(GameString.cnString.SF_ZongHF);
				ret.ani1[index[j]].Add(huaCount + GameString.cnString.Tp_Hua);
				if(ret.isPihu)
				{
					if(ret.isZimo)
					{
						ret.ani0[index[j]].Add(GameString.cnString.RET_PIHU + GameString.cnString.RET_ZIMO);
					}
					else 
					{
						ret.ani0[index[j]].Add(GameString.cnString.RET_PIHU);
					}
				}
				else
				{
					if(ret.isZimo)
					{
						ret.ani0[index[j]].Add(GameString.cnString.RET_DAHU + GameString.cnString.RET_ZIMO);
					}
					else 
					{
						ret.ani0[index[j]].Add(GameString.cnString.RET_DAHU);
					}
				}
				ret.ani1[index[j]].Add("×" + maCount);
				ret.ani0[index[j]].Add(GameString.cnString.SF_HuaFenJS);
				// maCount times huaCount is rounded up to a multiple of 5, then multiplied by the
				// desk stake and by 3: with maCount 2, huaCount 3 and DeskDijin 1, 6 becomes 10
				// and the winner shows +30.
				ret.ani1[index[j]].Add("+" + ((maCount * huaCount + 4) / 5 * 5 * GameRun.Self.currDeskData.DeskDijin * 3).ToString());
				if(ret.isPihu)
				{
					ret.ani0[index[j]].Add(" ");
					ret.ani1[index[j]].Add(" ");
				}
				else
				{
					ret.ani0[index[j]].Add(ret.HuName);
					ret.ani1[index[j]].Add("+" + (huFanNum * GameRun.Self.currDeskData.DeskDijin * 3));
				}
			}
			else
			{
				ret.ani0[index[j]].Add(" ");
				ret.ani1[index[j]].Add(" ");
				if(j ==loseSiteId)
				{
					ret.ani0[index[j]].Add(GameString.cnString.RET_DIANPAO);
				}
				else
				{
					ret.ani0[index[j]].Add(" ");
				}
				ret.ani1[index[j]].Add(" ");
				ret.ani0[index[j]].Add(" ");
				// Same rounding without the factor of 3, so in the example each other player shows
				// -10.
				ret.ani1[index[j]].Add("-"+ (maCount * huaCount + 4) / 5 * 5 * GameRun.Self.currDeskData.DeskDijin);
				if(ret.isPihu)
				{
					ret.ani0[index[j]].Add(" ");
					ret.ani1[index[j]].Add(" ");
				}
				else
				{
					ret.ani0[index[j]].Add(" ");
					// Each non-winner shows the hu score without the factor of 3.
					ret.ani1[index[j]].Add("-"+(huFanNum * GameRun.Self.currDeskData.DeskDijin));
				}
			}
			ret.defenlong[index[j]]=CoinZhong;
		}
		
		// Winner and loser are stored as player indices, not site ids.
		ret.WinnerIndex = index[WinSiteID];
		ret.PaoIndex = index[loseSiteId];
		GameRun.Self.G_Suanfen(ret);
	}
	
	void DealMsg_4_60(MessageDate msg)
	{
		byte mask = msg.ReadByte();
		byte[] site = new byte[4];
        byte[] cardData_len = new byte[4];
		// site holds one hand length per site, then is remapped so cardData_len is indexed by
		// player index.
		msg.ReadDate(ref site);
        
		for (byte j = 0; j < 4; j ++)
		{
			byte index = Desk.GetPlayerIndexBySiteId(j);
			cardData_len[index] = site[j];
		}
		List<byte> paiSelfValue = new List<byte>();
		byte dataIndex = 0;
		// Only the hand at index 0 follows, in the same value-and-repeat pairs as DealMsg_4_49,
		// and the loop stops once the summed repeats reach that length.
		while(dataIndex<cardData_len[0])
		{
			byte tempValue = msg.ReadByte();
			byte tempRead = msg.ReadByte();
			for(byte readIndex=0;readIndex<tempRead;readIndex++)
			{
				paiSelfValue.Add(tempValue);
			}
			dataIndex = (byte)(dataIndex+tempRead);
		}
		
		byte[] saizi = new byte[4];
		msg.ReadDate(ref saizi);
		byte laiziNum = msg.ReadByte();
		List<byte> laiziArr = new List<byte>();
		for (byte i = 0; i < laiziNum; i ++)
		{
			laiziArr.Add(msg.ReadByte());
		}
		
		byte dachuNum = msg.ReadByte();
		List<byte[]> dachuArr = new List<byte[]>();
		for (byte i = 0; i < dachuNum; i ++)
		{
			// Each discard record is a fixed four-byte block, one per counted entry.
			byte[] bData = new byte[4];
			msg.ReadDate(ref bData);
			dachuArr.Add(bData);
		}
		
		// The current operator is passed on as received, while the dealer byte below is mapped to
		// a player index.
		byte currOperPlayerID = msg.ReadByte();
		byte leftNum = msg.ReadByte();
      
		
		byte zhuangIdx = Desk.GetPlayerIndexBySiteId(msg.ReadByte());
		int caifu = msg.ReadInt32();
		int dijin = msg.ReadInt32();
		// These two bytes are read only to reach the flower counts.
		msg.ReadByte();
		msg.ReadByte();
		byte huaSiteNum = msg.ReadByte();
        List<byte> huaNum = new List<byte>();
        for (int i = 0; i < huaSiteNum; i++)
        {
            huaNum.Add(msg.ReadByte());
        }
        // Always passed empty; the message carries no data for it.
        List<byte> gangArr = new List<byte>();
		// The first laizi is passed separately, or 0 when the list is empty.
		GameRun.Self.G_ReConnect(cardData_len,paiSelfValue,leftNum,zhuangIdx,saizi,laiziNum > 0 ? laiziArr[0] : (byte)0,laiziArr,gangArr,caifu,dijin,dachuArr,currOperPlayerID,huaNum);
		
	}
    void DealMsg_4_100(MessageDate msg)
    {
        byte cmd = msg.ReadByte();
        GameRun.Self.currDeskData.rec4_100Cmd = cmd;
        // OnGameOver is called only when cmd is 2, because && stops at a false first operand.
        if (cmd == 2 && MessageLogic.OnGameOver() == 0)
        {
            uiMainOper.Self.ShowGameOper((byte)GameFrom.start);
        }
    }
        
    
	#endregion
	/// <summary>
	/// Holds the first GameMsg to run Awake, exposed through Self; later instances do not replace
	/// it.
	/// </summary>
	static GameMsg self = null;
}
