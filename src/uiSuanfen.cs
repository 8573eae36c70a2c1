/*
 * Switches between the hu-pai and score panels. Showing a score result hides the hu-pai panel and
 * records that a score panel exists, after which the result-less overload can reopen it with null
 * or hide it.
 */
using UnityEngine;

public class uiSuanfen : MonoBehaviour {
	
	[SerializeField]
	uiHuPai huPaiFrm = null;

	[SerializeField]
	uiFenFrm suanFenFrm = null;
	bool haveSuanfenfrm=false;

	private static uiSuanfen self = null;
	public static uiSuanfen Self{
		get{return self;}
	}
	
	void Start () {
		if(self==null){
			self=this;
		}
	}

	void FindTransform(Transform[] tmp){
		for(int i=0;i<tmp.Length; i++) {
			tmp[i] = gameObject.transform.FindChild("user"+i).GetComponent<Transform>();
		}
	}

	public void ShowHupai(GameHuRet ret){
		huPaiFrm.Show(ret);
	}

	public void ShowSuanfen(SuanfenRet ret,bool vis){
		if(vis){
			suanFenFrm.Show(ret);
			huPaiFrm.Hide();
			haveSuanfenfrm =true;
		}else{
			suanFenFrm.Hide();
		}
	}
	public void ShowSuanfen(bool vis){
		// Does nothing before a result was shown.
		if(haveSuanfenfrm){
		if(vis){
			suanFenFrm.Show(null);
		}else{
			suanFenFrm.Hide();
		}
		}
	}
}
