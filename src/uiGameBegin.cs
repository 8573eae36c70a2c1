/*
 * Runs the round-start overlay. ShowReady shows it with only seat 0 filled and placeholders for
 * seats 1 to 3. Show fills those seats and runs playani, which fades in the backdrop, shows the
 * DeskDijin text, opens jiabeiFrm, labels the three seats with the highest m_Coin0 and starts a
 * type 5 countdown. That countdown's expiry calls HideJiabei. Hide fades the overlay out, starts
 * the DeskDijin fly animation and hands the seats back to uiUserinfo.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using ConstString;

public class uiGameBegin : MonoBehaviour
{

    static uiGameBegin self = null;
    public static uiGameBegin Self
    { get { return self; } }

    [SerializeField]
    uiUserItem[] userArr;

    [SerializeField]
    uiJiabeiFrm jiabeiFrm;


    [SerializeField]
    UISprite backColor;

    [SerializeField]
    GameObject[] bgArr;

    public void ShowReady()
    {
        // Does nothing if the overlay is already active, so repeated calls do not reset the seats.
        if (!gameObject.activeSelf)
        {
            UIManage.Self.GetFrm<UIFrmTips>().Hide();
            gameObject.SetActive(true);
            // Seat 0 is filled here; seats 1 to 3 are hidden in uiUserinfo and shown as
            // placeholders.
            byte myseatIdx = 0;
            for (byte i = 1; i < 4; i++)
            {
                uiUserinfo.Self.HideUser(i, false);
                bgArr[i].SetActive(true);
                userArr[i].Hide(false);
            }

            userArr[myseatIdx].SetUser(myseatIdx);
            userArr[myseatIdx].ShowUser(myseatIdx);

            foreach (UILabel label in pMoneyIndex)
            {
                label.gameObject.SetActive(false);
            }
        }
    }

    [SerializeField]
    UILabel[] pMoneyIndex;

    private void Awake()
    {
        if (self == null)
        {
            self = this;
        }
        // Sized to the normal screen plus 10 units in each dimension so the backdrop covers the
        // edges.
        backColor.width = UIFrmBase.normalScreenWidth + 10;
        backColor.height = UIFrmBase.normalScreenHeight + 10;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        for (int i = 1; i < 4; i++)
        {
            userArr[i].SetUser(i);
        }
        StartCoroutine(playani());
    }

    IEnumerator playani()
    {
        backColor.alpha = 0;
        // Fades the backdrop from 0 to 0.6 alpha over 0.5 s after a 0.5 s delay; from and to are
        // set again after Begin so the fade starts from 0.
        TweenAlpha tw = TweenAlpha.Begin(backColor.gameObject, 0.5f, 0.6f);
        tw.delay = 0.5f;
        tw.from = 0;
        tw.to = 0.6f;
        //显示底名字
        uiBtnFunction.Self.ShowDijin();


        //给出现的玩家添加头像
        for (int i = 1; i < 4; i++)
        {
            bgArr[i].SetActive(false);
            userArr[i].ShowUser(i);
        }
        yield return new WaitForSeconds(0.5f);

        jiabeiFrm.Show();

        List<tmpMoney> coins = new List<tmpMoney>();
        yield return new WaitForSeconds(0.5f);


        // Ranks all four seats by m_Coin0, highest first: coins 100, 300, 200 and 50 for seats 0
        // to 3 rank seats 1, 2 and 0 as 1 to 3, and seat 3 gets no label. List.Sort is not stable,
        // so equal coins have no fixed order.
        for (byte i = 0; i < 4; i++)
        {
            coins.Add(new tmpMoney(i, Desk.Players[i].m_Coin0));
        }
        coins.Sort((a, b) => { return b.coin.CompareTo(a.coin); });
        for (byte i = 0; i < 3; i++)
        {

            pMoneyIndex[coins[i].index].gameObject.SetActive(true);
            // First place uses strCaifuIndex and the others strCaifuIndex1, each formatted with
            // its rank number.
            if (i == 0)
                pMoneyIndex[coins[i].index].text = string.Format(Constring.strCaifuIndex, i + 1);
            else
                pMoneyIndex[coins[i].index].text = string.Format(Constring.strCaifuIndex1, i + 1);
            yield return new WaitForSeconds(0.2f);
        }

        // Raised countdown of type 5 for 3 s; its expiry calls HideJiabei.
        uiDaojishi.Self.ShowOper(5, 3, true);
    }

    public void Hide()
    {
        StartCoroutine(hideani());
    }

    IEnumerator hideani()
    {
        float time = 0.5f;
        TweenAlpha tw = TweenAlpha.Begin(backColor.gameObject, time, 0f);
        tw.delay = 0;

        uiBtnFunction.Self.ShowDijinAni();
        for (int i = 0; i < 4; i++)
        {
            userArr[i].Hide(true);
        }
        yield return new WaitForSeconds(time);
        // Waits for the 0.5 s fade before uiUserinfo shows all four seats and the overlay
        // deactivates.
        for (byte i = 0; i < 4; i++)
        {
            uiUserinfo.Self.ShowUserInfo(i);
        }
        gameObject.SetActive(false);

    }

    public void HideJiabei()
    {
        jiabeiFrm.Hide();
        uiDaojishi.Self.Hide();
    }

    /// <summary>
    /// Pairs a seat index with its coin count for sorting.
    /// </summary>
    public class tmpMoney
    {
        public int index;
        public long coin;
        public tmpMoney(int i, long c)
        {
            index = i;
            coin = c;
        }
    }
}
