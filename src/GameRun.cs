/*
 * Runs one client's view of a four-seat pai game round by round. Server messages arrive through
 * static MessageLogic events and the public G_* methods. These update the shared currDeskData and
 * mjHelper, then start coroutines that animate the DeskPai, HandsPai, DachuPai, CpgPai and
 * BuhuaPai components on the same GameObject. Local input returns through HandsPai.eventsHandsPai
 * and leaves as GameMsg sends. Start must run before any G_* call, since it fetches those
 * components and registers the handlers that OnDestroy removes. Player index 0 is treated as the
 * local seat: only it gets its own pai list, option checks and outgoing operations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameRun : MonoBehaviour
{
    /// <summary>
    /// Round state shared by every handler and coroutine here. It is reset only when G_Init is
    /// called with true, so G_Begin's G_Init(false) keeps its values between rounds.
    /// </summary>
    public DeskData currDeskData = new DeskData();

    public DeskPai playerDeskPai;
    private HandsPai playerHandsPai;
    private DachuPai playerDachupai;
    private CpgPai playerCpgPai;
    /// <summary>
    /// Public flag that G_Init resets to false; nothing in this class reads it.
    /// </summary>
    public bool pengClick;
    private BuhuaPai playerBuhuaPai;
    /// <summary>
    /// Public flag that G_Init resets to false; nothing in this class reads it.
    /// </summary>
    public bool isBuQiangClick = false;
    [HideInInspector]
    public MJHelper mjHelper = new MJHelper();
    [SerializeField]
    private CtrSaizi ctrSaizi;
    [SerializeField]
    private CtrDeskSeat deskSeat;
    [SerializeField]
    private CameraAni ctrCamera;
    /// <summary>
    /// Set by ActiveOperPai when the offered operation is OPER_TING. Cleared when the local player
    /// plays a pai or on G_Init. While it is true, hovering a hand pai shows that pai's tingPaiDic
    /// entry.
    /// </summary>
    private bool chaTingClick;
    public int EnterRoomRet;

    /// <summary>
    /// Static instance behind Self; the first GameRun to run Start keeps it, and later instances do
    /// not replace it.
    /// </summary>
    private static GameRun self = null;
    public static GameRun Self { get { return self; } }
	/// <summary>
	/// Caches the sibling components, wires the input and message handlers, then tries to show the
	/// background picture from OperWWW.Room_AdName slot 3.
	/// </summary>
	void Start ()
    {
        if (self == null)
        {
            self = this;
        }

        // Each component must sit on this same GameObject; if HandsPai is missing, the
        // subscription on the next lines fails on a null reference.
        playerDeskPai = GetComponent<DeskPai>();
        playerHandsPai = GetComponent<HandsPai>();
        playerDachupai = GetComponent<DachuPai>();
        playerCpgPai = GetComponent<CpgPai>();
        playerBuhuaPai = GetComponent<BuhuaPai>();

        playerHandsPai.eventsHandsPai += playerHandsPai_eventsHandsPai;
        // These MessageLogic events are static, so each one added here is removed in OnDestroy;
        // otherwise the event would keep calling into a destroyed component.
        MessageLogic.event_DecodeMsg_2_11 += MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_Desk += MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo += MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_DecodeMsg_2_75 += MessageLogic_event_DecodeMsg_2_75;

        //背景
        string picstr = OperWWW.Room_AdName[3];
        string netpath = string.Format(GameConfig.URL_GameAdPic, GameConfig.GameId, picstr);
        // The literal "false" in the name slot means there is no picture to load, so the renderer
        // stays as it is.
        if (picstr != "false")
        {
            Texture2D Tex = null;
            try
            {
                // A texture returned directly is applied below; the tag 3 passed here is what
                // GetimgCallback checks before applying a texture delivered through the callback.
                // Any exception becomes a null texture so Start still finishes.
                Tex = GameWWW.GetTexture(GameConfig.ImgDataPath + picstr, netpath, 3, GetimgCallback);
            }
            catch (Exception)
            {
                Tex = null;
            }

            if (Tex != null)
            {
                ad_Material.material.mainTexture = Tex;
                ad_Material.gameObject.SetActive(true);
            }
        }
	}

    /// <summary>
    /// Removes exactly the four static handlers added in Start; the HandsPai handler lives on the
    /// same object and is not removed here.
    /// </summary>
    void OnDestroy()
    {
        MessageLogic.event_DecodeMsg_2_11 -= MessageLogic_event_DecodeMsg_2_11;
        MessageLogic.event_Desk -= MessageLogic_event_Desk;
        MessageLogic.event_DeskPlayerChangeInfo -= MessageLogic_event_DeskPlayerChangeInfo;
        MessageLogic.event_DecodeMsg_2_75 -= MessageLogic_event_DecodeMsg_2_75;
    }

    [SerializeField]
    private Renderer ad_Material;
    /// <summary>
    /// Applies the picture only when ret is 0 and the tag is 3; the unboxing cast expects arg to be
    /// a boxed int.
    /// </summary>
    void GetimgCallback(int ret, Texture2D Tex, object arg)
    {
        if (ret == 0 && (int)arg == 3)
        {
            ad_Material.material.mainTexture = Tex;
            ad_Material.gameObject.SetActive(true);
        }
    }
    //---------------------------------------------------------
    public void G_SuanFenOver()
    {
        // Clears the game state to 0, tells MessageLogic the scoring and game are over, and
        // refreshes all four seat panels. If rec4_100Cmd is 1 it sends 4_100; otherwise it shows
        // the ready button. GameAllOver stores 2 there when the round ended once, so that case
        // reaches the ready branch.
        currDeskData.CurrGameState = 0;
        MessageLogic.OnSuanFenOver();
        MessageLogic.OnGameOver_NoTick();
        for (byte i = 0; i < 4; i++)
        {
            uiUserinfo.Self.SetUserInfo(i);
        }
        if (currDeskData.rec4_100Cmd == 1)
        {
            GameMsg.Self.SendMsg_4_100();
        }
        else
        {
            uiMainOper.Self.ShowGameOper((byte)GameFrom.ready);
        }
    }
    public void showPay()
    {
        // Reads the minimum coins of the current room's LimitCoin entry for its coinType. The pay
        // frame opens only for coinType 0 when the local coins fall below it, e.g. limitMin 1000
        // with m_Coin0 800 opens it and 1200 does not.
        long min = Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex).LimitCoin[Room.currRoomInfo.coinType].limitMin;
        if (Desk.Players[0].m_Coin0 < min && Room.currRoomInfo.coinType == 0)
        {
            List<RoomType> roomList = Room.RoomList;
            Player p0 = Desk.Players[0];
            for (int i = 0; i < roomList.Count; i++)
            {
                if (roomList[i].RoomState >= 0)
                {
                    if (Room.checkCanEnterRoom(p0, roomList[i], true) == true)
                    {
                        break;
                    }
                }
            }
            UIManage.Self.GetFrm<UIFrmPayOne>().Show(Desk.Players[0], 0, Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex));
        }
    }
    /// <summary>
    /// Starts the camera intro; G_ReConnect also calls this to restore the view.
    /// </summary>
    public void G_CameraAni()
    {
        ctrCamera.Begin();
    }
    /// <summary>
    /// Handles an item-use message. Both uids are resolved to desk indices, and -1 stands for a uid
    /// not found at the desk. JiaBei stores num for the user's seat only when that seat is known.
    /// BanPiVal mutes local chat when the local player is the target. The flying items pass coinval
    /// to the effect, and they may pass -1 indices through unchanged.
    /// </summary>
    private void MessageLogic_event_DecodeMsg_2_75(int itemid, int num, int effictid, int use_uid, int usetarget_uid, int cointype, int coinval,int len,string desc)
    {
        Player pu = Desk.GetPlayerByID(use_uid);
        Player pt = Desk.GetPlayerByID(usetarget_uid);
        int idu = -1;
        int idt = -1;
        if (pu != null)
        {
            idu = pu.PlayerIndex;
        }
        if (pt != null)
        {
            idt = pt.PlayerIndex;
        }
        switch (itemid)
        {
            case (int)Bookbag_itemId.WenHou:
                break;
            case (int)Bookbag_itemId.WuMei:
                break;
            case (int)Bookbag_itemId.JiaBei:
                if (idu > -1)
                {
                    currDeskData.JiaBeiVal[idu] = num;
                }
                break;
            case (int)Bookbag_itemId.BanPiVal:
                if (usetarget_uid == Desk.Players[0].Uid)
                {
                    UIFrmGameChat.Self.NoChat(1, pu);
                }
                uiEffObj.Self.ShowEff(idu, idt, itemid, 0);
                break;
            case (int)Bookbag_itemId.FlyingHuaJi:
                uiEffObj.Self.ShowEff(idu, idt, itemid, coinval);
                break;
            case (int)Bookbag_itemId.FlyingShoe:
                uiEffObj.Self.ShowEff(idu, idt, itemid, coinval);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Shows desc as a success tip for 3 seconds.
    /// </summary>
    private void Rec_Gift(string desc)
    {
        UIManage.Self.ShowAllSuccesTips(desc,3);
    }
    /// <summary>
    /// Routes HandsPai input by way: Click plays a pai, 1 is hover-in and 2 is hover-out.
    /// </summary>
    void playerHandsPai_eventsHandsPai(Majiang val, int way)
    {
        switch (way)
        {
            case (int)PaiState.Click:
                SoundHelper.Self.PlaySound("mouseClick");
                // A click does nothing unless HandsPai currently allows playing.
                if (playerHandsPai.CanChupai)
                {
                    bool isOkCp = false;
                    // Local DingQue rule: a pai may be played if its Huase equals DingQueArr[0],
                    // or if the hand holds none of that Huase. Example: DingQue 2 with two Huase-2
                    // pai in hand, clicking a Huase-1 pai shows the error tip instead.
                    if (val.Huase == currDeskData.DingQueArr[0])
                    {
                        isOkCp = true;
                    }
                    else
                    {
                        byte[] huaArr = mjHelper.GetHuaseNum();
                        if (huaArr[currDeskData.DingQueArr[0]] == 0)
                        {
                            isOkCp = true;
                        }
                    }
                    if (isOkCp)
                    {
                        chaTingClick = false;
                        // The play is sent and animated at once without waiting for the server
                        // echo. G_Oper's OPER_CHUPAI branch for index 0 skips playDapaiAni, so the
                        // pai is not animated twice.
                        GameMsg.Self.SendMsg_4_21(PaiOper.OPER_CHUPAI, val.PaiVal, 0);
                        uiGameOper.Self.Hide();
                        PaiArr.ReColor();
                        PaiArr.UnLockColor();
                        StartCoroutine(playDapaiAni(0, val.PaiVal));
                    }
                    else
                    {
                        uiGameOper.Self.ShowTipsErr();
                    }
                }
                break;
            case 1:
                // Hover-in marks the pai and highlights matching values in the discards and melds,
                // so the player sees how many are already out.
                val.ISelected = true;
                SoundHelper.Self.PlaySound("mouseIn");
                playerDachupai.FindPaiChangecol(val.PaiVal);
                playerCpgPai.FindPaiChangecol(val.PaiVal);
                if (chaTingClick)
                {
                    // Only the first OPER_TING entry in CurrOper is consulted; the loop stops
                    // there whether or not this pai has a tingPaiDic entry.
                    foreach (PlayerOper oper in mjHelper.CurrOper)
                    {
                        if (oper.Oper == PaiOper.OPER_TING)
                        {
                            if (oper.tingPaiDic.ContainsKey(val.PaiVal))
                            {
                                uiGameOper.Self.showTingArr(oper.tingPaiDic[val.PaiVal]);
                            }
                            break;
                        }
                    }
                }
                break;
            case 2:
                // Hover-out clears the mark and the highlights, and removes the ting list if one
                // may be showing.
                val.ISelected = false;
                PaiArr.ReColor();
                if (chaTingClick)
                {
                    uiGameOper.Self.HideShowTing();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Only ret 1 with opt 2 is handled: the desk panels and tips are hidden. The game itself is
    /// left only when the returned roomIndex is negative; otherwise the view stays in place.
    /// </summary>
    private void MessageLogic_event_DecodeMsg_2_11(int ret, int opt, CurrRoomInfo roomInfo, string desc)
    {
        if (ret == 1)
        {
            if (opt == 2)//离开房间
            {
                uiMainOper.Self.Hide();
                uiDaojishi.Self.Hide();
                UIManage.Self.GetFrm<UIFrmTips>().Hide();

                if (roomInfo.roomIndex < 0)
                {
                    UIManage.Self.LeaveGame();
                }
            }
        }
    }
    /// <summary>
    /// Leaves the game when a frame reports that it was hidden.
    /// </summary>
    private void t0_eventFrmHide()
    {
        UIManage.Self.LeaveGame();
    }

    /// <summary>
    /// On DeskType 1 a state change hides other seats' panels and an added player gets a panel
    /// shown. Normal info changes refresh a seat only outside the scoring phase.
    /// </summary>
    void MessageLogic_event_DeskPlayerChangeInfo(Player p, int type)
    {
        switch (type)
        {
            case (int)Player_Change_type.CHANGE_STATE:
                if (Desk.DeskType == 1)
                {
                    if (p.PlayerIndex != 0)
                    {
                        uiUserinfo.Self.HideUser(p.PlayerIndex, false);
                    }
                }
                break;
            case (int)Player_Change_type.CHANGE_ADD:
                if (Desk.DeskType == 1)
                {
                    uiUserinfo.Self.ShowUserInfo(p.PlayerIndex);
                }
                break;
            case (int)Player_Change_type.CHANGE_NORMAL:
                if (!MessageLogic.IsInSuanFen)
                {
                    uiUserinfo.Self.SetUserInfo(p.PlayerIndex);
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Reacts to desk-level events. SuanFenOver sends 4_1 when G_SuanFenOverState is 8; match desks
    /// then hide the bottom panel, and other desks show the desk password tip with the ready
    /// button. GameOver sends 4_1 unconditionally.
    /// </summary>
    void MessageLogic_event_Desk(int type, string desc)
    {
        switch (type)
        {
            case (int)Desk_event_type.SuanFenOver://1:算分结束
                if (MessageLogic.G_SuanFenOverState == 8)
                {
                    GameMsg.Self.SendMsg_4_1(true);
                }

                if (Desk.DeskType == (int)DeskType.Match)
                {
                    uiMainOper.Self.Hide();
                }
                else
                {
                    UIManage.Self.GetFrm<UIFrmTips>()
                        .Show(string.Format(ConstString.Constring.strCreateDeskTip, Desk.DeskPwd));
                    uiMainOper.Self.ShowGameOper((byte)GameFrom.ready);
                }
                break;
            case (int)Desk_event_type.GameOver://2:单局游戏结束
                GameMsg.Self.SendMsg_4_1(true);
                UIManage.Self.GetFrm<UIFrmTips>().Hide();
                break;
            case (int)Desk_event_type.GameAllOver://4:全部游戏结束
                // After G_Suanfen the state is OverOnce, so the ready button is deferred:
                // rec4_100Cmd becomes 2 and G_SuanFenOver later takes its ready branch instead of
                // sending 4_100.
                if (currDeskData.CurrGameState != (int)GameRunState.OverOnce)
                {
                    uiMainOper.Self.ShowGameOper((byte)GameFrom.ready);
                }
                else
                {
                    currDeskData.rec4_100Cmd = 2;
                }
                break;
            case (int)Desk_event_type.HideAllPanel://5:隐藏所有底部按钮
                // The bottom panel may not exist yet, so it is hidden only when its instance is
                // set.
                if (uiMainOper.Self != null)
                {
                    uiMainOper.Self.Hide();
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// True while the local hand accepts a play; the countdown and operation UI read it through
    /// this class.
    /// </summary>
    public bool CanChupai
    {
        get { return playerHandsPai.CanChupai; }
    }
    /// <summary>
    /// For OPER_TING the hand is locked to the pai in oper and chaTingClick turns on the ting hover
    /// lists; any other operation just highlights its pai.
    /// </summary>
    public void ActiveOperPai(PlayerOper oper)
    {
        if (oper.Oper != PaiOper.OPER_TING)
        {
            playerHandsPai.ActiveOperPai(oper.Pai, oper.Oper);
        }
        else
        {
            playerHandsPai.LockOperPai(oper);
            chaTingClick = true;
        }
    }
    /// <summary>
    /// Switches the camera's accelerated 3D mode on or off.
    /// </summary>
    public void G_Open3DAni(bool val)
    {
        ctrCamera.Open_Acc_Camera(val);
    }
    /// <summary>
    /// Returns the pai the hu camera should look at for playerindex.
    /// </summary>
    public Majiang GetHupaiLookAt(byte playerindex)
    {
        return playerHandsPai.GetHupaiLookAt(playerindex);
    }
    /// <summary>
    /// When the countdown runs out, a random hand pai is clicked for the player. It passes the same
    /// DingQue check, so it can end in the error tip instead of a play.
    /// </summary>
    public void DaojishiOver()
    {
        playerHandsPai_eventsHandsPai(playerHandsPai.GetMyHandRandomPai(),(int)PaiState.Click);
        PaiArr.ReColor();
    }
    //重新开始游戏-初始化游戏
    public void G_Init(bool caifu)
    {
        // Resets every pai component and mjHelper; desk data is cleared only when caifu is true.
        // Local flags and the operation UI are reset too, and on match desks the seat panels are
        // reset only while the local Deskid is 0 or less.
        playerDeskPai.Init();
        playerHandsPai.Init();
        playerDachupai.Init();
        playerCpgPai.Init();
        playerBuhuaPai.Init();
        mjHelper.Init();
        if (caifu)
        {
            currDeskData.Init();
        }
        deskSeat.Init();
        chaTingClick = false;
        pengClick = false;
        uiGameOper.Self.Hide();
        isBuQiangClick = false;
        uiLaizi.Self.Init();
        if (Desk.DeskType == (int)DeskType.Match)
        {
            if (Desk.Players[0].Deskid <= 0)
            {
                uiUserinfo.Self.Init();
            }
        }
    }
    /// <summary>
    /// Stores the ready state straight on the desk player; no UI is refreshed here.
    /// </summary>
    public void G_PlayerReady(byte playerindex, byte state)
    {
        Desk.Players[playerindex].State = state;
    }
    /// <summary>
    /// Starts a round. Components are reset first unless CurrGameState is already 1. The state then
    /// becomes Actually, and the local pai list goes to both mjHelper and the hand. Reconnecting
    /// players skip the intro panel and camera. The deal coroutine finishes by sending 4_10.
    /// </summary>
    public void G_Begin(byte zhuangIdx, byte[] saizi, List<byte> paiArr, byte naonum)
    {
        if (currDeskData.CurrGameState != 1)
        {
            G_Init(false);
        }
        uiUserinfo.Self.Init();
        UIFrmGameChat.Self.NoChat(0, null);
        MessageLogic.OnGameStart();
        uiMainOper.Self.GameBegin();
        UIManage.Self.GetFrm<UIFrmTips>().Hide();

        if (!Desk.Players[0].IsReConnect)
        {
            uiGameBegin.Self.Show();
            ctrCamera.LaiziEnd(0.5f);
        }

        currDeskData.CurrZhuangIndex = zhuangIdx;
        currDeskData.CurrGameState = (int)GameRunState.Actually;
        mjHelper.AddPai(paiArr);

        playerDeskPai.SetSaiziArr(zhuangIdx, saizi);
        playerHandsPai.SetPlayerHandsPai(0, paiArr);
        StartCoroutine(playFapaiAni(zhuangIdx, saizi, naonum));

        DayTaskWWW.Self.Begin();
    }
    /// <summary>
    /// Records the laizi list with LaiziPi cleared to 0. With hua values each one is flipped first
    /// and the laizi follows. Without them laiziArr[0] is flipped directly, so laiziArr must hold
    /// at least one value in that case.
    /// </summary>
    public void G_Fanlaizi(List<byte> laiziArr, List<byte> huaVal)
    {
        mjHelper.SetLaizi(laiziArr, null);
        PaiArr.SetLaizi(laiziArr, null);
        currDeskData.LaiziArr = laiziArr;
        currDeskData.LaiziPi = 0;
        if (huaVal.Count > 0)
        {
            StartCoroutine(playFanHuaLaiziAni(huaVal));
        }
        else
        {
            StartCoroutine(playFanlaiziAni(laiziArr[0]));
        }
    }
    /// <summary>
    /// The desk base is the raw base scaled by the caifu power, e.g. 5 with power 3 stores 15.
    /// </summary>
    public void G_SetCaifu(int caifu, int zhuozidijin)
    {
        currDeskData.CaifuPower = caifu;
        currDeskData.DeskDijin = zhuozidijin*caifu;
    }
    /// <summary>
    /// Each nonzero hua is replayed through G_Oper with hold 3, which skips the per-pai effect
    /// there, and one BUHUA effect is shown afterwards. The local player adds the replacement pai
    /// to mjHelper and animates paiVal/paiNum; other seats animate huaVal/huaNum, since their
    /// replacements are not known.
    /// </summary>
    public void G_BuHua(byte oper, byte playerIndex, byte huaNum, List<byte> huaVal, byte paiNum, List<byte> paiVal)
    {
        for (byte i = 0; i < huaVal.Count; i++)
        {
            if (huaVal[i] > 0)
            {
                G_Oper(playerIndex, PaiOper.OPER_BUHUA, huaVal[i],3);
            }
        }
        currDeskData.huaNum[playerIndex] += huaNum;
        EffectHelper.Self.ShowOperEffect(playerIndex, PaiOper.OPER_BUHUA);
        if (playerIndex == 0)
        {
            for (byte i = 0; i < paiVal.Count; i++)
            {
                if (paiVal[i] > 0)
                {
                    mjHelper.AddPai(PaiOper.OPER_BUHUA, paiVal[i]);
                }
            }
            StartCoroutine(playBuhuaAnim(playerIndex, paiVal, paiNum));
        }
        else
        {
            StartCoroutine(playBuhuaAnim(playerIndex, huaVal, huaNum));
        }
    }
    /// <summary>
    /// oper 0 only asks the UI whether the local player can take the pai; G_ReConnect uses it for
    /// waitfor 14. Any other oper records QiangVal and ends in OPER_HU for playerIndex. Oper 2
    /// first plays the pai out, and both 2 and 3 play the tianhu hand animation.
    /// </summary>
    public void G_QiangJin(byte oper, byte playerIndex, byte paiVal, byte huVal)
    {
        if (oper == 0)
        {
            uiGameOper.Self.CheckQiangJin(mjHelper.checkQiangJin(0, huVal), paiVal);
        }
        if (oper != 0)
        {
            currDeskData.QiangVal = paiVal;
            if (oper == 2 || oper == 3)
            {
                if (oper == 2)
                {
                    Debug.LogError("QiangVal==" + currDeskData.QiangVal + "paiVal" + paiVal);
                    StartCoroutine(playDahuAni(playerIndex, paiVal));
                }
                playerHandsPai.PlayTianHuAni(playerIndex, huVal);
            }
            G_Oper(playerIndex, PaiOper.OPER_HU, huVal,0);
        }
    }
    /// <summary>
    /// The stored remainder is one less than the sent count, e.g. leftnum 50 shows 49. A local draw
    /// with a real value is added to mjHelper before the animation.
    /// </summary>
    public void G_Qipai(byte playerIndex, PaiOper oper, byte pai, int leftnum,byte huaNum)
    {
        currDeskData.DeskLeftPai = leftnum - 1;
        currDeskData.CurrPaiVal = 0;
        currDeskData.CurrPlayerIndex = playerIndex;
        currDeskData.huaNum[playerIndex] = huaNum;
        uiUserinfo.Self.ShowHuaNum(playerIndex);
        deskSeat.ShowLeft(currDeskData.DeskLeftPai);
        deskSeat.ShowOper(playerIndex);
        if (playerIndex == 0 && pai != 0)
        {
            currDeskData.FlgNeedGuoZhuang = false;
            mjHelper.AddPai(oper, pai);
        }
        // Pai 0 means no pai is revealed. Input is reopened, and for the local seat the self-draw
        // options and an 8-second countdown are shown at once; any other value goes through
        // playQipaiAni.
        if (pai == 0)
        {
            playerHandsPai.OpenEvents(true);
            if (playerIndex == 0)
            {
                mjHelper.CheckOperZimo(0, currDeskData.DeskLeftPai);
                uiGameOper.Self.CheckOper(false, pai);
                uiDaojishi.Self.ShowOper(2, 8f);
            }
        }
        else
        {
            StartCoroutine(playQipaiAni(playerIndex, oper, pai));
        }
    }
    /// <summary>
    /// Shared path for every operation, live or replayed: mjHelper is updated first, then the
    /// effects (suppressed for hold 3), sound, seat marker and task tracking run. Camera shake
    /// applies only to the local seat.
    /// </summary>
    public void G_Oper(byte playerIndex, PaiOper oper, byte pai,byte hold)
    {
        uiDaojishi.Self.Hide();
        mjHelper.Oper(playerIndex, oper, pai, hold);
        if (hold != 3)
        {
            EffectHelper.Self.ShowOperEffect(playerIndex, oper);
        }
        SoundHelper.Self.PlayOper(playerIndex, oper, pai);
        deskSeat.ShowOper(playerIndex);
        DayTaskWWW.Self.Oper(playerIndex, oper,pai);
        if (playerIndex == 0)
        {
            ctrCamera.Shake(oper);
        }
        switch (oper)
        {
            // Another seat's play stores that seat as current and animates it. The local play was
            // already animated by the click handler, so only the ting button is updated.
            case PaiOper.OPER_CHUPAI:
                if (playerIndex != 0)
                {
                    currDeskData.CurrPlayerIndex = playerIndex;
                    currDeskData.CurrPlayerSeat = Desk.Players[playerIndex].Siteid;
                    StartCoroutine(playDapaiAni(playerIndex, pai));
                }
                else
                {
                    uiGameOper.Self.ShowTingBtn(mjHelper.CurrCanhuPai != null);
                }
                break;
            case PaiOper.OPER_CHI_L:
            case PaiOper.OPER_CHI_M:
            case PaiOper.OPER_CHI_R:
            case PaiOper.OPER_PENG:
            case PaiOper.OPER_MGANG:
            case PaiOper.OPER_BGANG:
            case PaiOper.OPER_AGANG:
                StartCoroutine(playOperAni(playerIndex, oper, pai));
                if (oper == PaiOper.OPER_AGANG
                    || oper == PaiOper.OPER_MGANG
                    || oper == PaiOper.OPER_BGANG
                    )
                {
                    // Gangs raise the seat's huaNum: 2 for AGANG and 1 for MGANG or BGANG, before
                    // the number and gang score are shown.
                    if(oper==PaiOper.OPER_AGANG)
                    {
                        currDeskData.huaNum[playerIndex] += 2;
                    }
                    else
                    {
                        currDeskData.huaNum[playerIndex] += 1;
                    }
                    uiUserinfo.Self.ShowHuaNum(playerIndex);
                    uiUserinfo.Self.ShowGangfen(playerIndex, oper, hold);
                }
                if (oper == PaiOper.OPER_BGANG)
                {
                    // A BGANG pai becomes CurrPaiVal.
                    currDeskData.CurrPaiVal = pai;
                }
                break;
            case PaiOper.OPER_PIZI:
            case PaiOper.OPER_LAIZIG:
            case PaiOper.OPER_BUHUA:
                playerBuhuaPai.ShowOper(playerIndex, oper, pai);
                // The BUHUA-type count is skipped for the reconnect hold value, and the hand
                // animation is skipped for BUHUA_TOO_OFF.
                if(hold!=(int)StateHold.BUHUA_IsReconnent)
                {
                    currDeskData.huaNum[playerIndex] += 1;
                    uiUserinfo.Self.ShowHuaNum(playerIndex);
                }
                if (hold != (int)StateHold.BUHUA_TOO_OFF)
                {
                    StartCoroutine(playLzgangAni(playerIndex, oper, pai));
                }
                break;
            case PaiOper.OPER_TING:
                break;
            case PaiOper.OPER_JIABEI:
                break;
            case PaiOper.OPER_HU:
                // HaveHupai[0] makes playDapaiAni auto-pass every later discard for the local
                // seat.
                currDeskData.HaveHupai[playerIndex] = true;
                playerHandsPai.PlayerHuAni(playerIndex, pai);
                playerDachupai.Hide(true);
                uiGameOper.Self.ShowTingBtn(false);
                break;
            case PaiOper.OPER_ZHAHU:
                PaiArr.ReColor();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Delays the hu display by 2 seconds.
    /// </summary>
    public void G_Hupai(GameHuRet ret)
    {
        StartCoroutine(laterShowHu(ret));
    }
    IEnumerator laterShowHu(GameHuRet ret)
    {
        yield return new WaitForSeconds(2f);

        uiSuanfen.Self.ShowHupai(ret);     
    }
    /// <summary>
    /// Ends a round. Setting OverOnce here is what makes a later GameAllOver defer the ready
    /// button. When someone won, the winner's hand, buhua and meld pai are copied into sf before
    /// the scoring animation; a huangzhuang round instead plays the huang effect and calls
    /// G_SuanFenOver itself.
    /// </summary>
    public void G_Suanfen(SuanfenRet sf)
    {
        uiGameOper.Self.Hide();
        uiGameOper.Self.ShowTingBtn(false);
        MessageLogic.OnGameSuanFen();

        currDeskData.CurrGameState = (int)GameRunState.OverOnce;
        DayTaskWWW.Self.Suanfen(sf);

        uiLaizi.Self.Init();
        playerCpgPai.huTurnRound();

        if (!sf.isHuangzhuang)
        {
            sf.hands = playerHandsPai.GetPlayerPai(sf.WinnerIndex);
            sf.buhua = playerBuhuaPai.GetPlayerPai(sf.WinnerIndex);
            sf.cpg = playerCpgPai.GetPlayerPai(sf.WinnerIndex);
        }

        uiMainOper.Self.Hide();

        if (!sf.isHuangzhuang)
        {
            StartCoroutine(playSuanfenAni(sf));
        }
        else
        {
            StartCoroutine(huanzhaung());
        }

        uiBtnFunction.Self.Init();
    }
    /// <summary>
    /// Rebuilds a round in one step. dachuArr entries are [oper, site id, pai] in play order, and
    /// sf maps site ids 0..3 to desk indices. Per-site data (jiabei, jinyan, and huaNum, which is
    /// indexed by site) is copied first. The history is then replayed into per-seat discard, meld
    /// and buhua lists, which are handed to each component and mjHelper together.
    /// </summary>
    public void G_ReConnect(byte[] hands, List<byte> mypai,
        byte leftNum, byte zhuangidx, byte[] saizi, byte pizi,
        List<byte> laiziArr,List<byte> gangArr, int caifu, int dijin,
        List<byte[]> dachuArr, byte waitfor,List<byte> huaNum)
    {
        int len = dachuArr.Count;
        int gangNum=0;
        MessageLogic.OnGameStart();
        uiMainOper.Self.Hide();
        uiUserinfo.Self.Reconnect();
        PaiArr.SetLaizi(laiziArr,gangArr);

        currDeskData.GangArr = gangArr;
        currDeskData.LaiziArr = laiziArr;
        currDeskData.LaiziPi = pizi;
        currDeskData.CurrZhuangIndex = zhuangidx;
        currDeskData.CaifuPower = caifu;
        currDeskData.DeskDijin = dijin * caifu;

        if (laiziArr.Count > 0 && laiziArr[0] != 0)
        {
            uiLaizi.Self.Show(laiziArr, gangArr);
        }

        byte[] sf = new byte[4];
        for (byte i = 0; i < 4; i++)
        {
            sf[i] = Desk.GetPlayerIndexBySiteId(i);
            currDeskData.JiaBeiVal[sf[i]] = Desk.Players[sf[i]].JiabeiNum;
            currDeskData.JinYan[sf[i]] = Desk.Players[sf[i]].JinYan;
            currDeskData.huaNum[sf[i]] = huaNum[i];
        }
        if (Desk.Players[0].JinYan == 1)
        {
            UIFrmGameChat.Self.NoChat(1, null);
        }
        uiUserinfo.Self.ReShowUserBei(currDeskData.JiaBeiVal);
        uiBtnFunction.Self.ReShow();
        uiUserinfo.Self.ReShowShowHuaNum(currDeskData.huaNum);

        G_CameraAni();
        UIManage.Self.GetFrm<UIFrmTips>().Hide();
        deskSeat.ShowZhuang(zhuangidx);

        List<byte>[] dapai = new List<byte>[4];
        List<byte>[] operpai = new List<byte>[4];
        List<byte>[] otherpai = new List<byte>[4];
        List<PaiOper>[] operway = new List<PaiOper>[4];
        List<byte>[] operidx = new List<byte>[4];
        for (int i = 0; i < 4; i++)
        {
            dapai[i] = new List<byte>();
            operpai[i] = new List<byte>();
            otherpai[i] = new List<byte>();
            operway[i] = new List<PaiOper>();
            operidx[i] = new List<byte>();
        }

        for (int i = 0; i < len; i++)
        {
            if (dachuArr[i][0] > 0)
            {
                PaiOper oper = (PaiOper)dachuArr[i][0];
                byte opidx = sf[dachuArr[i][1]];
                byte opidx1;
                byte paival = dachuArr[i][2];
                switch (oper)
                {
                    case PaiOper.OPER_CHUPAI:
                        {
                            dapai[opidx].Add(paival);
                            mjHelper.Re_Oper(opidx, oper, paival, 0);
                        }
                        break;
                    case PaiOper.OPER_CHI_L:
                    case PaiOper.OPER_CHI_M:
                    case PaiOper.OPER_CHI_R:
                    case PaiOper.OPER_PENG:
                        {
                            // A chi or peng spans three records, and the meld belongs to the seat
                            // of the next record. The smallest of the three values is kept, e.g.
                            // 5, 3, 4 store 3. Records i+1 and i+2 must exist.
                            opidx1 = sf[dachuArr[i + 1][1]];
                            byte m = paival;
                            if (dachuArr[i + 1][2] < m)
                            {
                                m = dachuArr[i + 1][2];
                            }
                            if (dachuArr[i + 2][2] < m)
                            {
                                m = dachuArr[i + 2][2];
                            }
                            otherpai[opidx1].Add(m);
                            operway[opidx1].Add(oper);
                            operidx[opidx1].Add(opidx);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            mjHelper.Re_Oper(opidx1, oper, m, 0);
                        }
                        break;
                    case PaiOper.OPER_MGANG:
                        {
                            // MGANG consumes three following records and belongs to the seat of
                            // record i+1; AGANG consumes three as well but stays with the record's
                            // own seat. BGANG is a single record.
                            opidx1 = sf[dachuArr[i + 1][1]];
                            otherpai[opidx1].Add(paival);
                            operway[opidx1].Add(oper);
                            operidx[opidx1].Add(opidx);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            gangNum ++;
                            mjHelper.Re_Oper(opidx1, oper, paival, 0);
                        }
                        break;
                    case PaiOper.OPER_BGANG:
                        {
                            otherpai[opidx].Add(paival);
                            operway[opidx].Add(oper);
                            operidx[opidx].Add(opidx);
                            gangNum ++;
                            mjHelper.Re_Oper(opidx, oper, paival, 0);
                        }
                        break;
                    case PaiOper.OPER_AGANG:
                        {
                            otherpai[opidx].Add(paival);
                            operway[opidx].Add(oper);
                            operidx[opidx].Add(opidx);
                            dachuArr[i + 1][0] = 0;
                            dachuArr[i + 2][0] = 0;
                            dachuArr[i + 3][0] = 0;
                            gangNum ++;
                            mjHelper.Re_Oper(opidx, oper, paival, 0);
                        }
                        break;
                    case PaiOper.OPER_PIZI:
                    case PaiOper.OPER_LAIZIG:
                    case PaiOper.OPER_BUHUA:
                        operpai[opidx].Add(paival);
                        // gangNum counts every gang and buhua-type record; DeskPai.ReConncet
                        // receives it.
                        gangNum++;
                        mjHelper.Re_Oper(opidx, oper, paival, 0);
                        break;
                    default:
                        break;
                }
            }
        } 

        // 100 stands for no current discarder. When waitfor is above 1 and history exists, the
        // seat of the last record is current.
        byte currplayeridx = 100;
        if (waitfor > 1 && len > 0)
        {
            currplayeridx = sf[dachuArr[dachuArr.Count - 1][1]];
        }

        playerHandsPai.ReConncet(hands, mypai);
        playerCpgPai.ReConnect(otherpai, operway, operidx);
        playerDeskPai.ReConncet(zhuangidx, saizi, leftNum, gangNum, pizi);
        playerDachupai.ReConncet(dapai, currplayeridx);
        playerBuhuaPai.ReConncet(operpai);

        mjHelper.ReConncet(laiziArr, gangArr, mypai, otherpai[0], operway[0]);
        // waitfor selects the pending step: 10 resends 4_10, 13 resends 4_13, 14 rechecks the
        // take, and 2 passes. For 1 a pending buhua pai is sent, otherwise the local options are
        // recomputed with hands[0] and the countdown is shown.
        if (waitfor == 10)
        {
            GameMsg.Self.SendMsg_4_10();
        }
        else if (waitfor == 13)
        {
            GameMsg.Self.SendMsg_4_13();
        }
        else if (waitfor == 14)
        {
            G_QiangJin(0, 0, 0, 0);
        }
        else if (waitfor == 1)
        {
            byte buhua = mjHelper.checkBuhua();
            if (buhua != 0)
            {
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_BUHUA, buhua, 0);
            }
            else
            {
                currDeskData.DeskLeftPai = leftNum;
                mjHelper.CheckOperZimo(hands[0], leftNum);
                uiGameOper.Self.CheckOper(false, hands[0]);
                uiDaojishi.Self.ShowOper(2, 8f);
            }
        }
        else if (waitfor == 2)
        {
            GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0, 0);
        }
    }
    /// <summary>
    /// Scoring sequence of about 5.5 seconds: the hand falls, the camera looks at it for 3 seconds,
    /// then the hand turns fully and the scoring panel opens.
    /// </summary>
    IEnumerator playSuanfenAni(SuanfenRet sf)
    {
        yield return new WaitForSeconds(1f);
        playerHandsPai.PlayDaoPaiAnim(1);
        ctrCamera.LaiziBegin(playerHandsPai.GetLookAtPai().transform, 0.5f);
        yield return new WaitForSeconds(3f);
        ctrCamera.LaiziEnd2(0.5f);
        uiUserinfo.Self.HideUser(0, false);
        playerHandsPai.PlayDaoPaiAnim(2);
        yield return new WaitForSeconds(1.5f);
        uiSuanfen.Self.ShowSuanfen(sf, true);
        SoundHelper.Self.PlaySound("hupai");
    }
    /// <summary>
    /// Shows every seat's remaining pai, the desk pai and the angang pai at round end.
    /// </summary>
    public void G_SetLeftPai(List<byte>[] PlayerHandpai, List<byte>[] PlayeragangPai, List<byte> DeskPai,byte[] lastpai)
    {
        playerDeskPai.SetLeftPai(DeskPai);
        playerHandsPai.SetLeftPai(PlayerHandpai,lastpai);
        playerCpgPai.SetLeftPai(PlayeragangPai);
    }
    /// <summary>
    /// Plays the huang effect, drops the hands and after 3 seconds calls G_SuanFenOver itself,
    /// since no scoring panel is shown on this path.
    /// </summary>
    IEnumerator huanzhaung()
    {
        EffectHelper.Self.ShowEffect(EffectNameIndex.Huang, gameObject.transform, 5f);
        yield return new WaitForSeconds(1f);
        playerHandsPai.PlayDaoPaiAnim(3);
        yield return new WaitForSeconds(2f);
        G_SuanFenOver();
    }
    /// <summary>
    /// Each hua takes 1.4 seconds: the tail pai is shown as the hua, flipped, drawn, then applied
    /// to the zhuang seat through G_Oper with hold 4, so its effect plays. The laizi flip starts
    /// after the loop.
    /// </summary>
    IEnumerator playFanHuaLaiziAni(List<byte> laizi)
    {
        byte count = 0;
        float aniDeltaTime = 0.7f;
        
        for (int i = 0; i < laizi.Count;i++ )
        {
            playerDeskPai.Tail.PaiVal = laizi[i];
            playerDeskPai.Tail.PlayAni(MjAni.mjTurnOverAni, true);
            yield return new WaitForSeconds(aniDeltaTime);
            playerDeskPai.Fapai(1, false);
            yield return new WaitForSeconds(aniDeltaTime);
            G_Oper(currDeskData.CurrZhuangIndex, PaiOper.OPER_BUHUA, laizi[i],4);
            count++;
        }

        if (count == laizi.Count)
        {
            StartCoroutine(playFanlaiziAni(currDeskData.LaiziArr[0]));
        }
        yield return 1;
    }
    /// <summary>
    /// The tail position is captured before drawing so the laizi pai starts from the tail. After
    /// about 3.8 seconds the hand is re-sorted with the laizi flag and 4_11 is sent.
    /// </summary>
    IEnumerator playFanlaiziAni(byte pizi)
    {
        float aniDeltaTime = 0.7f;
        Transform headpos = playerDeskPai.Tail.transform;
        playerDeskPai.Fapai(1, false);
        playerDeskPai.LaiziPi.PaiVal = pizi;
        playerDeskPai.LaiziPi.transform.position = headpos.position;
        playerDeskPai.LaiziPi.transform.rotation = headpos.rotation;
        playerDeskPai.LaiziPi.Visible = true;
        playerDeskPai.LaiziPi.PlayAni(MjAni.mjTurnOverAni,true);
        yield return new WaitForSeconds(aniDeltaTime);
        playerDeskPai.UpdateLaiziPos(true);
        yield return new WaitForSeconds(.1f);
        ctrCamera.LaiziBegin(playerDeskPai.LaiziPi.transform, 0.5f);
        yield return new WaitForSeconds(2f);
        ctrCamera.LaiziEnd(0.5f);
        yield return new WaitForSeconds(0.5f);
        playerHandsPai.SetLaiziFlg(0);
        playerHandsPai.SortHandsPai(0, true);
        uiLaizi.Self.Show(currDeskData.LaiziArr, currDeskData.GangArr);
        yield return new WaitForSeconds(0.5f);
        GameMsg.Self.SendMsg_4_11();
        playerDeskPai.Hide();
    }
    /// <summary>
    /// Deals after the intro of about 8 seconds. The first seat is (zhuang + dice total - 1) mod 4,
    /// e.g. zhuang 1 with dice 3 and 4 gives 3. Sixteen batches of four go round the seats, then
    /// the zhuang gets one more. It finishes by sending 4_10.
    /// </summary>
    IEnumerator playFapaiAni(byte zhuangIdx, byte[] saizi,byte naonum)
    {
        float aniDeltaTime = 0.1f;

        yield return new WaitForSeconds(5f);
        uiGameBegin.Self.Hide();
        yield return new WaitForSeconds(1f);
        uiUserinfo.Self.ShowUserBei(currDeskData.JiaBeiVal);
        yield return new WaitForSeconds(1f);
        deskSeat.ShowZhuang(zhuangIdx);

        SoundHelper.Self.PlaySound("begin");
        yield return new WaitForSeconds(.5f);
        playerDeskPai.Show();
        ctrSaizi.Play(saizi[0], saizi[1], 1.5f, true);
        SoundHelper.Self.PlaySound("saizi");
        yield return new WaitForSeconds(1.5f);
        yield return new WaitForSeconds(1.5f);

        byte faseat = 0;
        faseat = (byte)(saizi[0] + saizi[1]);
        byte si = (byte)((zhuangIdx + faseat - 1) % 4);

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                playerDeskPai.Fapai(4, true);
                playerHandsPai.Fapai(si, i * 4 + 1, 4);
                si = (byte)((si + 1) % 4);
                yield return new WaitForSeconds(aniDeltaTime);
            }
        }
        playerDeskPai.Fapai(0);
        playerHandsPai.Fapai(zhuangIdx, 0, 1);
        yield return new WaitForSeconds(.5f);
        playerHandsPai.SortHandsPai(0,false);
        yield return new WaitForSeconds(1f);
        GameMsg.Self.SendMsg_4_10();
    }
    /// <summary>
    /// After 0.5 seconds num pai come off the desk as replacements, the hand is re-sorted and the
    /// hua count refreshed. 4_13 is sent a second later.
    /// </summary>
    IEnumerator playBuhuaAnim(byte palyeridx, List<byte> pai, byte num)
    {
        yield return new WaitForSeconds(0.5f);
        playerDeskPai.Fapai(num, false);
        playerHandsPai.Qipai(palyeridx, pai);
        playerHandsPai.SortHandsPai(palyeridx, false);
        uiUserinfo.Self.ShowHuaNum(palyeridx);
        yield return new WaitForSeconds(1f);
        GameMsg.Self.SendMsg_4_13();
    }
    /// <summary>
    /// Focuses the camera on the laizi pai for 2 seconds, hides it, then returns the camera.
    /// </summary>
    IEnumerator playQiangJinAnim()
    {
        yield return new WaitForSeconds(1f);
        ctrCamera.LaiziBegin(playerDeskPai.LaiziPi.transform, 0.5f);
        yield return new WaitForSeconds(2f);
        playerDeskPai.LaiziPi.Visible = false;
        yield return new WaitForSeconds(0.5f);
        ctrCamera.LaiziEnd(0.5f);
    }
    /// <summary>
    /// Clears the last discard, then waits one frame before drawing. Normal and haidilao draws come
    /// from the front. Gang and buhua-type draws come from the back and move the laizi. Haidilao
    /// and back draws lock local input.
    /// </summary>
    IEnumerator playQipaiAni(byte palyeridx, PaiOper oper, byte pai)
    {
        playerDachupai.ClearDachu();
        yield return 1;
        if (oper == PaiOper.OPER_NULL)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
        }
        else if (oper == PaiOper.OPER_HAIDILAO)
        {
            playerDeskPai.Fapai(1, true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if (palyeridx == 0)
            {
                playerHandsPai.OpenEvents(false);
            }
        }
        else if (oper == PaiOper.OPER_MGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_AGANG ||
            oper == PaiOper.OPER_PIZI || oper == PaiOper.OPER_LAIZIG || oper == PaiOper.OPER_BUHUA)
        {
            playerDeskPai.Fapai(1,false);
            playerDeskPai.UpdateLaiziPos(true);
            playerHandsPai.Qipai(palyeridx, oper, pai);
            if (palyeridx == 0)
            {
                playerHandsPai.OpenEvents(false);
                yield return new WaitForSeconds(0.3f);
            }
        }
        if (palyeridx == 0)
        {
            // Local draw follow-up: a pending buhua pai is sent first. Haidilao runs its own check
            // and keeps input locked. Otherwise self-draw options and the countdown appear and
            // input reopens after 0.2 seconds.
            byte buhua = mjHelper.checkBuhua();
            if (buhua != 0 && oper != PaiOper.OPER_HAIDILAO)
            {
                yield return new WaitForSeconds(0.3f);
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_BUHUA, buhua, 0);
            }
            else if (oper == PaiOper.OPER_HAIDILAO)
            {
                mjHelper.CheckHaidinao(pai);
                uiGameOper.Self.CheckOper(true, pai);
            }
            else
            {
                mjHelper.CheckOperZimo(pai, currDeskData.DeskLeftPai);
                uiGameOper.Self.CheckOper(false, pai);
                uiDaojishi.Self.ShowOper(2, 8f);
                yield return new WaitForSeconds(0.2f);
                playerHandsPai.OpenEvents(true);
            }
        }
    }
    /// <summary>
    /// Moves the pai from hand to the meld area; the last discard is hidden except for BGANG. After
    /// a frame, a local meld that leaves a play due checks non-hu options. Another seat's BGANG
    /// lets the local player check CheckOperQG on the current discard.
    /// </summary>
    IEnumerator playOperAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerCpgPai.ShowOper(playIndex, oper, pai, true);
        playerHandsPai.SortHandsPai(playIndex, false);
        if (oper != PaiOper.OPER_BGANG)
        {
            playerDachupai.Hide();
        }
        yield return 1;
        if (playIndex == 0 && playerHandsPai.CanChupai)
        {
            mjHelper.CheckOperNoHu(currDeskData.DeskLeftPai);
            uiGameOper.Self.CheckOper(false, pai);
            uiDaojishi.Self.ShowOper(2, 8f);
        }
        else if (playIndex != 0 && oper == PaiOper.OPER_BGANG)
        {
            mjHelper.CheckOperQG(PaiArr.CurrDachuPai);
            uiGameOper.Self.CheckOper(true, pai);
        }
    }
    /// <summary>
    /// Plays the pai out and records it as CurrPaiVal, then holds for 2 seconds; no options are
    /// checked.
    /// </summary>
    IEnumerator playDahuAni(byte playerindex, byte val)
    {
        currDeskData.CurrPaiVal = val;
        playerHandsPai.Chupai(playerindex, val);
        playerDachupai.Chupai(playerindex, val);
        playerHandsPai.SortHandsPai(playerindex, false);
        yield return new WaitForSeconds(2f);
    }
    /// <summary>
    /// Records the value, moves it from hand to discards and re-sorts after 0.1 seconds. For
    /// another seat's play the local options are checked, unless the local seat has already hu, in
    /// which case OPER_GUO is sent automatically.
    /// </summary>
    IEnumerator playDapaiAni(byte playIndex, byte val)
    {
        currDeskData.CurrPaiVal = val;
        playerHandsPai.Chupai(playIndex, val);
        playerDachupai.Chupai(playIndex, val);
        yield return new WaitForSeconds(0.1f);
        playerHandsPai.SortHandsPai(playIndex, playIndex != 0);
        if (playIndex != 0)
        {
            if (!currDeskData.HaveHupai[0])
            {
                mjHelper.CheckOper(PaiArr.CurrDachuPai, currDeskData.DeskLeftPai);
                uiGameOper.Self.CheckOper(true, val);
            }
            else
            {
                GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, val, 0);
            }
        }
    }
    /// <summary>
    /// Removes the operated pai from the hand and re-sorts it; the buhua area itself is filled in
    /// G_Oper.
    /// </summary>
    IEnumerator playLzgangAni(byte playIndex, PaiOper oper, byte pai)
    {
        playerHandsPai.HideOperPai(playIndex, oper, pai);
        playerHandsPai.SortHandsPai(playIndex, false);
        yield return 1;
    }
    /// <summary>
    /// Passes val to mjHelper.GetDeskNoShow and returns its count.
    /// </summary>
    public int GetDeskNoShow(byte val)
    {
        return mjHelper.GetDeskNoShow(val);
    }
    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
    public void Show()
    {
        this.gameObject.SetActive(true);
    }
}
