/*
 * Win-result panel that hides itself on Awake. Show fills in the base stake, the win type and up
 * to five hand names with their fan, then starts numberAni. numberAni rolls the score label digit
 * by digit from 0 up to stake times wealth rate times fan times loser count.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class uiHuPai : MonoBehaviour
{
	#region Mono Field
	[SerializeField]
	private UILabel txtDijin;

	[SerializeField]
	private UILabel txtHuType;

	[SerializeField]
	private UILabel txtDefen;

	[SerializeField]
	private UILabel[] txtHuname = new UILabel[5];

	[SerializeField]
	private UILabel[] txtHufan = new UILabel[5];
	#endregion

	#region Private Field
	private GameObject objself;

	#endregion

	#region Mono Method
	void Awake()
	{
		objself = gameObject;
		Hide();
	}
	#endregion

	public void Hide()
	{
		objself.SetActive(false);
	}

	public void Show(GameHuRet ret)
	{
		objself.SetActive(true);
		txtDijin.text = ret.fangjiandijin.ToString();
		// More than one loser selects the zimo text; otherwise the dianpao text is used.
		txtHuType.text = ret.losecount > 1 ? GameString.cnString.RET_ZIMO : GameString.cnString.RET_DIANPAO;
		for (int i = 0; i < txtHuname.Length; i++)
		{
			// Rows beyond the supplied names and fan are blanked.
			txtHuname[i].text = i < ret.huname.Count ? ret.huname[i] : string.Empty;
			txtHufan[i].text = i < ret.hufanshu.Count ? ret.hufanshu[i] : string.Empty;
		}
		//每个输家付 底金*财富倍率*番数
		StartCoroutine(numberAni(txtDefen, 0, (long)ret.fangjiandijin * ret.caifubeilv * ret.winfan * ret.losecount, "+", 1f));
	}

	/// <summary>
	/// 抖动文字
	/// </summary>
	private IEnumerator numberAni(UILabel lable, long num1, long num2, string flg, float time)
	{
		//最终值
		long endNum = num2;
		string lable_bstr = flg;
		//最后一位结束时的后延时间
		float maxNumTime = 0.4f;
		//是否还需要继续计算
		bool bPlayer = false;
		string str1 = num1.ToString();
		string str2 = num2.ToString();
		int len1 = str1.Length;
		int len2 = str2.Length;
		string tmpstr = string.Empty;
		int len0;
		// The shorter string gets leading zeros, so 0 and 1200 become "0000" and "1200".
		if (len1 > len2)
		{
			len0 = len1;
			for (int i = 0; i < len0 - len2; i++)
			{
				tmpstr += "0";
			}
			str2 = tmpstr + str2;
		}
		else
		{
			len0 = len2;
			for (int i = 0; i < len0 - len1; i++)
			{
				tmpstr += "0";
			}
			str1 = tmpstr + str1;
		}
		if (len0 > 0)
		{
			// Each digit gets an equal share of the time: 1 second over 4 digits is 0.25 seconds
			// each.
			time = time / len0;
		}
		else
		{
			time = 0.3f;
		}
		//根据num1生成个位、十位、百位数的数组
		int[] bEachNum = new int[len0];
		//将num2的每一位存放到数组中
		int[] eEachNum = new int[len0];
		for (int i = 0; i < len0; i++)
		{
			bEachNum[i] = int.Parse(str1[i].ToString());
		}
		for (int i = 0; i < len0; i++)
		{
			eEachNum[i] = int.Parse(str2[i].ToString());
		}
		// Digits settle from the last (ones) position leftward; when num1 equals num2 the label is
		// never written and keeps its old text.
		int currlen = len0 - 1;
		if (num1 != num2)
		{
			bPlayer = true;
		}

		//播放时间
		float passTime = 0.0f;
		//当前值占总时间的百分比
		float smoothval = 0.0f;
		float midTime = Time.time;

		//passTime小于动画时间,继续运行
		while (passTime < time)
		{
			passTime = Time.time - midTime;
			if (bPlayer)
			{
				string numStr = string.Empty;
				//<------------------进行补间运算------------------->
				smoothval = passTime / time;
				if (passTime < time)
				{
					// Lerping toward target+20 and taking mod 10 spins the digit about two rounds;
					// a 0 is shown as 1 while spinning.
					int tmpval = (int)Mathf.Lerp(bEachNum[currlen], (eEachNum[currlen] + 20), smoothval);
					tmpval %= 10;
					if (tmpval == 0)
					{
						tmpval = 1;
					}
					int numTmp = bEachNum[currlen];
					bEachNum[currlen] = tmpval;
					for (int i = 0; i < bEachNum.Length; i++)
					{
						numStr += bEachNum[i];
					}
					bEachNum[currlen] = numTmp;
				}
				else
				{
					// When a digit's time ends it takes its final value, the timer restarts for
					// the next digit to the left, and the leftmost digit gets 0.4 seconds.
					bEachNum[currlen] = eEachNum[currlen];
					currlen--;
					if (currlen <= -1)
					{
						// After the leftmost digit the exact end value is shown; passTime is not
						// reset, so the loop ends.
						numStr = endNum.ToString();
						bPlayer = false;
					}
					else
					{
						passTime = 0.0f;
						midTime = Time.time;
						for (int i = 0; i < bEachNum.Length; i++)
						{
							numStr += bEachNum[i];
						}
					}
					if (currlen == 0)
					{
						time = maxNumTime;
					}
				}
				//<-----------------结束补间运算-------------------->
				long showNum = long.Parse(numStr);
				lable.text = lable_bstr + showNum;
			}
			yield return 2;
		}
		yield return 2;
	}
}
