/*
 * Doubling popup driven by a TweenTransform. Awake hides it and disables the tween; Show displays
 * how many JiaBei items the local player holds and plays forward. The 1, 2 and 4 buttons send that
 * multiplier through SendMsg_2_74 when the bag holds enough, otherwise they open the shop. Hide
 * plays in reverse and deactivates when the tween finishes.
 */
using UnityEngine;

public class uiJiabeiFrm : MonoBehaviour
{
	[SerializeField]
	private UILabel currHave;

	GameObject objself;
	TweenTransform twAni;

	// Use this for initialization
	void Awake()
	{
		objself = gameObject;
		objself.SetActive(false);
		twAni = GetComponent<TweenTransform>();
		twAni.enabled = false;
	}

	public void Show()
	{
		Player player = Desk.Players[0];
		objself.SetActive(true);
		ItemSrc item = player.Bag.FindItem((int)Bookbag_itemId.JiaBei);
		int cnt = 0;
		if (item != null)
		{
			cnt = player.Bag.FindItem((int)Bookbag_itemId.JiaBei).Count;
		}
		currHave.text = cnt.ToString();
		// Clearing right after PlayForward removes any deactivation callback left by an earlier
		// Hide.
		twAni.PlayForward();

		//将addonfinish清空
		twAni.onFinished.Clear();

	}
	#region Mono Method
	public void sm_1_Click()
	{
		ItemSrc item = Desk.Players[0].Bag.FindItem((int)Bookbag_itemId.JiaBei);
		if (item != null && item.Count > 0)
		{
			MessageLogic.SendMsg_2_74((int)Bookbag_itemId.JiaBei, 1, 0, 0, 0, string.Empty);
			Hide();
			uiDaojishi.Self.Hide();
		}
		else
		{
			UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(ShopConfig.GetShopItemByID((int)Bookbag_itemId.JiaBei));
		}
	}

	public void sm_2_Click()
	{
		ItemSrc item = Desk.Players[0].Bag.FindItem((int)Bookbag_itemId.JiaBei);
		// Doubling by 2 needs at least two items.
		if (item != null && item.Count > 1)
		{
			MessageLogic.SendMsg_2_74((int)Bookbag_itemId.JiaBei, 2, 0, 0, 0, string.Empty);
			Hide();
			uiDaojishi.Self.Hide();
		}
		else
		{
			UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(ShopConfig.GetShopItemByID((int)Bookbag_itemId.JiaBei));
		}
	}

	public void sm_4_Click()
	{
		// The 4x option needs VipInfo; without it a tip shows and nothing is sent.
		if (Desk.Players[0].VipInfo == null)
		{
			UIManage.Self.
				ShowAllSuccesTips(ConstString.Constring.strCanSai2, 10);
			return;
		}
		ItemSrc item = Desk.Players[0].Bag.FindItem((int)Bookbag_itemId.JiaBei);
		// Doubling by 4 needs at least four items.
		if (item != null && item.Count > 3)
		{
			MessageLogic.SendMsg_2_74((int)Bookbag_itemId.JiaBei, 4, 0, 0, 0, string.Empty);
			Hide();
			uiDaojishi.Self.Hide();
		}
		else
		{
			UIManage.Self.GetFrm<UIFrmShopBuyItem>().ShowBuyItem(ShopConfig.GetShopItemByID((int)Bookbag_itemId.JiaBei));
		}
	}


	public void sm_No_click()
	{
		Hide();
		uiDaojishi.Self.Hide();
	}

	public void Hide()
	{
		// Deactivation waits for the reverse tween to end; clearing first keeps exactly one finish
		// callback.
		twAni.PlayReverse();
		twAni.onFinished.Clear();
		twAni.AddOnFinished(new EventDelegate(delegate()
		{
			hide();
		}));
	}

	void hide()
	{
		objself.SetActive(false);
	}

	#endregion

}
