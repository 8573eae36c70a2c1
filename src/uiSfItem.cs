/*
 * Fills one player's row of the score panel. Init sets the nickname, hides every detail line and
 * colours the score label by whether index is the round's winner. ShowItem then reveals and fills
 * single detail lines, and ShowDefen animates the score with the numberAni coroutine. Awake must
 * run first, since it collects the two labels of each detail line into itemArr, which ShowItem
 * reads.
 */
using UnityEngine;
using System.Collections;

public class uiSfItem : MonoBehaviour {

	[SerializeField]
	UILabel lbNick;


	//第二行
	[SerializeField]
	GameObject[] objItem;

	[SerializeField]
	UILabel txtDefen;

	[SerializeField]
	UISprite imgDafei;

	[SerializeField]
	UILabel lbJiabei;

	//第三行
	[SerializeField]
	UILabel lbChenbao;

	/// <summary>
	/// Fixed at 8 rows, so objItem may hold at most 8 entries or Awake goes out of range;
	/// ShowItem's line indexes both arrays.
	/// </summary>
	UILabel[,] itemArr= new UILabel[8,2];

	void Awake(){
		Transform transtmp = null;
		for(int i=0;i<objItem.Length;i++){
			transtmp=objItem[i].transform;

			itemArr[i,0]=transtmp.FindChild("txt00").GetComponent<UILabel>();
			itemArr[i,1]=transtmp.FindChild("txt01").GetComponent<UILabel>();
		}
	}
	
	public void Init(SuanfenRet ret,int index){
		lbNick.text=ret.userNames[index];

		foreach(GameObject obj in objItem){
			obj.SetActive(false);
		}

		txtDefen.text=string.Empty;
		imgDafei.enabled=false;
		lbJiabei.gameObject.SetActive(false);
		
		Color topColor = Color.clear;
		Color bottomColor = Color.clear;
		Color txtColor = Color.clear;
		
		if(ret.WinnerIndex!=index){
			topColor=new Color32(255,255,255,255);
			txtColor=new Color32(255,255,255,255);
			bottomColor=new Color32(0,69,163,255);
		}else{
			topColor=new Color32(255,255,255,255);
			txtColor=new Color32(255,254,154,255);
			bottomColor=new Color32(255,111,0,255);
		}

		lbNick.color=new Color32(254,233,175,255);
		
		txtDefen.color = txtColor;
		txtDefen.gradientTop = topColor;
		txtDefen.gradientBottom = bottomColor;
		txtDefen.applyGradient = true;
	}
	
	public void ShowItem(string txt,string fen,int line,bool isWin){
		objItem[line].SetActive(true);
		Color topColor = Color.white;
		Color bottomColor = Color.black;
		Color txtColor = Color.white;
		
		if(!isWin){
			topColor=new Color32(255,255,255,255);
			txtColor=new Color32(255,255,255,255);
			bottomColor=new Color32(0,69,163,255);
		}else{
			topColor=new Color32(255,255,255,255);
			txtColor=new Color32(255,254,154,255);
			bottomColor=new Color32(255,111,0,255);
		}

		itemArr[line,0].text=txt;
		
		if(isWin){
			itemArr[line,1].text=fen;
		}else{
			itemArr[line,1].text=fen;
		}

		itemArr[line,0].color=new Color32(254,233,175,255);
		itemArr[line,1].color = txtColor;
		itemArr[line,1].gradientTop = topColor;
		itemArr[line,1].gradientBottom = bottomColor;
		itemArr[line,1].applyGradient = true;
	}

	public void ShowJiabei(int val){
		lbJiabei.gameObject.SetActive(true);
		lbJiabei.text=val.ToString()+ConstString.Constring.strLoginTip10+ConstString.Constring.strKaiShi;
	}

	/// <summary>
	/// Any value other than CHENBAO or FANCHENBAO leaves lbChenbao as it was.
	/// </summary>
	public void ShowBaohu(byte cbao){
		if(cbao==(byte)Baop.CHENBAO){
			lbChenbao.text=GameString.cnString.RET_CHENBAO;
			lbChenbao.gameObject.SetActive(true);
		}else if(cbao==(byte)Baop.FANCHENBAO){
			lbChenbao.text=GameString.cnString.RET_FANCHENBAO;
			lbChenbao.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the fengding.
	/// </summary>
	/// <param name="index">Index playerIndex</param>
	public void ShowFengding(int index){
	}

	public void ShowDafei(){
		imgDafei.enabled=true;
	}

	public void ShowChumen(string txt){
	}

	public void ShowPaixinfen(string txt){
	}
	
	/// <summary>
	/// Shows the defen.
	/// </summary>
	/// <param name="defen">Defen.</param>
	public void ShowDefen(long defen){
		// Zero and positive scores get "+"; the animation runs on the absolute value from 0, so
		// -305 shows "-" followed by the rolling digits of 305.
		string flg = "+";
		if(defen<0){
			flg= "-";
		}
		StartCoroutine(numberAni(txtDefen,0,System.Math.Abs(defen),flg,1f));
	}

	//-------------------- 数字动画 start
	IEnumerator numberAni(UILabel lable,long num1,long num2,string flg,float time){
		long endNum = num2;
		string lable_bstr= flg;
		float maxNumTime = 0.4f;
		bool bPlayer = false;
		string str1 = num1.ToString();
		string str2 = num2.ToString();
		int len1 = str1.Length;
		int len2 = str2.Length;
		string tmpstr = string.Empty;
		int len0;
		if(len1>len2){
			len0 = len1;
			for(int i=0;i< len0-len2;i++){
				tmpstr +="0";
			}
			str2 = tmpstr+str2;
		}else{
			len0 = len2;
			for(int i=0;i< len0-len1;i++){
				tmpstr +="0";
			}
			str1 = tmpstr+str1;
		}
		if(len0>0){
			time= time/len0;
		}
		else{
			time = 0.3f;
		}
	
		int[] bEachNum = new int[len0];
		int[] eEachNum = new int[len0];
		
		for(int i=0;i<len0;i++){
			bEachNum[i] = int.Parse(str1[i].ToString());
		}
		for(int i=0;i<len0;i++){
			eEachNum[i] = int.Parse(str2[i].ToString());
		}
		
		// Starts at the rightmost digit; reaching -1 ends the roll and shows endNum exactly.
		int currlen = len0-1;
		if(num1 !=num2){
			// When num1 equals num2, bPlayer stays false, so the loop only waits out time without
			// touching the label.
			bPlayer = true;
		}
		float passTime =0f;
		float smoothval =0;
		float midTime = Time.time;
		while(passTime < time)
		{
			passTime= Time.time - midTime;	
			if(bPlayer){
				string numStr = string.Empty;
				smoothval = passTime/ time;
				if (passTime < time){
					// For end digit 5 the value runs from 0 to 25; at t = 0.5 it is 12, shown as
					// 2.
					int p =  (int)Mathf.Lerp(bEachNum[currlen],eEachNum[currlen]+20,smoothval);
					p %= 10;
					if(p==0) p=1;
					int tmpnum = bEachNum[currlen];
					bEachNum[currlen] = p;
					for(int i=0;i<bEachNum.Length;i++){
						numStr += bEachNum[i];
					}					
					bEachNum[currlen] =tmpnum;
				}
				else{
					bEachNum[currlen] =eEachNum[currlen];
					currlen--;
					if(currlen<= -1){
						numStr = endNum.ToString();
						bPlayer = false;
					}else{
						passTime = 0f;
						midTime = Time.time;
						for(int i=0;i<bEachNum.Length;i++){
							numStr += bEachNum[i];
						}							
					}
					// The leftmost digit's slot uses maxNumTime instead of the per-digit share.
					if(currlen ==0) time = maxNumTime;
				}
				
				// Parsing drops the padding zeros, so 005 is shown as 5 while the upper digits are
				// still zero.
				long showNum = long.Parse(numStr);
				lable.text = lable_bstr + showNum.ToString();
				
			}		
			// Yielding a plain value waits one frame.
			yield return 2;
		}
		yield return 2;
	}
	//-------------------- 数字动画 end
}
