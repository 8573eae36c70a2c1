/*
 * Controls the in-game menu panel: ShowGameOper picks which entries of btnArr are visible for the
 * ready, start or gaming phase and the desk type. The click handlers reset the game through
 * GameRun.G_Init, switch uiGameBegin to its ready view and send hall or desk messages chosen by
 * the state of Desk.Players[0]. haveClickJixu carries a continue click into the next ready menu,
 * where an automatic begin and desk change replace that menu. The handlers end in Hide, which also
 * closes the uiDaojishi countdown.
 */
using UnityEngine;

public class uiMainOper : MonoBehaviour {
		
	/// <summary>
	/// Set only by sm_Ready_Click; GameBegin and the start-phase menu clear it, so it lasts at most
	/// until the next ready menu.
	/// </summary>
	bool haveClickJixu=false;

	[SerializeField]
	GameObject[] btnArr;

	[SerializeField]
	UILabel btnTxtArr = null;

	GameObject objSelf;
		
	/// <summary>
	/// Holds the first instance whose Awake runs; later instances still work but are not reachable
	/// through Self.
	/// </summary>
	private static uiMainOper self =null;
	public static uiMainOper Self{
		get{
			return self;
		}
	}

	void Awake(){	
		if(self==null){
			self=this;
		}
		
		// objSelf must be cached before Hide, which deactivates through it; the panel therefore
		// starts hidden.
		objSelf = gameObject;

		Hide();
	}

	//游戏开始，隐藏菜单
	public void GameBegin(){
		haveClickJixu=false;
		Hide();
	}

	//显示菜单
	public void ShowGameOper(byte type){
		// The panel is activated before the login check; when m_LoginState is not 3, the final
		// else hides it again.
		objSelf.SetActive(true);	
		if(MessageLogic.m_LoginState==3){
			if(type==(byte)GameFrom.ready){	//准备菜单
				//"马上开始"按钮: btnArr[0]
				//"开始游戏"按钮: btnArr[5]
				//"继续游戏"按钮: btnArr[6]
				
				if(Desk.DeskType == (byte)DeskType.XinShou){	//当前在新手场
					if(GameRun.Self.currDeskData.CurrGameState==(byte)GameState.Play){		//游戏已经开始  隐藏所有游戏菜单按钮
						return;
					}

					btnArr[0].SetActive(false);
					btnArr[5].SetActive(true);
					btnArr[6].SetActive(false);
				}
				else{
					// A continue click from the previous round skips this menu: sm_Begin_Click
					// runs and hides the panel, then OnLeaveDesk shows the ready view again and
					// sends GameHall.change.
					if(haveClickJixu){
						sm_Begin_Click();
						OnLeaveDesk();				
						return;
					}

					if(GameRun.Self.currDeskData.CurrGameState==(byte)GameState.Play){		//游戏已经开始  隐藏所有游戏菜单按钮
						return;
					}


					btnArr[0].SetActive(true);
					btnArr[5].SetActive(false);
					btnArr[6].SetActive(false);
				}
				
				btnArr[1].SetActive(false);
				btnArr[2].SetActive(false);
				btnArr[3].SetActive(false);
				btnArr[4].SetActive(false);
				btnArr[7].SetActive(true);

			}else if(type == (byte)GameFrom.start){		//游戏开始的菜单				
				
				//"退出游戏"按钮: btnArr[1]
				//"继续游戏"按钮: btnArr[2]
				//"快冲"按钮: btnArr[3]
				//"开启托管"按钮: btnArr[4]

				if(Desk.DeskType == (byte)DeskType.XinShou){
					btnTxtArr.text = GameString.cnString.btn_QuitDesk;
				}else{
					btnTxtArr.text = GameString.cnString.btn_ChangeDesk;
				}
					
				btnArr[0].SetActive(false);
				btnArr[1].SetActive(true);
				btnArr[2].SetActive(true);
				btnArr[3].SetActive(false);
				btnArr[4].SetActive(false);
				btnArr[5].SetActive(false);
				btnArr[6].SetActive(false);
				btnArr[7].SetActive(true);

				// Cleared here so that only a continue click made after this start menu can
				// trigger the automatic path.
				haveClickJixu = false;

				//如果是友谊场或不是房主，则开始倒计时自动取消托管
				if(Desk.DeskType==(byte)DeskType.Match || Desk.Owner != Desk.Players[0].Uid){
					uiDaojishi.Self.ShowOper((byte)OperType.AUTO,10f);
				}

			}else if(type == (byte)GameFrom.gaming){
				//"快冲"按钮: btnArr[3]
				//"开启托管"按钮: btnArr[4]

				btnArr[0].SetActive(false);
				// The gaming phase sets entries 0 to 6 only; entry 7 keeps whatever state the
				// previous phase left.
				btnArr[1].SetActive(false);
				btnArr[2].SetActive(false);
				btnArr[3].SetActive(true);
				btnArr[4].SetActive(false);
				btnArr[5].SetActive(false);
				btnArr[6].SetActive(false);
			}
		}else{
			Hide();
		}
	}

	//隐藏菜单
	public void Hide(){
		// Self can still be null when this runs from Awake before uiDaojishi has registered
		// itself.
		if(uiDaojishi.Self!=null){
			uiDaojishi.Self.Hide();
			uiDaojishi.Self.IsAutoState=false;
		}	
		
		objSelf.SetActive(false);
	} 

	/// <summary>
	/// Unlike Hide, leaves the countdown panel visible and only clears its auto flag.
	/// </summary>
	public void HideSelf(){
		if(uiDaojishi.Self!=null){
			uiDaojishi.Self.IsAutoState=false;
		}	
		
		objSelf.SetActive(false);
	} 

	//点击分享按钮
	public void sm_share_click(){
	
		uiBtnFunction.Self.sm_share_click();
		velnetraTalkingData.Self.SetUserEvent(UserWant.Game,Desk.Players[0],null,"Game click_share");
	}

	//点击快冲按钮
	public void sm_kuaichong_click(){
		UIManage.Self.GetFrm<UIFrmPayOne>().Show(Desk.Players[0],currFrom:3,Room.GetRoomTypeByRoomIndex(Room.currRoomInfo.roomIndex));
	}

	void OnLeaveDesk(){
		uiGameBegin.Self.ShowReady();
		MessageLogic.SendMsg_3_1((byte)GameHall.change,0,0);
	}

	//点击"马上开始"按钮
	public void sm_Begin_Click(){
		velnetraTalkingData.Self.SetUserEvent(UserWant.Game,Desk.Players[0],null,"Game click_Gamestart");
		// Outside login state 3 nothing is sent and the panel just hides. From NormalHall a change
		// is sent and while Playing nothing is sent. In any other state, Match desks send ready,
		// and other desks send begin and light, then show the no-leave tip or leave the game view.
		if(MessageLogic.m_LoginState==3){
			GameRun.Self.G_Init(true);
			uiGameBegin.Self.ShowReady();

			if(Desk.Players[0].State==(byte)UserState.NormalHall){	//进入该房间
				MessageLogic.SendMsg_3_1((byte)GameHall.change,0,0);
			}else if(Desk.Players[0].State!=(byte)UserState.Playing){
				if(Desk.DeskType == (byte)DeskType.Match){//发送游戏准备
					GameMsg.Self.SendMsg_4_1(true);
				}else{//离开牌桌到大厅
					MessageLogic.SendMsg_3_1((byte)GameHall.begin,0,0);
					MessageLogic.SendMsg_2_11((byte)DeskMSG.light,Room.currRoomInfo.roomIndex,0,0,0,0);
					if(MessageLogic.IsInGameing){
						UIManage.Self.GetFrm<UIFrmGirlTips>().Show(UIType.Tips,ConstString.Constring.strNoLeave,1);
					}else{	
						UIManage.Self.LeaveGame();
					}
				}
			}
		}

		Hide();
	}

	//点击"继续游戏"按钮
	public void sm_Ready_Click(){
		velnetraTalkingData.Self.SetUserEvent(UserWant.Game,Desk.Players[0],null,"Game click_GoOnGame");

		
		if(MessageLogic.m_LoginState==3){
			
			haveClickJixu=true;
			GameRun.Self.G_Init(true);
			uiGameBegin.Self.ShowReady();

			if(Desk.Players[0].State==(byte)UserState.NormalHall){	//进入该房间
				MessageLogic.SendMsg_3_1((byte)GameHall.change,0,0);
			}else if(Desk.Players[0].State!=(byte)UserState.Playing){//发送游戏准备
				GameMsg.Self.SendMsg_4_1(true);
			}
		}

		Hide();
	}

	//点击"退出游戏"按钮
	public void sm_Leave_Click(){
		
		// Any state other than NormalHall sends GameHall.begin, followed by change on Match desks
		// or DeskMSG.light elsewhere; NormalHall sends only change.
		velnetraTalkingData.Self.SetUserEvent(UserWant.Game,Desk.Players[0],null,"Game click_ChangeDesk");

		if(MessageLogic.m_LoginState==3){
			GameRun.Self.G_Init(true);
			uiGameBegin.Self.ShowReady();
			
			if(Desk.Players[0].State!=(byte)UserState.NormalHall){	
				MessageLogic.SendMsg_3_1((byte)GameHall.begin,0,0);
				if(Desk.DeskType == (byte)DeskType.Match){
					MessageLogic.SendMsg_3_1((byte)GameHall.change,0,0);
				}else{
					MessageLogic.SendMsg_2_11((byte)DeskMSG.light,Room.currRoomInfo.roomIndex,0,0,0,0);
				}

			}else if(Desk.Players[0].State==(byte)UserState.NormalHall){
				MessageLogic.SendMsg_3_1((byte)GameHall.change,0,0);
			}
		}

		Hide();
	}

	//取消托管
	public void sm_UnAuto_Click(){
		HideSelf();
	}
		
	

	//返回大厅
	public void sm_back_click(){
		velnetraTalkingData.Self.SetUserEvent(UserWant.Game,Desk.Players[0],null,"Game click_GoBackHall");

		// Every branch leaves the game view; only the Playing state first sends
		// SendMsg_4_1(false).
		if(Desk.Players[0].State==(byte)UserState.NormalHall){	
			UIManage.Self.LeaveGame();


		}else if(Desk.Players[0].State!=(byte)UserState.Playing){
			UIManage.Self.LeaveGame();
		}else{
			GameMsg.Self.SendMsg_4_1(false);
			UIManage.Self.LeaveGame();
		}

		Hide();
	}
}
