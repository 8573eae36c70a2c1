/*
 * Shows a detail panel for one seated player: identity, coins, charm, win rate, VIP stars,
 * vehicle, received gifts, plus buttons to follow that player or send an item. ShowPlayer fills
 * the panel from Desk.Players, fills charm, coins and the gift list at once, and sends a 3_7
 * request. When the 3_7 reply arrives, the same handler refreshes those values again. Hide clears
 * currPlayer, and every asynchronous callback checks it so late replies are ignored. The
 * chat-operation and 3_7 handlers are added in Awake and removed in OnDestroy, so they stay
 * subscribed while the panel is hidden.
 */
using UnityEngine;
using System.Collections.Generic;
public class uiUserfrm : MonoBehaviour
{
    [SerializeField]
    private UITexture headImg;
    [SerializeField]
    private UISprite vipLevel;
    [SerializeField]
    private UILabel txtID;
    [SerializeField]
    private UILabel txtNick;
    [SerializeField]
    private UILabel txtCoin;
    [SerializeField]
    private UILabel txtCharm;
    [SerializeField]
    private UISprite spCharm;
    [SerializeField]
    private UISprite imglv;
    [SerializeField]
    private UISprite[] starlv;
    [SerializeField]
    private UILabel txtQianmin;


    [SerializeField]
    private UILabel txtShenlv;
    [SerializeField]
    private UILabel txtPanshu;
    [SerializeField]
    private Transform carTrans;
    [SerializeField]
    private Transform transShoudao;
    /// <summary>
    /// Six gift slots, filled in Awake from children named g0 to g5; any gift past the sixth is not
    /// shown.
    /// </summary>
    private UITexture[] imgRecGift = new UITexture[6];
    private UILabel[] txtRecGift = new UILabel[6];
    private Player currPlayer;
    /// <summary>
    /// Vehicle objects cached by motoring ID so each model is loaded once; a null load result is
    /// cached too, so that ID is never loaded again.
    /// </summary>
    private Dictionary<int, GameObject> carArr = new Dictionary<int, GameObject>();
    [SerializeField]
    private GameObject noCar;
    private GameObject objSelf;
    [SerializeField]
    private UISprite btnguanzhu;
    [SerializeField]
    private BoxCollider boxFriend;
    /// <summary>
    /// Action buttons hidden when the panel shows player index 0, the player whose bag SendGift
    /// spends from.
    /// </summary>
    [SerializeField] private GameObject[] btns;
    void Awake()
    {
        this.objSelf = this.gameObject;
        {
            int i = 0;
            Transform tmptran;
            // Each child g0..g5 must exist with a UITexture and a child UILabel, or this loop
            // throws. Icons start disabled so the first gift refresh loads their textures.
            while (i < 6)
            {
                tmptran = transShoudao.FindChild("g" + i.ToString());
                imgRecGift[i] = tmptran.GetComponent<UITexture>();
                txtRecGift[i] = tmptran.GetComponentInChildren<UILabel>();
                imgRecGift[i].enabled = false;
                i++;
            }
        }
        OperWWW.Self.event_mychatoper += new MyChatOper(Self_event_mychatoper);
        MessageLogic.event_DecodeMsg_3_7 += new Event_DecodeMsg_3_7(MessageLogic_event_DecodeMsg_3_7);
        // Hide runs after subscribing, so the panel starts inactive with currPlayer null while the
        // handlers stay attached.
        Hide();
    }

    void OnDestroy()
    {
        OperWWW.Self.event_mychatoper -= new MyChatOper(Self_event_mychatoper);
        MessageLogic.event_DecodeMsg_3_7 -= new Event_DecodeMsg_3_7(MessageLogic_event_DecodeMsg_3_7);
    }

    /// <summary>
    /// Refreshes charm, coins, signature and gift counts, both when a 3_7 reply arrives and
    /// directly from ShowPlayer. Charm and coins are updated before the uid check, so a reply about
    /// any player still refreshes them from currPlayer.
    /// </summary>
    void MessageLogic_event_DecodeMsg_3_7(int ret, Player player)
    {
        if(currPlayer == null)
            return;
        txtCharm.text = currPlayer.m_Coin3.ToString();
        spCharm.spriteName = "num" + currPlayer.MeiliLevel.ToString();
        txtCoin.text = currPlayer.m_Coin0.ToString();
        List<giftrec> recArr = new List<giftrec>();
        if(player.m_Uid != currPlayer.m_Uid)
            return;
        int giftnum = 0;
        // Only configured items with SrcType 2 are listed, in config order; an item missing from
        // the received-item bag gets count 0.
        for(int i = 0; i < GameConfig.SrcItemList.ItemList.Count; i++)
        {
            if(GameConfig.SrcItemList.ItemList[i].SrcType == 2)
            {
                giftrec grec = new giftrec();
                giftnum = 0;
                if(currPlayer.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid) != null)
                {
                    giftnum = currPlayer.Bag.GetRevItemCountByID(GameConfig.SrcItemList.ItemList[i].Srcid).Count;
                }
                grec.id = GameConfig.SrcItemList.ItemList[i].Srcid.ToString();
                grec.num = giftnum.ToString();
                recArr.Add(grec);
            }
        }
        this.txtQianmin.text = string.Format("{0}", currPlayer.Autograph);
        this.Self_event_mygetgiftoper(2, 0, string.Empty, recArr);
    }

    /// <summary>
    /// Only GUANZHU replies are handled, and only when the reply's arr0 equals the operation code.
    /// Any exception, from bad JSON, a non-numeric arr0 or a null currPlayer after Hide, ends
    /// handling silently.
    /// </summary>
    void Self_event_mychatoper(string jsontext, int oper, string fuid, string sms)
    {
        if(oper == (int)ChatOper.GUANZHU)
        {
            BaseJsonObj retobj = null;
            try
            {
                retobj = LitJson.JsonMapper.ToObject<BaseJsonObj>(jsontext);
                if(oper == int.Parse(retobj.arr0))
                {
                    if(retobj.result == "0")
                    {
                        UIManage.Self.ShowAllSuccesTips(retobj.msg, 3);
                        // If the player is already in the friend list, the panel just closes.
                        foreach(var onefriend in MyFriendStore.myfriendlist)
                        {
                            if(onefriend.uid == currPlayer.m_Uid.ToString())
                            {
                                Hide();
                                return;
                            }
                        }
                        MyFriendStore obj = new MyFriendStore(0);
                        obj.nick = currPlayer.Nick;
                        obj.uid = currPlayer.m_Uid.ToString();
                        obj.isFriend = 1;
						velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game AddFriend ok");
                        Hide();
                    }
					else
					{
						velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game AddFriend fail = " + retobj.msg);
						UIManage.Self.ShowAllSuccesTips(retobj.msg, 3);
					}
                }
            }
            catch(System.Exception)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Writes up to six gift entries into the slots by position. A slot's icon is loaded only while
    /// its texture is disabled, so afterwards only the count label changes. Entry ids must parse as
    /// integers and exist in the item config, or this throws.
    /// </summary>
    void Self_event_mygetgiftoper(int eventid, int ret, string desc, List<giftrec> val)
    {
        SrcItemConfig src = GameConfig.SrcItemList;
        for(int i = 0; i < val.Count; i++)
        {
            if(i > 5)
                break;
            if(!imgRecGift[i].enabled)
            {
                this.imgRecGift[i].gameObject.SetActive(true);
                ItemSrc thesrc = src.GetSrcItemById(int.Parse(val[i].id));
                imgRecGift[i].mainTexture = thesrc.GetItemIco();
                imgRecGift[i].enabled = true;
            }
            this.txtRecGift[i].text = val[i].num;
        }
    }

    public void Hide()
    {
        objSelf.SetActive(false);
        currPlayer = null;
    }

    /// <summary>
    /// Buttons are first shown for everyone, then hidden again for index 0.
    /// </summary>
    public void ShowPlayer(int playerindex)
    {
        foreach (GameObject ga in this.btns)
        {
            ga.SetActive(true);
        }
        if (playerindex == 0)
        {
            foreach (GameObject ga in this.btns)
            {
                ga.SetActive(false);
            }
        }
        float win = 0f;
        currPlayer = Desk.Players[playerindex];
        objSelf.SetActive(true);
        this.txtID.text = string.Format("ID：{0}", currPlayer.Uid);
        this.txtNick.text = string.Format("{0}", currPlayer.Nick);
        this.txtCoin.text = currPlayer.m_Coin0.ToString();
        // The built-in head image shows at once; a custom head, if set, replaces it once
        // cb_loadHead gets it.
        this.headImg.mainTexture = ResHelper.Self.GetHeadImg(currPlayer.HeadImgName);
        
		if(currPlayer.Newhead != string.Empty)
		{
			GameWWW.GetHeadImg(currPlayer.Newhead, currPlayer.m_Uid, cb_loadHead);
		}


        if (currPlayer.VipInfo != null && currPlayer.VipInfo.VipLevel > 0)
        {
            vipLevel.gameObject.SetActive(true);
            vipLevel.spriteName = "num" + currPlayer.VipInfo.VipLevel.ToString();
        }
        else
        {
            vipLevel.gameObject.SetActive(false);
        }
        // With 3 wins and 1 loss, win is 3/4 = 0.75, and P1 renders it as a percentage with one
        // decimal (75.0). With no games played, win stays 0, which avoids dividing by zero.
        if(currPlayer.GameWinNum + currPlayer.GameLoseNum > 0)
        {
            win = (float)currPlayer.GameWinNum / (currPlayer.GameLoseNum + currPlayer.GameWinNum);
        }
        this.txtShenlv.text = win.ToString("P1");
        this.txtPanshu.text = (currPlayer.GameLoseNum + currPlayer.GameWinNum).ToString();
        this.txtQianmin.text = string.Format("{0}", currPlayer.Autograph);
        int vipvalue = GameSDK.GetVipLevelByCoin6(currPlayer.m_Coin6);
        // Sprite names are shifted by one, so level 0 uses lv1.
        this.imglv.spriteName = "lv" + (vipvalue + 1).ToString();
        // The star count cycles from 1 to 5 for a non-negative level; level 7 gives 7 % 5 + 1 = 3,
        // so stars 0 to 2 show and 3 to 4 hide. starlv needs at least five entries.
        vipvalue = GameSDK.GetVIPLevel(currPlayer.m_Coin6) % 5 + 1;
        for(int i = 0; i < vipvalue; i++)
        {
            starlv[i].enabled = true;
        }
        for(int i = vipvalue; i < 5; i++)
        {
            starlv[i].enabled = false;
        }
        this.txtCharm.text = currPlayer.m_Coin3.ToString();
        this.spCharm.spriteName = "num" + currPlayer.MeiliLevel.ToString();

        if (currPlayer.MotoringID > 0)
        {
            if (!carArr.ContainsKey(currPlayer.MotoringID))
            {
                GameObject carobj = ResHelper.Self.GetCarObj(currPlayer.MotoringID);
                carArr.Add(currPlayer.MotoringID, carobj);
                if (carobj != null)
                {
                    Transform tran = carobj.transform;
                    tran.parent = this.carTrans;
                    tran.localPosition = Vector3.zero;
                    tran.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            // Every cached car is hidden before the current one shows, so only one vehicle is
            // visible.
            foreach (GameObject ga in this.carArr.Values)
            {
                if (ga != null && ga.activeSelf)
                {
                    ga.SetActive(false);
                }
            }
            noCar.SetActive(false);
            if (carArr[currPlayer.MotoringID] != null)
            {
                carArr[currPlayer.MotoringID].SetActive(true);
            }
        }
        else
        {
            foreach (GameObject ga in this.carArr.Values)
            {
                if (ga != null && ga.activeSelf)
                {
                    ga.SetActive(false);
                }
            }
            noCar.SetActive(true);
        }
        // Fills charm, coins and gifts from data already held, so the panel is complete before the
        // 3_7 reply arrives.
        MessageLogic_event_DecodeMsg_3_7(1, currPlayer);
        MessageLogic.SendMsg_3_7(1, currPlayer.m_Uid, currPlayer.Siteid);
        // A player who is already a friend gets the btn12 sprite and a disabled collider, so the
        // follow button can't be pressed again.
        if (MyFriendStore.FindFriend(currPlayer.m_Uid.ToString()) != null)
        {
            this.btnguanzhu.spriteName = "btn12";
            boxFriend.enabled = false;
        }
        else
        {
            this.btnguanzhu.spriteName = "btn0";
            boxFriend.enabled = true;
        }
    }
	
	private void cb_loadHead(int ret, Texture2D Tex, object uid)
	{
        // The uid check stops a slow download for a player shown earlier from replacing the
        // current head; a null currPlayer means the panel was hidden.
        if (ret == 0 && currPlayer != null && (int)uid == currPlayer.m_Uid)
		{
			headImg.mainTexture = Tex;
		}
	}
	
    public void sm_guanzhu_click()
    {
        OperWWW.Self.friendOper(2, currPlayer.m_Uid.ToString(), string.Empty, false);
    }
    #region 点击事件
    public void sm_nospeak_click()
    {
        SendGift(4);
        Hide();
    }

    public void sm_flower_click()
    {
        SendGift(5);
        Hide();

    }

    public void sm_egg_click()
    {
        SendGift(6);
        Hide();
    }

    public void sm_close_click()
    {
        Hide();
    }
    #endregion



    /// <summary>
    /// Sends the item from player 0's bag to the shown player if player 0 holds any. A missing item
    /// or a zero count opens the shop purchase form for that item instead. A disabled target only
    /// shows a tip.
    /// </summary>
    void SendGift(int itemid)
    {
        if(!currPlayer.Enable)
        {
            UIManage.Self.ShowAllSuccesTips(ConstString.Constring.strNoPlayer, 3);
            return;
        }
        ItemSrc item = Desk.Players[0].Bag.FindItem(itemid);
        if(item != null)
        {
            if(item.Count > 0)
            {
                MessageLogic.SendMsg_2_74(itemid, 1, 0, currPlayer.m_Uid, currPlayer.Siteid, string.Empty);
            }
            else
            {
                ShopItem shopItem = ShopConfig.GetShopItemByCointype(GameConfig.ShopList, 1, itemid);
                UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopItem);
            }
        }
        else
        {
            ShopItem shopItem = ShopConfig.GetShopItemByCointype(GameConfig.ShopList, 1, itemid);
            UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(shopItem);
        }

    }
}
