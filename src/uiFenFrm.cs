/*
 * Shows the end-of-round result panel. Awake gathers the tile objects under three containers. Show
 * either plays a new result through playAni or, given null, reopens the panel with its buttons at
 * once. playAni fills the hands, chipg and buhua tiles, then reveals each seat's lines (winner
 * first, one line at a time), the scores and any dafei marks. It then tells GameRun the scoring is
 * over and closes the panel after 3 s if it is still open; Hide plays the tween backward and
 * deactivates the panel when it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NDGame.Data;

public class uiFenFrm : MonoBehaviour
{
    #region Function from Unity

    void Awake()
    {
        objSelf = gameObject;
        twAni = GetComponent<TweenTransform>();
        twAni.enabled = false;

        // Children are looked up by the names "0", "1", up to childCount - 1, so each child must
        // be named by its index for the lookup to find it.
        int len = transBuhua.childCount;
        for (int i = 0; i < len; i++)
        {
            buhpai.Add(transBuhua.FindChild(i.ToString()).GetComponent<Majiang>());
        }

        len = transChipg.childCount;
        for (int i = 0; i < len; i++)
        {
            chipgpai.Add(transChipg.FindChild(i.ToString()).GetComponent<Majiang>());
        }

        len = transHands.childCount;
        for (int i = 0; i < len; i++)
        {
            handspai.Add(transHands.FindChild(i.ToString()).GetComponent<Majiang>());
        }

        objSelf.SetActive(false);
    }

    #endregion

    #region Function Public

    public void Hide()
    {
        // The callback is attached after reversing; it deactivates the panel when the reverse play
        // finishes.
        twAni.PlayReverse();
        twAni.onFinished.Clear();
        twAni.onFinished.Add(new EventDelegate(hide));
    }

    void hide()
    {
        objSelf.SetActive(false);
    }

    public void Show(SuanfenRet ret)
    {
        objSelf.SetActive(true);
        if (ret != null)
        {
            txtDijin.text = GameRun.Self.currDeskData.DeskDijin.ToString();
            for (int i = 0; i < itemArr.Length; i++)
            {
                itemArr[i].Init(ret, i);
            }
        }

        twAni.ResetToBeginning();
        twAni.enabled = true;
        // Clears any hide callback a previous Hide left behind, so finishing this forward play
        // does not deactivate the panel.
        twAni.onFinished.Clear();
        twAni.PlayForward();
        if (ret != null)
        {
            btnClose.SetActive(false);
            btnShared.SetActive(false);
            // Runs on UIManage.Self, so the sequence is tied to that object rather than to this
            // panel's active state.
            UIManage.Self.StartCoroutine(playAni(ret));
        }
        else
        {
            // With no result, the panel reopens showing what it last held, with both buttons
            // available at once.
            btnShared.SetActive(true);
            btnClose.SetActive(true);
        }
    }

    IEnumerator playAni(SuanfenRet ret)
    {
        txtHuName.text = ret.HuName;

        List<byte> laizi = GameRun.Self.currDeskData.LaiziArr;
        List<byte> gang = GameRun.Self.currDeskData.GangArr;
        int len = handspai.Count;
        for (int i = 0; i < len; i++)
        {
            // ret.hands, ret.cpg and ret.buhua are indexed by tile slot and must be at least as
            // long as the matching list; a value of 0 or less hides the slot.
            if (ret.hands[i] > 0)
            {
                handspai[i].gameObject.SetActive(true);
                handspai[i].PaiVal = ret.hands[i];
                handspai[i].SetLaizi(laizi, gang);
            }
            else
            {
                handspai[i].gameObject.SetActive(false);
            }
        }

        len = chipgpai.Count;
        for (int i = 0; i < len; i++)
        {
            if (ret.cpg[i] > 0)
            {
                // A cpg value of 100 shows the slot with TurnRound set and leaves its PaiVal
                // unchanged.
                if (ret.cpg[i] == 100)
                {
                    chipgpai[i].gameObject.SetActive(true);
                    chipgpai[i].TurnRound = true;
                }
                else
                {
                    chipgpai[i].gameObject.SetActive(true);
                    chipgpai[i].PaiVal = ret.cpg[i];
                    chipgpai[i].SetLaizi(laizi, gang);
                    chipgpai[i].TurnRound = false;
                }
            }
            else
            {
                chipgpai[i].gameObject.SetActive(false);
            }
        }

        len = buhpai.Count;
        for (int i = 0; i < len; i++)
        {
            if (ret.buhua[i] > 0)
            {
                buhpai[i].gameObject.SetActive(true);
                buhpai[i].PaiVal = ret.buhua[i];
                buhpai[i].SetLaizi(laizi, gang);
            }
            else
            {
                buhpai[i].gameObject.SetActive(false);
            }
        }

        float anitime = 0.2f;
        yield return new WaitForSeconds(0.5f);

        //先显示胡牌者
        int winIdx = ret.WinnerIndex;
        // The winner's lines appear one at a time, 0.2 s apart; empty lines are skipped but still
        // take their 0.2 s.
        for (int j = 0; j < ret.ani0[winIdx].Count; j++)
        {
            if (!ret.ani0[winIdx][j].Equals(string.Empty))
            {
                itemArr[winIdx].ShowItem(ret.ani0[winIdx][j], ret.ani1[winIdx][j], j,true);
            }
            yield return new WaitForSeconds(anitime);
        }

        // A JiaBeiVal above 1 for the winner is shown on the winner's item.
        if(GameRun.Self.currDeskData.JiaBeiVal[winIdx]>1)
        {
            itemArr[winIdx].ShowJiabei(GameRun.Self.currDeskData.JiaBeiVal[winIdx]);
        }

        // Every other seat shows all its lines at once, with 0.2 s between seats; this assumes
        // four seats in both itemArr and ret.
        for (int i = 0; i < 4; i++)
        {
            if (winIdx != i)
            {
                for (int j = 0; j < ret.ani0[i].Count; j++)
                {
                    if (!ret.ani0[i][j].Equals(string.Empty))
                    {
                        itemArr[i].ShowItem(ret.ani0[i][j], ret.ani1[i][j], j,false);
                    }
                }
                yield return new WaitForSeconds(anitime);
            }
        }

        for (int i = 0; i < 4; i++)
        {   
            // Scores for all four seats appear together after the lines.
            itemArr[i].ShowDefen(ret.defenlong[i]);
        }

        for (int i = 0; i < 4; i++)
        {
            // Only seats flagged in isdafei are marked, 0.2 s apart.
            if (ret.isdafei[i])
            {
                itemArr[i].ShowDafei();
                yield return new WaitForSeconds(anitime);
            }
        }
        // The buttons appear only after the whole sequence, so the panel cannot be closed
        // mid-animation.
        btnClose.SetActive(true);
        btnShared.SetActive(true);

        yield return new WaitForSeconds(3f);
        // Runs even if the panel was already closed; the close below only happens if the panel is
        // still open.
        GameRun.Self.G_SuanFenOver();

        if (objSelf.activeSelf)
        {
            sm_close_click();
        }
    }
    #endregion

    public void sm_close_click()
    {
        // Closing, by button or by playAni's timeout, also calls GameRun.showPay before the panel
        // folds.
        GameRun.Self.showPay();
        Hide();
    }
    public void sm_share_click()
    {
        // Shares through uiBtnFunction, which hides its own panel for the capture.
        uiBtnFunction.Self.sm_share_click();
    }
    #region Data Member

    GameObject objSelf;

    TweenTransform twAni;

    [SerializeField]
    UILabel txtDijin;

    [SerializeField]
    UILabel txtHuName;

    [SerializeField]
    uiSfItem[] itemArr;

    [SerializeField]
    GameObject btnClose;

    [SerializeField]
    GameObject btnShared;

    [SerializeField]
    Transform transChipg;
    [SerializeField]
    Transform transBuhua;
    [SerializeField]
    Transform transHands;

    /// <summary>
    /// Filled once in Awake in child-name order, so slot i matches index i of the result arrays.
    /// </summary>
    List<Majiang> handspai = new List<Majiang>();
    List<Majiang> chipgpai = new List<Majiang>();
    List<Majiang> buhpai = new List<Majiang>();

   
    #endregion
}
