/*
 * Plays a gift effect between two seats. Play maps the item id to a flying object and an effect in
 * objArr, scales the object up for 0.3s, then flies it from transSend to tRec. After 0.7s,
 * laterani shows the effect at the receiver along with a fading, rising score label. It then
 * either waits a fixed time or plays an eight-frame sprite-sheet animation before everything
 * hides.
 */
using UnityEngine;
using System.Collections;

public class uiUserEff : MonoBehaviour {

	[SerializeField]
	GameObject[] objArr;
	
	public Transform transRec;
	public Transform transSend;

	public UILabel piaofen;
	
	/// <summary>
	/// Plays the eff.
	/// </summary>
	/// <param name="tRec">T rec.</param>
	/// <param name="itemid">Itemid.</param>
	public void Play(Transform tRec,int itemid,UILabel meilFen){
		// Any other item id keeps obj at -1, so Play only hides.
		int obj=-1;
		int eff=2;
		bool isframe=true;
		Hide();
		if(itemid==(int)U_ITEM.CANDLE){
			obj=0;
			eff=2;
			isframe=false;
		}else if(itemid==(int)U_ITEM.KULOU){
			obj=1;
			eff=3;
		}else if(itemid==(int)U_ITEM.ROSE){
			obj=4;
			eff=5;
		}
		if(obj>-1){

			objArr[obj].SetActive(true);

			objArr[obj].transform.localPosition = Vector3.zero;

			objArr[obj].transform.localScale = new Vector3(0.1f,0.1f,0.1f);
			
			
			objArr[eff].transform.position=tRec.position;

			TweenScale.Begin(objArr[obj],0.3f, new Vector3(1f,1f,1f));
			
			TweenTransform tffly = TweenTransform.Begin(objArr[obj],0.4f,transSend,tRec);
			// The flight starts when the 0.3s scale ends and finishes at 0.7s, when laterani swaps
			// in the effect.
			tffly.delay = 0.3f;

			SoundHelper.Self.PlaySound("eMove");
			if(meilFen!=null){
				meilFen.gameObject.SetActive(false);
				meilFen.transform.localPosition = Vector3.zero;
				meilFen.alpha=1;
			}
			StartCoroutine(laterani(obj,eff,isframe,meilFen));
		}
	}
	
	IEnumerator laterani(int obj,int eff,bool isframe,UILabel meilFen){
		yield return new WaitForSeconds(0.7f);
		
		Hide();
		
		objArr[eff].SetActive(true);
		if(meilFen!=null){
			meilFen.gameObject.SetActive(true);
			TweenAlpha.Begin(meilFen.gameObject,1f,0);
			TweenPosition.Begin(meilFen.gameObject,1f,new Vector3(0,40,0));
		}



		if(!isframe){
			SoundHelper.Self.PlaySound("eFlower");

			yield return new WaitForSeconds(1f);
			
			Hide();
		}else{
			SoundHelper.Self.PlaySound("eEgg");

			//逐帧播放动画			
			UITexture anitexture = objArr[eff].GetComponentInChildren<UITexture>();
			// Eight frames of 0.15s each step uvRect across four quarter-width columns, first at y
			// 0.5 and then at y 1.
			int flame = 0;
			float x = 0;
			float y = 0.5f;
			while(flame<8){
				anitexture.uvRect = new Rect(x,y,0.25f,0.5f);
				
				flame++;
				if(flame==4){
					y=1f;
					x=0;
				}else{
					x+=0.25f;
				}
				yield return new WaitForSeconds(0.15f);
			}
			yield return new WaitForSeconds(0.3f);
			
			Hide();
		}
	}

	public void Hide(){
		foreach(GameObject obj in objArr){
			obj.SetActive(false);
		}

		piaofen.gameObject.SetActive(false);
	}
}
