/*
 * Scrolls queued text messages across a banner one at a time. AddMessage appends a message and
 * calls ShowMessage, which starts a scroll only from the idle or ready state. The finish callback
 * registered in Start on txtmsg's TweenPosition starts the next queued message, or clears the
 * banner when the queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class uiGameLaba : MonoBehaviour
{
    static uiGameLaba self = null;
    public static uiGameLaba Self
    {
        get { return self; }
    }

    [SerializeField]
    UILabel txtmsg;

    [SerializeField]
    UISprite backimg;

    /// <summary>
    /// 0 is idle with the backdrop off, 1 is ready to start the next message, and 2 is scrolling.
    /// </summary>
    int state;

    List<string> allmsg = new List<string>();

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        txtmsg.text = string.Empty;
        backimg.enabled = false;
        state = 0;
        TweenPosition tw = txtmsg.GetComponent<TweenPosition>();
        tw.onFinished.Add(new EventDelegate(onfinish));
    }

    public void ShowMessage()
    {
        // Coming from idle turns the backdrop on and falls through to start the message in the
        // same call; while a message is scrolling, new ones wait in allmsg.
        if (state == 0)
        {
            state = 1;
            backimg.enabled = true;
        }

        if (state == 1)
        {
            state = 2;
            string tmpmsg = allmsg[0];
            allmsg.RemoveAt(0);

            txtmsg.text = tmpmsg;

            txtmsg.transform.localPosition = new Vector3(240f, 0f, 0f);

            // Travel distance is the label width plus 480, from x 240 to -240 - width. At 0.02 s
            // per unit, a 120-wide label moves 600 units in 12 s.
            int len = txtmsg.width + 480;

            float gtime = len * 0.02f;

            TweenPosition.Begin(txtmsg.gameObject, gtime, new Vector3(-240f - txtmsg.width, 0f, 0f));
        }
    }

    void onfinish()
    {
        if (state == 2)
        {
            if (allmsg.Count > 0)
            {
                state = 1;
                ShowMessage();
            }
            else
            {
                backimg.enabled = false;
                txtmsg.text = string.Empty;
                state = 0;
            }
        }
    }

    public void AddMessage(string msg)
    {
        allmsg.Add(msg);
        ShowMessage();
    }
}
