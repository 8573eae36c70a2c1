/*
 * Drives the in-game operation panel for a mahjong hand. After a discard or draw, checkOper waits
 * until the helper stops asking about a win. It then shows one button for each kind of action in
 * the helper's shared CurrOper list and starts an 8-second countdown, or sends a pass when the
 * list is empty and a pass is required. Button callbacks read the same list, send the chosen
 * action through GameMsg, recolor the hand and hide the panel. When several chi or gang choices
 * exist, showOperSelect lays out candidate tiles whose clicks return through OperPai_Click. Start
 * must run first, because it finds every button, tile array and background by child name and fills
 * the Self singleton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiGameOper : MonoBehaviour
{
	#region Mono Field
	[SerializeField]
	private GameObject objBtnArr;

	[SerializeField]
	private GameObject objSelectShow;

	[SerializeField]
	private GameObject objTingShow;

	[SerializeField]
	private GameObject objDqueShow;

	[SerializeField]
	private UILabel errTipsTxt;
	#endregion

	#region Private Field
	//chi,peng,gang,hu,guo,ting
	private Transform[] operBtnArr = new Transform[8];
	/// <summary>
	/// GameObjects of the buttons in operBtnArr, at the same indices; beyond the listed six, slot 6
	/// holds the qiangjin button and slot 7 the buqiang button, and every method addresses buttons
	/// by these slot numbers.
	/// </summary>
	private GameObject[] gameBtnArr = new GameObject[8];

	//操作选择时的牌
	private Majiang[] operPaiArr;
	private Majiang[] tingPaiArr;
	/// <summary>
	/// Paired by index with tingPaiArr: showTingArr puts the remaining count for ting tile i into
	/// label i.
	/// </summary>
	private UILabel[] paiNumArr;
	private Majiang[] dquePaiArr;

	private UISprite[] operBack = new UISprite[2];
	private UISprite[] tingBack = new UISprite[2];

	/// <summary>
	/// Horizontal step between visible buttons. ShowOper walks slots from 7 down and puts the k-th
	/// shown button at Offset*k, so with hu and guo shown, guo (slot 4) sits at x=0 and hu (slot 3)
	/// at x=-94.
	/// </summary>
	private Vector3 Offset=new Vector3(-94,0,0);
	/// <summary>
	/// Set by checkOper so that sm_guo_click sends a pass message only when the check that opened
	/// the panel asked for one.
	/// </summary>
	bool flgNeedSendGuo = false;
	#endregion

	#region Singleton
	private static uiGameOper self = null;

	/// <summary>
	/// Stays null until some instance has run Start.
	/// </summary>
	public static uiGameOper Self
	{
		get { return uiGameOper.self; }
	}
	#endregion

	#region Mono Methond
	// Use this for initialization
	void Start()
	{
		// The first instance to run Start becomes Self; later instances leave it unchanged.
		if (uiGameOper.self == null)
			uiGameOper.self = this;

		// Candidate tiles for showOperSelect, which needs three children for each chi option and
		// one for each gang option.
		operPaiArr = objSelectShow.GetComponentsInChildren<Majiang>();
		tingPaiArr = objTingShow.GetComponentsInChildren<Majiang>();
		paiNumArr = new UILabel[9];
		dquePaiArr = objDqueShow.GetComponentsInChildren<Majiang>();
		Transform tingTran = objTingShow.transform;
		// The ting panel must have labels named num0 to num8, or FindChild returns null and
		// GetComponent throws.
		for (int i = 0; i < 9; i++)
			paiNumArr[i] = tingTran.FindChild("num" + i).GetComponent<UILabel>();

		Transform tran = objBtnArr.transform;
		operBtnArr[0] = tran.FindChild("btnChi");
		operBtnArr[1] = tran.FindChild("btnPeng");
		operBtnArr[2] = tran.FindChild("btnGang");
		operBtnArr[3] = tran.FindChild("btnHu");
		operBtnArr[4] = tran.FindChild("btnGuo");
		operBtnArr[5] = tran.FindChild("btnCTing");
		operBtnArr[6] = tran.FindChild("btnQiangJin");
		operBtnArr[7] = tran.FindChild("btnBuQiang");
		for (int i = 0; i < 8; i++)
		{
			gameBtnArr[i] = operBtnArr[i].gameObject;
		}
		operBack[0] = objSelectShow.transform.FindChild("back1").GetComponent<UISprite>();
		operBack[1] = objSelectShow.transform.FindChild("back2").GetComponent<UISprite>();
		tingBack[0] = objTingShow.transform.FindChild("back1").GetComponent<UISprite>();
		tingBack[1] = objTingShow.transform.FindChild("back2").GetComponent<UISprite>();
		// Every candidate tile reports clicks to OperPai_Click, whose way argument selects send,
		// highlight or restore.
		foreach (Majiang operpai in operPaiArr)
		{
			operpai.eventPai += OperPai_Click;
			operpai.EventsEnable = true;
		}
		// Starts with every panel hidden until an operation check shows one.
		Init();
	}

	public void HideShowTing()
	{
		objTingShow.SetActive(false);
	}
	#endregion

	//单击牌时的操作
	private void OperPai_Click(Majiang val, int way)
	{
		// val.Owner was set by showOperSelect to the option's index in CurrOper, so curr is the
		// option whose tile was clicked.
		byte tmpoper = 0;
		DeskData data = GameRun.Self.currDeskData;
		PlayerOper curr= GameRun.Self.mjHelper.CurrOper[val.Owner];
		switch (way)
		{
			// Sends the option and an extra byte chosen by gang kind: a ming gang maps
			// CurrPlayerSeat 3, 2, 1 or anything else to its own value, a bu gang depends on
			// membership in BugangPaiNoFen, an an gang uses a fixed value, and every other
			// operation sends 0.
			case 0:
				//发送操作协议
				switch (curr.Oper)
				{
					case PaiOper.OPER_MGANG:
						if (data.CurrPlayerSeat == 3) //对门
							tmpoper = 50;
						else if (data.CurrPlayerSeat == 2) //下家
							tmpoper = 34;
						else if (data.CurrPlayerSeat == 1) //上家
							tmpoper = 18;
						else tmpoper = 2;
						break;
					case PaiOper.OPER_BGANG:
						// Here the bu gang test uses the clicked tile's value; sm_gang_click
						// applies the same mapping to the option's Pai.
						if (data.BugangPaiNoFen.Contains(val.PaiVal))
						{
							tmpoper = 64;
						}
						else
						{
							tmpoper = 65;////抢杠
						}
						break;
					case PaiOper.OPER_AGANG:
						tmpoper = 66;
						break;
					default: break;
				}
				GameMsg.Self.SendMsg_4_21(curr.Oper, curr.Pai, tmpoper);
				PaiArr.ReColor();
				Hide();
				break;
			case 1:
				//激活到牌回的重绘
				GameRun.Self.ActiveOperPai(curr);
				break;
			case 2://移除操作
				PaiArr.ReColor();
				break;
		}
	}

	//初始化操作
	public void Init()
	{
		// Unlike Hide, Init also deactivates the button container objBtnArr and leaves the
		// individual button states untouched.
		errTipsTxt.enabled = false;
		if (objBtnArr.activeSelf)
		{
			objBtnArr.SetActive(false);
		}
		if (objDqueShow.activeSelf)
		{
			objDqueShow.SetActive(false);
		}
		if (objSelectShow.activeSelf)
		{
			objSelectShow.SetActive(false);
		}
		if (objTingShow.activeSelf)
		{
			objTingShow.SetActive(false);
		}
	}
	//隐藏所有的选择操作
	public void Hide()
	{
		// Hide keeps objBtnArr active but turns off all eight buttons, so the next ShowOper only
		// has to enable the ones it needs.
		errTipsTxt.enabled = false;
		if (objDqueShow.activeSelf)
		{
			objDqueShow.SetActive(false);
		}
		if (objSelectShow.activeSelf)
		{
			objSelectShow.SetActive(false);
		}
		if (objTingShow.activeSelf)
		{
			objTingShow.SetActive(false);
		}
		for (int i = 0; i < 8; i++)
		{
			gameBtnArr[i].SetActive(false);
		}
	}

	//检测操作
	public void CheckOper(bool flgdachu, byte val)
	{
		// Runs as a coroutine because checkOper may have to wait frames for the win question to
		// finish.
		StartCoroutine(checkOper(flgdachu, val));
	}
	public void CheckQiangJin(int oper, byte val)
	{
		StartCoroutine(checkQiangJin(oper, val));
	}
	//倒计时结束时强制调用过
	public void DaojishiOver()
	{
		// Each callback sends only when its own button (guo at slot 4, buqiang at slot 7) is
		// active, so at most the shown panel acts; sm_guo_click still updates the peng and hu
		// flags from CurrOper either way.
		sm_guo_click();
		sm_buqiang_click();
	}

	//--抢金的检测
	private IEnumerator checkQiangJin(int oper, byte val)
	{
		// With oper 0 the choice goes straight to the server. Otherwise only buqiang (x=0) and
		// qiangjin (x=-94) are shown, with an 8-second countdown.
		if (oper == 0)
		{
			GameMsg.Self.SendMsg_4_14((byte)oper, val);
		}
		else
		{
			for (int i = 7; i > -1; i--)
			{
				gameBtnArr[i].SetActive(false);
			}
			operBtnArr[7].localPosition = Offset * 0;
			gameBtnArr[7].SetActive(true);
			operBtnArr[6].localPosition = Offset * 1;
			gameBtnArr[6].SetActive(true);
			objBtnArr.SetActive(true);
			uiDaojishi.Self.ShowOper(1, 8f);
		}
		yield return 1;
	}
	//检测操作
	private IEnumerator checkOper(bool needSendguo, byte val)
	{
		MJHelper mjhelper = GameRun.Self.mjHelper;
		// Stored before waiting, so a later guo click knows whether a pass message is owed.
		flgNeedSendGuo = needSendguo;
		//不爽啊,等待判断胡的等待框完成
		while (mjhelper.IsAskingHu)
		{
			yield return 1;
		}
		// A non-empty list shows buttons. The countdown runs when the player cannot discard, or
		// can discard and a pass is owed. An empty list only sends a pass, with zero tile and
		// extra byte, when one is owed.
		List<PlayerOper> ret = mjhelper.CurrOper;
		if (ret.Count > 0)
		{
			//--语音--
			byte i = 0;
			while (i < ret.Count)
			{
				if (ret[i].Oper == PaiOper.OPER_HU)
				{
					break;
				}
				i++;
			}
			ShowOper(ret);
			//--服务器给的定时器倒计时要和客户端保持一致
			if (!GameRun.Self.CanChupai)
			{
				//--将牌抛给别人的操作 操作时间（8s）
				uiDaojishi.Self.ShowOper(1, 8f);
			}
			else if (GameRun.Self.CanChupai && needSendguo)
			{
				//--我拿完牌的回合 操作时间（8s）
				uiDaojishi.Self.ShowOper(1, 8f);
			}
		}
		else//发送操作过的协议
			if (needSendguo)
				GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0, 0);
	}

	public void ShowDingque()
	{
		// Writes three fixed tile values into the first three dingque tiles, so that panel needs
		// at least three Majiang children.
		objDqueShow.SetActive(true);
		dquePaiArr[0].PaiVal = 0x0A;
		dquePaiArr[1].PaiVal = 0x15;
		dquePaiArr[2].PaiVal = 0x20;
	}

	//检测胡等操作失败Tips
	public void ShowTipsErr()
	{
		// Resetting alpha to 1 lets a repeated failure show again; the tween then waits 2 seconds
		// and fades to 0 over 1 second.
		errTipsTxt.enabled = true;
		errTipsTxt.alpha = 1;
		TweenAlpha tAlpha = TweenAlpha.Begin(errTipsTxt.gameObject, 1, 0);
		tAlpha.delay = 2f;
	}

	//根据操作显示不同的选项
	public void ShowTingBtn(bool val)
	{
		GameObject tObj = operBtnArr[5].gameObject;
		// Toggles only on a change, so repeated calls with the same value do nothing.
		if (tObj.activeSelf != val)
		{
			tObj.SetActive(val);
		}
	}

	//根据不同的操作显示不同的选项
	private void ShowOper(List<PlayerOper> ret)
	{
		// Flags use the button slot numbers. Chi, peng, gang and hu each also show guo (slot 4).
		// Ting shows only slot 5 with no guo. Bu hua and jiabei show nothing. The hu sound plays
		// if any hu option exists, otherwise the chi sound plays.
		bool[] showFlgArr = new bool[8];
		string soundstr = "btnChi";
		if (ret.Count > 0)
		{
			foreach (PlayerOper o in ret)
			{
				switch (o.Oper)
				{
					case PaiOper.OPER_CHI_L:
					case PaiOper.OPER_CHI_M:
					case PaiOper.OPER_CHI_R:
						showFlgArr[0] = true;
						showFlgArr[4] = true;
						break;
					case PaiOper.OPER_PENG:
						showFlgArr[1] = true;
						showFlgArr[4] = true;
						break;
					case PaiOper.OPER_MGANG:
					case PaiOper.OPER_BGANG:
					case PaiOper.OPER_AGANG:
					case PaiOper.OPER_PIZI:
					case PaiOper.OPER_LAIZIG:
						showFlgArr[2] = true;
						showFlgArr[4] = true;
						break;
					case PaiOper.OPER_BUHUA:
						break;
					case PaiOper.OPER_JIABEI:
						break;
					case PaiOper.OPER_HU:
						soundstr = "btnHu";
						showFlgArr[3] = true;
						showFlgArr[4] = true;
						break;
					case PaiOper.OPER_TING:
						showFlgArr[5] = true;
						break;
					default:
						break;
				}
			}
			SoundHelper.Self.PlaySound(soundstr);

			int j = 0;
			// Example with peng and gang options: slot 4 is placed first at x=0, slot 2 at -94 and
			// slot 1 at -188, so the shown buttons run leftward from the highest slot.
			for (int i = 7; i > -1; i--)
			{
				if (showFlgArr[i])
				{
					operBtnArr[i].localPosition = Offset * j++;
				}
				gameBtnArr[i].SetActive(showFlgArr[i]);
			}
			objBtnArr.SetActive(true);
		}
	}

	public void HideOper()
	{
		// Only the buttons are hidden; the select, ting and dingque panels keep their state.
		for (int i = 0; i < gameBtnArr.Length; i++)
		{
			gameBtnArr[i].SetActive(false);
		}
	}

	//<-------业务按钮回调函数-------->
	/// <summary>
	/// 吃的按钮回调函数
	/// </summary>
	public void sm_chi_click()
	{
		// Collects the indices of chi options. Several open the tile picker, exactly one is sent
		// at once with extra byte 0, and none leaves the panel as it is.
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret.Count > 0)
		{
			List<int> flgidx = new List<int>();
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_CHI_L ||
					ret[i].Oper == PaiOper.OPER_CHI_M ||
					ret[i].Oper == PaiOper.OPER_CHI_R)
				{
					flgidx.Add(i);
				}
			}
			//吃的选项多于1个的情况
			if (flgidx.Count > 1)
			{
				showOperSelect(flgidx, true);
			}
			//吃的选项只有1个的情况
			else if (flgidx.Count == 1)
			{
				PaiArr.ReColor();
				GameMsg.Self.SendMsg_4_21(ret[flgidx[0]].Oper, ret[flgidx[0]].Pai, 0);
				uiDaojishi.Self.Hide();
				Hide();
			}
		}
	}

	/// <summary>
	/// 碰按钮回调函数
	/// </summary>
	public void sm_peng_click()
	{
		// Only the first peng option is sent; Hide runs even when none is found.
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret.Count > 0)
		{
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_PENG)
				{
					PaiArr.ReColor();
					GameMsg.Self.SendMsg_4_21(ret[i].Oper, ret[i].Pai, 0);
					uiDaojishi.Self.Hide();
					break;
				}
			}
		}
		Hide();
	}

	/// <summary>
	/// 杠按钮回调函数
	/// </summary>
	public void sm_gang_click()
	{
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret.Count > 0)
		{
			List<int> flgidx = new List<int>();
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_LAIZIG ||
					ret[i].Oper == PaiOper.OPER_BGANG ||
					ret[i].Oper == PaiOper.OPER_AGANG ||
					ret[i].Oper == PaiOper.OPER_PIZI ||
					ret[i].Oper == PaiOper.OPER_MGANG)
				{
					flgidx.Add(i);
				}
			}
			//杠的选项多于1个的情况
			if (flgidx.Count > 1)
			{
				showOperSelect(flgidx, false);
			}
			else if (flgidx.Count == 1)
			{
				//发送杠牌协议
				byte tmpoper = 0;
				PaiArr.ReColor();
				DeskData data = GameRun.Self.currDeskData;
				PlayerOper curr = ret[flgidx[0]];
				switch (curr.Oper)
				{
					case PaiOper.OPER_MGANG:
						if (data.CurrPlayerSeat == 3) //对门
							tmpoper = 50;
						else if (data.CurrPlayerSeat == 2) //下家
							tmpoper = 34;
						else if (data.CurrPlayerSeat == 1) //上家
							tmpoper = 18;
						else tmpoper = 2;
						break;
					case PaiOper.OPER_BGANG:
						if (data.BugangPaiNoFen.Contains(curr.Pai))
						{
							tmpoper = 64;
						}
						else
						{
							tmpoper = 65;
						}
						break;
					case PaiOper.OPER_AGANG:
						tmpoper = 66;
						break;
					default: break;
				}
				GameMsg.Self.SendMsg_4_21(curr.Oper, curr.Pai, tmpoper);
				uiDaojishi.Self.Hide();
				Hide();
			}
		}
	}

	/// <summary>
	/// 胡按钮回调函数
	/// </summary>
	public void sm_hu_click()
	{
		if (GameRun.Self == null)
			return;
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		DeskData data = GameRun.Self.currDeskData;
		if (ret.Count > 0)
		{
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_HU)
				{
					// The extra byte is CurrPlayerSeat, except when CurrPlayerIndex is 0, where it
					// is 4.
					byte seat = 0;
					if (data.CurrPlayerIndex != 0)
					{
						seat = data.CurrPlayerSeat;
					}
					else
					{
						seat = 4;
					}
					GameMsg.Self.SendMsg_4_21(ret[i].Oper, ret[i].Pai, seat);
					break;
				}
			}
		}
		Hide();
	}

	/// <summary>
	/// 抢金按钮回调函数
	/// </summary>
	public void sm_qiangjin_click()
	{
		// The helper's check decides the operation; a zero result sends nothing and leaves the
		// panel open.
		int ret = GameRun.Self.mjHelper.checkQiangJin(0, 0);
		if (ret != 0)
		{
			Debug.LogError("GameRun.Self.currDeskData.QiangVal:" + GameRun.Self.currDeskData.QiangVal);
			GameMsg.Self.SendMsg_4_14((byte)ret, GameRun.Self.currDeskData.QiangVal);
		}
	}

	/// <summary>
	/// 过按钮回调函数
	/// </summary>
	public void sm_guo_click()
	{
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		// The peng and hu flags are recorded before the active check, so they are set even when
		// the guo button is not showing.
		for (int i = 0; i < ret.Count; i++)
		{
			if (ret[i].Oper == PaiOper.OPER_PENG)
			{
				GameRun.Self.pengClick = true;
			}
			if (ret[i].Oper == PaiOper.OPER_HU)
			{
				GameRun.Self.currDeskData.FlgNeedGuoZhuang = true;
			}
		}
		if (gameBtnArr[4].activeSelf)
		{
			// The countdown is hidden only when its type is 1, the type that checkOper and
			// checkQiangJin start.
			if (uiDaojishi.Self.currOperType == 1)
			{
				uiDaojishi.Self.Hide();
			}
			if (flgNeedSendGuo)
			{
				GameMsg.Self.SendMsg_4_21(PaiOper.OPER_GUO, 0, 0);
			}
			Hide();
		}
	}

	/// <summary>
	/// 补抢按钮回调函数
	/// </summary>
	public void sm_buqiang_click()
	{
		// Once isBuQiangClick is set, later calls do nothing while it stays set, so the message
		// goes out at most once.
		if (gameBtnArr[7].activeSelf && !GameRun.Self.isBuQiangClick)
		{
			uiDaojishi.Self.Hide();
			GameMsg.Self.SendMsg_4_14(0, 0);
			Hide();
			GameRun.Self.isBuQiangClick = true;
		}
	}
	//<--重绘操作回调函数-->
	/// <summary>
	/// 鼠标放上吃的按纽
	/// </summary>
	public void sm_chi_MouseIn()
	{
		if (GameRun.Self == null)
			return;
		// A hover preview appears only for a single chi option; with several, the picker tiles
		// preview through OperPai_Click instead.
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret.Count > 0)
		{
			List<int> flgidx = new List<int>();
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_CHI_L ||
					ret[i].Oper == PaiOper.OPER_CHI_M ||
					ret[i].Oper == PaiOper.OPER_CHI_R)
				{
					flgidx.Add(i);
				}
			}
			//吃的选项只有1个的情况
			if (flgidx.Count == 1)
			{
				GameRun.Self.ActiveOperPai(ret[flgidx[0]]);
			}
		}
	}

	/// <summary>
	/// 鼠标放上碰的按纽
	/// </summary>
	public void sm_peng_MouseIn()
	{
		if (GameRun.Self == null)
			return;
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret != null && ret.Count > 0)
		{
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_PENG)
				{
					GameRun.Self.ActiveOperPai(ret[i]);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 鼠标放上杠的按纽
	/// </summary>
	public void sm_gang_MouseIn()
	{
		if (GameRun.Self == null)
			return;
		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		if (ret == null)
			return;
		if (ret.Count > 0)
		{
			List<int> flgidx = new List<int>();
			for (int i = 0; i < ret.Count; i++)
			{
				if (ret[i].Oper == PaiOper.OPER_LAIZIG ||
					ret[i].Oper == PaiOper.OPER_BGANG ||
					ret[i].Oper == PaiOper.OPER_AGANG ||
					ret[i].Oper == PaiOper.OPER_PIZI ||
					ret[i].Oper == PaiOper.OPER_MGANG)
				{
					flgidx.Add(i);
				}
			}
			//杠的选项只有1个的情况
			if (flgidx.Count == 1)
			{
				GameRun.Self.ActiveOperPai(ret[flgidx[0]]);
			}
		}
	}

	/// <summary>
	/// btn重绘函数
	/// </summary>
	public void sm_Btn_MouseOut()
	{
		PaiArr.ReColor();
	}
	/// <summary>
	/// 单击听按钮
	/// </summary>
	public void sm_Ting_MouseClick()
	{
		// Only while the player may discard does a ting click highlight the tiles of the first
		// ting option.
		if (GameRun.Self.CanChupai)
		{
			List<PlayerOper> lst = GameRun.Self.mjHelper.CurrOper;
			foreach (PlayerOper po in lst)
			{
				if (po.Oper == PaiOper.OPER_TING)
				{
					GameRun.Self.ActiveOperPai(po);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 鼠标放上听的按纽
	/// </summary>
	public void sm_Ting_MouseIn()
	{
		// While the player cannot discard, hovering lists the winning tiles with their remaining
		// counts.
		if (GameRun.Self.CanChupai == false)
		{
			showTingArr(GameRun.Self.mjHelper.CurrCanhuPai);
		}
	}
	/// <summary>
	/// 鼠标移开听的按纽
	/// </summary>
	public void sm_Ting_MouseOut()
	{
		if (GameRun.Self.CanChupai == false && objTingShow.activeSelf)
		{
			objTingShow.SetActive(false);
		}
	}

	//<--------点出多选择的牌型时的处理--------->
	//隐藏显示结果
	public void HideOperSelect()
	{
		objSelectShow.SetActive(false);
	}

	//显示选择结果
	private void showOperSelect(List<int> idxs, bool operchi)
	{
		// Example with two chi options: tiles 5, 4, 3 go to x=-50, -95, -140, then a 15 gap; tiles
		// 2, 1, 0 go to -200, -245, -290. beginval ends at -350, so the backgrounds are 340 and
		// 320 wide. Two gang options put tile 1 at -50 and tile 0 at -110, with widths 160 and
		// 140.
		int poffset = 45;//一张牌和下一张牌的偏移量
		int offset = 15;//一个板块(例如:碰)和下一个板块的偏移量
		int beginval = 0;

		List<PlayerOper> ret = GameRun.Self.mjHelper.CurrOper;
		List<byte> lzarr = GameRun.Self.currDeskData.LaiziArr;
		List<byte> gangarr = GameRun.Self.currDeskData.GangArr;

		//隐藏所有牌
		foreach (Majiang operpai in operPaiArr)
		{
			operpai.gameObject.SetActive(false);
		}

		//显示选择牌
		//吃牌
		if (operchi)
		{
			// Option i fills tiles 3i to 3i+2 with pai, pai+1 and pai+2, so a chi option's Pai is
			// the lowest of its run. Option 0 lands in the leftmost group, ascending left to
			// right.
			int initial = idxs.Count * 3 - 1;
			beginval = -50;//偏移量
			for (int i = 0; i < idxs.Count; i++)
			{
				for (int j = 0; j < 3; j++)
				{
					//设置牌的属性
					operPaiArr[initial].transform.localPosition = new Vector3(beginval, 0, 0);
					operPaiArr[initial--].Visible = true;
					beginval -= poffset;
				}
				beginval -= offset;
			}
			//展牌, 显示
			for (int i = 0; i < idxs.Count; i++)
			{
				byte pai = ret[idxs[i]].Pai;
				operPaiArr[i * 3].PaiVal = pai;
				// Owner stores the CurrOper index that OperPai_Click reads back.
				operPaiArr[i * 3].Owner = (byte)idxs[i];

				operPaiArr[i * 3 + 1].PaiVal = (byte)(pai + 1);
				operPaiArr[i * 3 + 1].Owner = (byte)idxs[i];

				operPaiArr[i * 3 + 2].PaiVal = (byte)(pai + 2);
				operPaiArr[i * 3 + 2].Owner = (byte)idxs[i];

				operPaiArr[i * 3].SetLaizi(lzarr, gangarr);
				operPaiArr[i * 3 + 1].SetLaizi(lzarr, gangarr);
				operPaiArr[i * 3 + 2].SetLaizi(lzarr, gangarr);
			}
		}
		//不是吃牌
		else
		{
			//设置牌的属性
			int initial = idxs.Count - 1;
			beginval = -50;//偏移量
			for (int i = 0; i < idxs.Count; i++)
			{
				operPaiArr[initial].transform.localPosition = new Vector3(beginval, 0, 0);
				operPaiArr[initial--].Visible = true;
				beginval -= poffset + offset;
			}
			//展牌, 显示
			for (int i = 0; i < idxs.Count; i++)
			{
				operPaiArr[i].PaiVal = ret[idxs[i]].Pai;
				operPaiArr[i].Owner = (byte)idxs[i];
				operPaiArr[i].SetLaizi(lzarr, gangarr);
			}
		}

		objSelectShow.SetActive(true);
		// Chi to hu buttons are hidden while guo stays available; slots 5 to 7 are left as they
		// were.
		gameBtnArr[0].SetActive(false);
		gameBtnArr[1].SetActive(false);
		gameBtnArr[2].SetActive(false);
		gameBtnArr[3].SetActive(false);
		gameBtnArr[4].SetActive(true);

		operBack[0].width = -beginval - 10;
		operBack[1].width = -beginval - 30;

		// Choosing among options extends the running countdown by 5 seconds.
		uiDaojishi.Self.ShowOperAddTime(5f);
	}

	public void showTingArr(List<byte> tArr)
	{
		// A null list hides the panel; an empty list shows it with no tiles and backgrounds of
		// width 30 and 20.
		if (tArr != null)
		{
			objTingShow.SetActive(true);
			//把所有的牌都隐藏起来
			foreach (Majiang pTmp in tingPaiArr)
				pTmp.gameObject.SetActive(false);
			//把所有的数字都隐藏起来
			foreach (UILabel numTmp in paiNumArr)
				numTmp.enabled = false;

			int cnt = tArr.Count;
			// Centers the row: with 3 tiles the first sits at x=-50, giving -50, 0 and 50; with 2
			// tiles, integer division gives -25 and 25.
			Vector3 ppos = new Vector3(-((cnt - 1) * 50 / 2), 0, 0);
			int i = 0;
			foreach (byte p in tArr)
			{
				//牌
				tingPaiArr[i].PaiVal = p;
				tingPaiArr[i].gameObject.SetActive(true);
				tingPaiArr[i].transform.localPosition = ppos;
				//数字
				paiNumArr[i].enabled = true;
				// Each label shows the count that GetDeskNoShow reports for that tile.
				paiNumArr[i].text = GameRun.Self.mjHelper.GetDeskNoShow(p) + "";
				paiNumArr[i].transform.localPosition = new Vector3(13, -18, -20) + ppos;
				ppos += new Vector3(50, 0, 0);
				i++;
			}
			tingBack[0].width = i * 50 + 30;
			tingBack[1].width = i * 50 + 20;
		}
		else
		{
			objTingShow.SetActive(false);
		}
	}
}
