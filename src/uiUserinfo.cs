/*
 * Drives the per-seat overlays on the game table for four seats, indexed 0 to 3: player badges,
 * multiplier labels, Hua counts, floating score changes and a voice indicator. The first instance
 * becomes the static Self. Animated paths run as coroutines that end in the same state as the Re*
 * methods, which set that final state at once. Player detail requests go on to the attached
 * uiUserfrm.
 */
using UnityEngine;
using System.Collections;
public class uiUserinfo : MonoBehaviour
{
    [SerializeField]
    private uiUserItem[] userArr;
    [SerializeField]
    private uiFenItem[] userPiaofen;
    [SerializeField]
    private UILabel[] jiabeiArr;
    [SerializeField]
    private UILabel[] dingQueArr;
    [SerializeField]
    private TweenTransform[] queTAni;//定缺动画
    [SerializeField]
    private Majiang[] quePai;
    [SerializeField]
    private UILabel[] naoNum;
    [SerializeField]
    private UILabel[] jiabeiEff;
    [SerializeField]
    private TweenTransform[] twJiabei;
    [SerializeField]
    private uiUserfrm userFrm;
    public Transform[] transAniRoot; 
    [SerializeField]
    private GameObject[] labas;

    private static uiUserinfo self = null;
    public static uiUserinfo Self
    {
        get
        {
            return self;
        }
    }
    void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        // Init and Hide leave all overlays and badges inactive until game events show them.
        Init();
        Hide();
    }
    public void ShowUserInfo(byte playerIdx)
    {
        userArr[playerIdx].ShowUser(playerIdx);
        labas[playerIdx].SetActive(false);
    }
    /// <summary>
    /// Redraws all four seat badges; every per-seat loop here assumes exactly four entries in each
    /// array.
    /// </summary>
    public void Reconnect()
    {
        for (int i = 0; i < 4; i++)
        {
            userArr[i].ShowUser(i);
        }
    }
    /// <summary>
    /// 初始化界面
    /// </summary>
    public void Init()
    {
        foreach (UILabel lb in jiabeiArr)
        {
            lb.gameObject.SetActive(false);
        }
        foreach (UILabel lb in dingQueArr)
        {
            lb.gameObject.SetActive(false);
        }
        foreach (TweenTransform twani in queTAni)
        {
            twani.gameObject.SetActive(false);
        }
        foreach (TweenTransform twani in twJiabei)
        {
            twani.gameObject.SetActive(false);
        }
        foreach (uiUserItem up in userArr)
        {
            up.Hide(false);
        }
        foreach (GameObject labaval in labas)
        {
            labaval.SetActive(false);
        }
    }
    #region 加倍
    public void ShowUserBei(int[] bei)
    {
        StartCoroutine(playJiabeiAni(bei));
    }
    /// <summary>
    /// Plays all four multiplier tweens forward, holds 2 s, plays them in reverse, then waits 0.3 s
    /// for the reverse before swapping in the static labels. bei needs at least four values.
    /// </summary>
    IEnumerator playJiabeiAni(int[] bei)
    {
        for (int i = 0; i < 4; i++)
        {
            twJiabei[i].gameObject.SetActive(true);
            jiabeiEff[i].text = bei[i].ToString() + " " + ConstString.Constring.strLoginTip10 + ConstString.Constring.strKaiShi;
            twJiabei[i].PlayForward();
        }
        yield return new WaitForSeconds(2f);
        for (int i = 0; i < 4; i++)
        {
            twJiabei[i].PlayReverse();
        }
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < 4; i++)
        {
            twJiabei[i].gameObject.SetActive(false);
            jiabeiArr[i].text = bei[i].ToString() + " " + ConstString.Constring.strLoginTip10;
            jiabeiArr[i].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Gives the final state of playJiabeiAni without any animation.
    /// </summary>
    public void ReShowUserBei(int[] bei)
    {
        for (int i = 0; i < 4; i++)
        {
            twJiabei[i].gameObject.SetActive(false);
            jiabeiArr[i].text = bei[i].ToString() + " " + ConstString.Constring.strLoginTip10;
            jiabeiArr[i].gameObject.SetActive(true);
        }
    }
    #endregion
    #region 定缺
    public void ShowHuaNum(byte[] arr)
    {
        StartCoroutine(showHuaNum(arr));
    }
    public void ShowHuaNum(byte playerIndex)
    {
        StartCoroutine(showHuaNum(playerIndex));
    }
    /// <summary>
    /// Reads the count from the desk data before the 0.3 s delay, so a later change within that
    /// delay is not shown.
    /// </summary>
    IEnumerator showHuaNum(byte playerIndex)
    {
        byte naonum = GameRun.Self.currDeskData.huaNum[playerIndex];
        yield return new WaitForSeconds(0.3f);
        queTAni[playerIndex].gameObject.SetActive(false);
        dingQueArr[playerIndex].text = naonum.ToString() + GameString.cnString.Tp_Hua;
        dingQueArr[playerIndex].gameObject.SetActive(true);
    }
    IEnumerator showHuaNum(byte[] arr)
    {
        yield return new WaitForSeconds(0.3f);
        ReShowShowHuaNum(arr);
    }
    public void ReShowShowHuaNum(byte[] arr)
    {
        for (int i = 0; i < 4; i++)
        {
            queTAni[i].gameObject.SetActive(false);
            dingQueArr[i].text = arr[i] + GameString.cnString.Tp_Hua;
            dingQueArr[i].gameObject.SetActive(true);
        }
    }
    #endregion

    public void SetUserInfo(byte playerIdx)
    {
        userArr[playerIdx].SetUser(playerIdx);
    }

    public void ShowUserFrm(int pindex)
    {
        userFrm.ShowPlayer(pindex);
    }

    public void Hide()
    {
        foreach (uiUserItem up in userArr)
        {
            up.Hide(false);
        }
    }

    public void HideUser(byte playerIdx)
    {
        userArr[playerIdx].Hide(false);
    }
	
	public void HideUser(byte playerIdx, bool isAni)
    {
        userArr[playerIdx].Hide(isAni);
    }
    /// <summary>
    /// 显示杠分
    /// </summary>
    /// <param name="playerIndex"></param>
    /// <param name="oper"></param>
    /// <param name="gangbei"></param>
    public void ShowGangfen(byte playerIndex, PaiOper oper, byte gangbei)
    {
        if (oper == PaiOper.OPER_AGANG || oper == PaiOper.OPER_BGANG || oper == PaiOper.OPER_MGANG)
        {
            byte gang = (byte)(gangbei & 0x0F);
            DeskData ds = GameRun.Self.currDeskData;
            if (gang > 0)
            {
                long val = 0;
                long addfenvalue = 0;
                byte otherindex = 0x0A;
                // val is the amount each payer loses; a DeskDijin of 10 and a multiple of 2 give
                // 20.
                val = ds.DeskDijin * gang;
                if (oper == PaiOper.OPER_MGANG)
                {
                    otherindex = (byte)(gangbei >> 4);
                }
                else
                {
                    // 5 marks the case where every other seat pays.
                    otherindex = 5;//对所有的用户减
                }
                if (otherindex == 5)
                {
                    // Seats that have already won (HaveHupai) are skipped. With val 20 and three
                    // payers the winner shows +60; with one of them already won, +40.
                    for (int i = 0; i < 4; i++)
                    {
                        if (i == playerIndex)
                            continue;
                        if (ds.HaveHupai[i])
                        {
                            continue;
                        }
                        userPiaofen[i].Show("- " + val);
                        addfenvalue += val;
                    }
                    userPiaofen[playerIndex].Show("+ " + addfenvalue);
                }
                else
                {
                    // For OPER_MGANG, gangbei 0x23 gives multiple 3 and site id 2, which is mapped
                    // to a player index here.
                    byte tmpindex = Desk.GetPlayerIndexBySiteId(otherindex);
                    userPiaofen[tmpindex].Show("- " + val);
                    userPiaofen[playerIndex].Show("+ " + val);
                }
            }
        }
    }
    /// <summary>
    /// 播放语音
    /// </summary>
    /// <param name="site"></param>
	public void ShowYuYin(int site)
	{
        StartCoroutine(showyuyin(site));
	}
    /// <summary>
    /// The voice indicator for the seat shows for 3 seconds; a second call in that time hides it
    /// when the first call's timer ends.
    /// </summary>
    private IEnumerator showyuyin(int site)
    {
        labas[site].SetActive(true);
        yield return new WaitForSeconds(3f); 
        labas[site].SetActive(false);
    }
}
