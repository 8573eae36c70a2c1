/*
 * Singleton that shows the current laizi tile. Start registers it and hides it; Show activates it
 * and sets the tile to the first value in lzArr, marking it through SetLaizi.
 */
using UnityEngine;
using System.Collections.Generic;

public class uiLaizi : MonoBehaviour
{
	#region Mono Field
	[SerializeField]
	private Majiang laizi;
	#endregion

	#region Singleton
	private static uiLaizi self = null;

	public static uiLaizi Self
	{
		get { return uiLaizi.self; }
	}
	#endregion

	#region Mono Method
	// Use this for initialization
	void Start()
	{
		if (uiLaizi.self == null)
			uiLaizi.self = this;
		Init();
	}
	#endregion

	public void Init()
	{
		gameObject.SetActive(false);
	}

	public void Show(List<byte> lzArr, List<byte> gangArr)
	{
		gameObject.SetActive(true);
		// lzArr must hold at least one value.
		laizi.PaiVal = lzArr[0];
		laizi.SetLaizi(lzArr, gangArr);
	}
}
