/*
 * Drives the in-game function bar: a slide-out panel toggled by one button, the DeskDijin display,
 * a clock, and handlers for leaving, paying, the 3D toggle, the score record and screenshots. Hide
 * and Show move transOther and rotate icoBtnFun together. isHideState makes each of them do
 * nothing when the panel is already in that state. uiGameBegin calls ShowDijin when its intro
 * starts and ShowDijinAni when it ends, so the value text appears, flies to transEnd and is then
 * replaced by the scaled-in txtCurrShow. Screenshot coroutines hide the panel for the capture,
 * wait for the file, then pass its path to a static Java method.
 */
using System;
using UnityEngine;
using ConstString;
using NDGame.Data;

public class uiBtnFunction : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Start; later instances leave it unchanged, so Self keeps
    /// pointing at the first one.
    /// </summary>
    static uiBtnFunction self = null;
    public static uiBtnFunction Self
    {
        get { return self; }
    }

    /// <summary>
    /// Local position that Hide tweens transOther to; Show uses a fixed position instead.
    /// </summary>
    [SerializeField]
    Vector3 hidePos = Vector3.zero;

    [SerializeField]
    GameObject icoBtnFun;
    [SerializeField]
    GameObject transOther;

    [SerializeField]
    UILabel[] shareText;
    [SerializeField]
    GameObject ShareIcon;

    [SerializeField]
    UILabel txtAni;
    [SerializeField]
    UILabel txtCurrShow;
    [SerializeField]
    Transform transEnd;

    /// <summary>
    /// True once Hide has started its tweens; it starts false, so the first Hide, called from Init,
    /// always runs them.
    /// </summary>
    bool isHideState;

    /// <summary>
    /// Set while a Screenshot coroutine is capturing, so further screenshot or share clicks return
    /// at once until it ends.
    /// </summary>
    bool isOnclick;

    /// <summary>
    /// Set before the first share-text fetch, so the fetch is tried at most once even if it returns
    /// nothing.
    /// </summary>
    bool haveInitStr;

    float ani_time = 0.2f;

    void Start()
    {
        if (self == null)
        {
            self = this;
        }
        Init();

        // ShareIcon is only switched on by Screenshot during a capture.
        ShareIcon.SetActive(false);
    }

    public void Init()
    {
        // Chooses the pay button sprite from the seat-0 player's VipLevel: above 0 gives one
        // sprite, 0 or below gives the other.
        if (Desk.Players[0].VipLevel > 0)
        {
            imgPay.spriteName = "pay_1";
        }
        else
        {
            imgPay.spriteName = "pay_2";
        }

        //底名字动画默认不设置可见，等开始显示
        txtAni.gameObject.SetActive(false);

        //设置底名字默认不可见
        txtCurrShow.gameObject.SetActive(false);

        // Folds the panel on every Init; if it is already folded, this does nothing.
        Hide();
    }

    public void ReShow()
    {
        // Init hides both labels first, so ReShow then brings back only txtCurrShow at full size
        // with the current DeskDijin, skipping the fly-in animation.
        Init();
        txtCurrShow.text = GameRun.Self.currDeskData.DeskDijin.ToString();
        txtCurrShow.gameObject.SetActive(true);
        txtCurrShow.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    /// <summary>
    /// 显示底名字
    /// </summary>
    public void ShowDijin()
    {
        //底名字
        int num = GameRun.Self.currDeskData.DeskDijin;

        //底名字动画先显示
        txtAni.gameObject.SetActive(true);
        txtAni.text = string.Format(Constring.strcurrDiJin, num);
        // Start point of the fly-in; playani later tweens txtAni from here to transEnd.
        txtAni.transform.localPosition = new Vector3(0f, -122f, 0f);
        txtAni.transform.localScale = new Vector3(1f, 1f, 1f);

        txtCurrShow.text = num.ToString();
        // txtCurrShow stays hidden until playani reveals it, so the value is not shown twice at
        // once.
        txtCurrShow.gameObject.SetActive(false);
    }

    /// <summary>
    /// 播放底名字动画
    /// </summary>
    public void ShowDijinAni()
    {
        StartCoroutine(playani());
    }

    System.Collections.IEnumerator playani()
    {
        // The 0.4 s move finishes inside the 0.5 s wait below, so txtAni is hidden only after it
        // has reached transEnd.
        TweenTransform.Begin(txtAni.gameObject, 0.4f, transEnd);


        yield return new WaitForSeconds(0.5f);
        txtAni.gameObject.SetActive(false);
        //设置底名字可见
        txtCurrShow.gameObject.SetActive(true);
        // Starting at 0.01 scale makes the tween below grow the label from almost nothing to full
        // size over 0.3 s.
        txtCurrShow.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        TweenScale.Begin(txtCurrShow.gameObject, 0.3f, new Vector3(1f, 1f, 1f));

    }

    public void Hide()
    {
        if (!isHideState)
        {
            TweenPosition.Begin(transOther, ani_time, hidePos);
            // Icon rotation pairs with the panel position: 270 degrees when folded, 90 when open.
            TweenRotation.Begin(icoBtnFun, ani_time, Quaternion.Euler(0, 0, 270));
            isHideState = true;
        }
    }

    public void Show()
    {
        if (isHideState)
        {
            // The open position is fixed here rather than serialized like hidePos.
            TweenPosition.Begin(transOther, ani_time, new Vector3(-36, -22.5f, 0));
            TweenRotation.Begin(icoBtnFun, ani_time, Quaternion.Euler(0, 0, 90));
            isHideState = false;
        }
    }

    public void sm_btnFun_click()
    {
        if (isHideState)
        {
            Show();            
        }
        else
        {
            Hide();
        }
    }

    public void sm_btnBack_click()
    {
        // The click is recorded through velnetraTalkingData before any branch, so it is logged
        // whether or not leaving is allowed.
        velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game click_LeaveGame");
        // While MessageLogic.IsInGameing is true, leaving is refused with a tip and the panel just
        // folds.
        if (MessageLogic.IsInGameing)
        {
            UIManage.Self.GetFrm<UIFrmGirlTips>().Show(2, Constring.strNoLeave, 1);
            Hide();
        }
        else
        {
            Hide();
            // Only a seat-0 player whose State is Playing sends SendMsg_4_1(false) before
            // LeaveGame; NormalHall and every other state leave directly.
            if (Desk.Players[0].State == (byte)UserState.NormalHall)
            {
                UIManage.Self.LeaveGame();
            }
            else if (Desk.Players[0].State != (byte)UserState.Playing)
            {
                UIManage.Self.LeaveGame();
            }
            else
            {
                GameMsg.Self.SendMsg_4_1(false);
                UIManage.Self.LeaveGame();
            }
        }
    }

    [SerializeField]
    UILabel timelb;
    [SerializeField]
    UISprite imgPay;
    /// <summary>
    /// Starts at 5 and only grows, so the check in Update holds from the first frame on and the
    /// clock label is rewritten every frame with the local hours and minutes.
    /// </summary>
    float timetick = 5;
    void Update()
    {
        timetick += Time.deltaTime;
        if (timetick > 5)
        {
            timelb.text = System.DateTime.Now.ToString("HH:mm");
        }
    }

    public void sm_kchong_click()
    {
        // Opens the pay frame for seat 0 with the first entry of Room.RoomList.
        UIManage.Self.GetFrm<UIFrmPayOne>().Show(Desk.Players[0], 3, Room.RoomList[0]);
    }


    /// <summary>
    /// Holds the 3D state after the last click; sm_3d_click passes the value from before toggling,
    /// so the first click sends false.
    /// </summary>
    bool flg3dAni = false;

    [SerializeField]
    GameObject lb3dAni;
    public void sm_3d_click()
    {

        velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game click_3D");

        GameRun.Self.G_Open3DAni(flg3dAni);
        flg3dAni = !flg3dAni;

        // Label colour follows the toggled flag: white when true, the tone (255, 253, 98) when
        // false.
        if (flg3dAni)
        {
            TweenColor.Begin(lb3dAni, 0.1f, new Color32(255, 255, 255, 255));
        }
        else
        {
            TweenColor.Begin(lb3dAni, 0.1f, new Color32(255, 253, 98, 255));
        }
    }

    public void sm_pic_click()
    {
        velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game click_Screenshot");
        StartCoroutine(Screenshot(false));
    }

    /// <summary>
    /// Also called by uiFenFrm's share button; passes true so the capture goes to the Java
    /// CaptureScreenshot method instead of printScreen.
    /// </summary>
    public void sm_share_click()
    {
        StartCoroutine(Screenshot(true));
    }

    System.Collections.IEnumerator pcScreenshot(bool isshare)
    {
        Application.CaptureScreenshot(DateTime.Now.ToString("tmp"));

        yield return new WaitForEndOfFrame();
        Debug.LogError(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
    }
    public void sm_zhanji_click()
    {
        velnetraTalkingData.Self.SetUserEvent(UserWant.Game, Desk.Players[0], null, "Game click_ZhanJi");
        uiSuanfen.Self.ShowSuanfen(true);
    }

    public void sm_duanyu()
    {

    }

    /// <summary>
    /// Asks the Java class named by HallConfig.packageName for its share string and splits it on
    /// '|'; returns null when the class cannot be resolved or the call throws.
    /// </summary>
    string[] getShareString()
    {
        using (var jc = new AndroidJavaClass(HallConfig.packageName))
        {

            IntPtr rawClass = jc.GetRawClass();
            // A zero raw class pointer means the Java class was not found.
            if (rawClass.ToInt32() == 0)
            {
                return null;
            }
            try
            {
                return jc.CallStatic<string>("getShareString").Split(new char[] { '|' });
            }
            catch (Exception)
            {
            }
        }

        return null;
    }

    /// <summary>
    /// File name of the last capture, rebuilt from GameConfig.GameName on each Screenshot call.
    /// </summary>
    string shotName = string.Empty;

    System.Collections.IEnumerator Screenshot(bool isshare)
    {
        // Drops overlapping requests; isOnclick is cleared on both the timeout path and the
        // success path below.
        if (isOnclick)
        {
            yield break;
        }
        // ShareIcon is switched on and transOther off before the capture is requested, and
        // ShareIcon goes off only after the frame ends, so the captured frame shows ShareIcon
        // without the panel.
        ShareIcon.SetActive(true);
        if (!haveInitStr)
        {
            haveInitStr = true;
            if (Application.platform == RuntimePlatform.Android)
            {
                string[] ret = getShareString();
                // Needs at least two parts; only the first two fill shareText, and otherwise the
                // labels keep their current text.
                if (ret != null && ret.Length > 1)
                {
                    shareText[0].text = ret[0];
                    shareText[1].text = ret[1];
                }
            }
        }

        // Remembers transOther's own active flag, so it is restored to that value rather than
        // forced on after the capture.
        bool tmpvis = transOther.activeSelf;

        transOther.SetActive(false);

        isOnclick = true;

        shotName = GameConfig.GameName + ".png";
        Application.CaptureScreenshot(shotName);
        yield return new WaitForEndOfFrame();
        ShareIcon.SetActive(false);
        // btime is truncated to whole seconds, so the 2 s limit counts from that second: starting
        // at Time.time 10.7 gives btime 10 and a give-up once Time.time passes 12, about 1.3 s
        // later.
        int btime = (int)Time.time;
        // Polls every 0.1 s for the written file under persistentDataPath; the Java call below
        // runs only once the file exists.
        while (!System.IO.File.Exists(Application.persistentDataPath + "/" + shotName))
        {
            if (Time.time - btime > 2)
            {
                isOnclick = false;
                transOther.SetActive(tmpvis);
                yield break;
            }
            yield return new WaitForSeconds(0.1f);
        }
        isOnclick = false;
        transOther.SetActive(tmpvis);
        // Hands the full file path to a static Java method, CaptureScreenshot when sharing and
        // printScreen otherwise; any Java exception is swallowed.
        using (var jc = new AndroidJavaClass(HallConfig.packageName))
        {
            IntPtr rawClass = jc.GetRawClass();
            if (rawClass.ToInt32() == 0)
            {
                yield break;
            }
            try
            {
                if (isshare)
                {
                    jc.CallStatic("CaptureScreenshot", Application.persistentDataPath + "/" + shotName);
                }
                else
                {
                    jc.CallStatic("printScreen", Application.persistentDataPath + "/" + shotName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
