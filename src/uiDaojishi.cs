/*
 * Runs an operation countdown. ShowOper starts a timer, FixedUpdate grows the cover bar with
 * elapsed time and pops the last few whole seconds, and on expiry it calls the handler chosen by
 * currOperType and hides itself. ShowOperAddTime can extend a running timer. In auto state every
 * countdown lasts 1 s and shows no digits. Two expiries of a type below 3 outside auto state
 * switch to auto state and show the in-game operation panel; setting IsAutoState resets that
 * count.
 */
using UnityEngine;
using NDGame.Data;

public class uiDaojishi : MonoBehaviour
{
    static uiDaojishi self = null;
    public bool IsAutoState
    {
        // Setting the state also clears outTimeCount, so the two-expiry count toward auto state
        // starts over.
        set { outTimeCount = 0; isAutoState = value; }
    }
    public static uiDaojishi Self
    {
        get { return self; }
    }

    [SerializeField]
    UISprite cover;
    [SerializeField]
    UILabel txtNum;
    [SerializeField]
    Transform root;



    //倒计时
    float expAniTime = 1f;

    GameObject objTxt;

    GameObject objself;

    bool isAutoState;
    /// <summary>
    /// Counts timed-out operations of a type below 3 since the last IsAutoState assignment.
    /// </summary>
    int outTimeCount;

    bool flgAni;

    float passTime;

    /// <summary>
    /// Last whole-second value that showed a digit, so each second pops only once.
    /// </summary>
    int lastLeftTime;

    [HideInInspector]
    public byte currOperType;

    private void Awake()
    {
        if (self == null)
        {
            self = this;
        }

        objself = gameObject;
        objTxt = txtNum.gameObject;

        // Hidden until the first ShowOper call.
        Hide();
    }

    public void ShowOper(byte oper, float tm)
    {
        ShowOper(oper, tm, false);
    }

    public void ShowOper(byte oper, float tm, bool up)
    {
        if (up)
        {
            // up raises the bar by 20 units; uiGameBegin passes true for its type 5 countdown.
            root.localPosition = new Vector3(-125f, 120f, 0);
        }
        else
        {
            root.localPosition = new Vector3(-125f, 100f, 0);
        }
       

        objself.SetActive(true);
        flgAni = true;
        objTxt.SetActive(false);
        // Outside auto state the caller's duration tm is used; in auto state the operation expires
        // after 1 s.
        if (!isAutoState)
        {
            expAniTime = tm;
        }
        else
        {
            expAniTime = 1f;
        }

        passTime = 0;

        lastLeftTime = 0;

        currOperType = oper;
    }


    public void ShowOperAddTime(float tm)
    {
        // Only extends a countdown that is still running; otherwise tm is ignored.
        if (flgAni)
        {
            expAniTime += tm;
        }
    }

    public void Hide()
    {
        objself.SetActive(false);
        flgAni = false;
    }


    void FixedUpdate()
    {
        if (flgAni)
        {
            // Inside FixedUpdate, Time.deltaTime is the fixed step, so passTime advances by that
            // step on each call.
            passTime += Time.deltaTime;

            if (passTime < expAniTime)
            {
                // Whole seconds left, truncated: with expAniTime 10 and passTime 6.3, nmTime is 3
                // and the digit shown is 4.
                int nmTime = (int)(expAniTime - passTime);
                // Bar width goes linearly from 8 to 190 as passTime goes from 0 to expAniTime.
                cover.width = (int)Mathf.Lerp(8f, 190f, passTime / expAniTime);

                // Digits appear only in the last five whole seconds, and never in auto state.
                if (nmTime < 5)
                {
                    if (!isAutoState)
                    {
                        if (lastLeftTime != nmTime)
                        {
                            txtNum.text = (nmTime + 1).ToString();
                            txtNum.alpha = 1;
                            objTxt.SetActive(true);
                            TweenScale.Begin(objTxt, 0.5f, new Vector3(2f, 2f, 2f));
                            TweenAlpha.Begin(objTxt, 0.5f, 0f);
                            SoundHelper.Self.PlaySound("second");
                            lastLeftTime = nmTime;
                        }
                    }
                }
            }
            else
            {
                switch (currOperType)
                {
                    case 1:
                        uiGameOper.Self.DaojishiOver();
                        PaiArr.ReColor();
                        break;
                    case 2:
                        GameRun.Self.DaojishiOver();
                        PaiArr.ReColor();
                        break;
                    case (byte)OperType.AUTO:
                        // For the AUTO type, a player not in NormalHall sends the begin message on
                        // Match desks always, and on DeskType 1 only when not the desk owner; the
                        // ready panel is shown in every case.
                        if (Desk.Players[0].State != (byte)UserState.NormalHall)
                        {
                            if (Desk.DeskType == (int)DeskType.Match)
                            {
                                MessageLogic.SendMsg_3_1((byte)GameHall.begin, 0, 0);
                            }
                            else if (Desk.DeskType == 1)
                            {
                                if (Desk.Owner != Desk.Players[0].Uid)
                                {
                                    MessageLogic.SendMsg_3_1((byte)GameHall.begin, 0, 0);
                                }
                            }
                        }
                        uiMainOper.Self.ShowGameOper((byte)GameFrom.ready);
                        break;
                    case 5:
                        uiGameBegin.Self.HideJiabei();
                        break;
                }

                if (!isAutoState)
                {
                    // Only types below 3 count as timeouts; the second one switches to auto state.
                    if (currOperType < 3)
                    {
                        outTimeCount++;
                        if (outTimeCount > 1)
                        {
                            uiMainOper.Self.ShowGameOper((byte)GameFrom.gaming);
                            isAutoState = true;
                        }
                    }
                }
                // Hide clears flgAni, so expiry handling runs once per ShowOper.
                Hide();
            }
        }
    }
}
