/*
 * Shows one seat's player card. SetUser copies the nickname, an abbreviated coin count, VIP and
 * level sprites, the head image and a car from Desk.Players. ShowUser also plays the entry tween
 * once per show. Hide either tweens the card to the seat's uiUserinfo anchor before deactivating
 * or deactivates at once. currPlayerIndex links SetUser with the download callback, the return
 * tween and clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class uiUserItem : MonoBehaviour
{

	[SerializeField]
	UILabel lbNick;
	[SerializeField]
	UILabel lbCoin;
	[SerializeField]
	UITexture imgHead;
	[SerializeField]
	UISprite vipImg;
    [SerializeField]
    UISprite spmemlv;

	[SerializeField]
	TweenTransform twAni;

	[SerializeField]
	Transform rootTrans;
	
	bool haveShow = false;
	
	
	[SerializeField]
	bool haveCar=false;
	
	/// <summary>
	/// Original tween endpoints, captured on first show because Hide overwrites twAni.from and to;
	/// ShowUser restores them.
	/// </summary>
	Transform trFrom;
	Transform trTo;

	/// <summary>
	/// Car objects keyed by MotoringID, loaded once and reused; a null result stays cached as well.
	/// </summary>
	Dictionary<int,GameObject> carArr = new Dictionary<int, GameObject>();
	
	int currPlayerIndex=-1;

	public void SetUser(int playerIndex){
		currPlayerIndex=playerIndex;
		Player player = Desk.Players[playerIndex];
		lbNick.text=player.Nick;
		
		long currCoin = player.m_Coin0;
		// For example, 123456789 becomes 1.2 with coinScale[8] and 56789 becomes 5.7 with
		// coinScale[4]; below 10000 the raw number is shown.
		if(currCoin >= 100000000){				//亿
			lbCoin.text = System.Math.Round(currCoin/100000000F,1).ToString()+ ConstString.Constring.coinScale[8];
		}else if(currCoin >= 10000){			//万
			lbCoin.text = System.Math.Round(currCoin/10000F,1).ToString()+ ConstString.Constring.coinScale[4];
		}else{									//不带单位
			lbCoin.text = currCoin.ToString();
		}

		if(player.VipInfo!=null && player.VipInfo.VipLevel>0){
			vipImg.gameObject.SetActive(true);
			vipImg.spriteName = string.Format("numv{0}",player.VipInfo.VipLevel);
		}else{
			vipImg.gameObject.SetActive(false);
		}
		
		imgHead.mainTexture =ResHelper.Self.GetHeadImg(player.HeadImgName);
		// The local head image is shown at once and replaced if the download for Newhead succeeds.
		if(player.Newhead!=string.Empty){
			GameWWW.GetHeadImg(player.Newhead,player.m_Uid,cb_loadHead);
		}

        int level = GameSDK.GetVipLevelByCoin6(player.m_Coin6);
        if (spmemlv != null)
        {
            // Level 0 maps to sprite lv1.
            spmemlv.spriteName = "lv" + (level + 1).ToString();
        }

		if(haveCar){
			// A MotoringID of 0 or less leaves the previously shown car as it was.
			if(player.MotoringID>0)
			{
				if(!carArr.ContainsKey(player.MotoringID)){
					GameObject tmpobj = ResHelper.Self.GetCarObj(player.MotoringID);
					carArr.Add(player.MotoringID,tmpobj);
					
					
					
					if(tmpobj!=null){

						Transform tmptrans = tmpobj.transform;
						tmptrans.parent=rootTrans;
						tmptrans.localPosition =Vector3.zero;
						tmptrans.localScale = new Vector3(1,1,1);
					}
				}
				
				// Every cached car is hidden so that only the current player's car stays active.
				foreach(GameObject carobj in carArr.Values){
					if(carobj!=null){
						if(carobj.activeSelf){
							carobj.SetActive(false);
						}
					}
				}
				if(carArr[player.MotoringID]!=null){
					carArr[player.MotoringID].SetActive(true);
				}
			}
		}
	}
	void cb_loadHead(int ret,Texture2D Tex,object uid)
	{
		if(ret == (int)TRACKDOWNLOAD.OK)
		{
			// The seat may have been reassigned during the download, so the texture is applied
			// only if its uid still matches the player now in this seat.
			if((int)uid==Desk.Players[currPlayerIndex].m_Uid){
				imgHead.mainTexture=Tex;
			}
		}
	}
	/// <summary>
	/// Shows the user.
	/// </summary>
	/// <param name="playerIndex">Player index.</param>
	public void ShowUser(int playerIndex){
		
		gameObject.SetActive(true);
		if(!haveShow && twAni!=null){
			
			if(trFrom==null){
				
				trFrom = twAni.from;
			}
			if(trTo==null){
				trTo = twAni.to;
			}
			twAni.onFinished.Clear();
			twAni.ResetToBeginning();
			twAni.PlayForward();
			
			twAni.from=trFrom;
			twAni.to=trTo;
			twAni.delay =0.5f;
			
			haveShow = true;
		}
		
		SetUser(playerIndex);
	}

	/// <summary>
	/// Hide the specified ani.
	/// </summary>
	/// <param name="ani">If set to <c>true</c> ani.</param>
	public void Hide(bool ani){
		if(ani){
			twAni.ResetToBeginning();
			twAni.from=trTo;
			twAni.to=uiUserinfo.Self.transAniRoot[currPlayerIndex];
			
			twAni.delay =0f;
			
			twAni.PlayForward();
			twAni.onFinished.Clear();
			twAni.AddOnFinished(new EventDelegate(hide));
		}else{
			hide();
		}
		
		haveShow = false;
	}

	void hide(){
		gameObject.SetActive(false);
	}

	public void sm_userClick(){
		uiUserinfo.Self.ShowUserFrm(currPlayerIndex);
	}
}
