/*
 * Drives UIManage, its frames and the web helpers in process. The constructor picks a free
 * loopback port, starts an HttpListener answered on a background thread, and sets the game server
 * port to 1 before creating UIManage. The answering thread records each path and query in requests
 * under a lock, and tests read that list after stepping frames with StepUntil. Dispose closes the
 * listener, which ends the thread, and restores the port and web URL saved at construction,
 * because tests change these static GameConfig values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The UI manager, its frames and the web calls against a loopback HTTP listener.
public class UiTests : IDisposable
{
    HttpListener http = new HttpListener();
    string web;
    List<string> requests = new List<string>();
    UIManage manage;
    int port = GameConfig.Port;
    string webUrl = GameConfig.WebUrl;

    public UiTests()
    {
        Engine.Reset();
        // Each test instance gets its own temporary data path, so the picture cache starts empty.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "mjgame-ui-" + Guid.NewGuid().ToString("N"));
        // Port 0 lets the OS pick a free port. Only its number is kept, the TcpListener is
        // stopped, and HttpListener then binds that port.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        web = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        http.Prefixes.Add(web);
        http.Start();
        // It runs as a background thread so it cannot keep the process alive.
        new Thread(Answer) { IsBackground = true }.Start();
        // No game server here: the connect at Start fails and is logged.
        GameConfig.Port = 1;
        manage = new GameObject("UIManage").AddComponent<UIManage>();
    }

    public void Dispose()
    {
        http.Close();
        GameConfig.Port = port;
        GameConfig.WebUrl = webUrl;
    }

    // Pictures under /files/ (a PNG head saying 7x5), else the web stand-in's JSON echo of the query.
    void Answer()
    {
        try
        {
            while (true)
            {
                // GetContext blocks until a request arrives. After Dispose closes the listener it
                // throws, and the catch ends the loop.
                HttpListenerContext ctx = http.GetContext();
                lock (requests)
                {
                    requests.Add(ctx.Request.Url.PathAndQuery);
                }
                byte[] body;
                if (ctx.Request.Url.AbsolutePath.StartsWith("/files/"))
                {
                    body = new byte[24];
                    new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(body, 0);
                    body[19] = 7;
                    body[23] = 5;
                }
                else
                {
                    // The echo copies oper into arr0 and also returns fuid, so a test can see what
                    // the query carried.
                    body = Encoding.UTF8.GetBytes("{\"result\":\"0\",\"msg\":\"ok\",\"arr0\":\"" + ctx.Request.QueryString["oper"]
                        + "\",\"fuid\":\"" + ctx.Request.QueryString["fuid"] + "\"}");
                }
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        }
        catch (Exception)
        {
            // closed
        }
    }

    /// <summary>
    /// Runs at most 500 frames, sleeping 5 ms each so the listener thread can answer. It returns
    /// early once done holds and does not fail on timeout, leaving that to the asserts that follow.
    /// </summary>
    static void StepUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Step(0.02f);
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void PicturesComeFromTheCacheOrAreDownloadedAndCached()
    {
        // Already cached: returned at once (a 1x1 PNG), no request, no callback.
        string dir = Path.Combine(Application.persistentDataPath, GameConfig.ImgDataPath);
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "old.png"), new Texture2D(1, 1).EncodeToPNG());
        int calls = 0;
        Texture2D tex = GameWWW.GetTexture(GameConfig.ImgDataPath + "old.png", web + "files/old.png", 3, (r, t, a) => calls++);
        Assert.Equal(1, tex.width);
        for (int i = 0; i < 10; i++)
        {
            Engine.Step(0.02f);
        }
        Assert.Equal(0, calls);
        Assert.Empty(requests);

        // Not cached: null now, then the callback with ret 0, the picture and the arg; stored in the cache.
        int ret = -1;
        object arg = null;
        tex = GameWWW.GetTexture(GameConfig.ImgDataPath + "bg.png", web + "files/bg.png", 3, (r, t, a) => { ret = r; tex = t; arg = a; });
        Assert.Null(tex);
        StepUntil(() => arg != null);
        Assert.Equal((int)TRACKDOWNLOAD.OK, ret);
        // The arg given to GetTexture comes back unchanged, boxed as the int 3.
        Assert.Equal(3, arg);
        Assert.Equal(7, tex.width);
        // The cached file holds exactly the 24 bytes that were served.
        Assert.Equal(24, File.ReadAllBytes(Path.Combine(dir, "bg.png")).Length);

        // A head image answers with the uid, downloaded the first time and from the cache the second.
        List<object> uids = new List<object>();
        GameWWW.GetHeadImg(web + "files/h.png", 1002, (r, t, a) => uids.Add(a));
        StepUntil(() => uids.Count == 1);
        GameWWW.GetHeadImg(web + "files/h.png", 1002, (r, t, a) => uids.Add(a));
        // The second call answers from the cache at once, since uids already has both entries
        // without any frame stepped.
        Assert.Equal(new object[] { 1002, 1002 }, uids);
        // That makes two requests in all: bg.png and the first head image.
        Assert.Equal(2, requests.Count);
    }

    [Fact]
    public void FriendReplyReachesTheEvent()
    {
        // Friend operations are sent to the loopback listener.
        GameConfig.WebUrl = web;
        string got = null;
        int gotOper = 0;
        MyChatOper handler = (json, oper, fuid, sms) => { got = json; gotOper = oper; };
        OperWWW.Self.event_mychatoper += handler;
        try
        {
            OperWWW.Self.friendOper((int)ChatOper.GUANZHU, "1002", string.Empty, false);
            StepUntil(() => got != null);
        }
        finally
        {
            // The handler is removed in finally so the shared OperWWW.Self does not keep calling
            // it in later tests.
            OperWWW.Self.event_mychatoper -= handler;
        }
        Assert.Equal(2, gotOper);
        BaseJsonObj ret = LitJson.JsonMapper.ToObject<BaseJsonObj>(got);
        // arr0 is the oper value the listener read from the query, so the request carried 2.
        Assert.Equal("2", ret.arr0);
        Assert.Equal("0", ret.result);
        Assert.Contains("fuid=1002", requests[0]);
    }

    [Fact]
    public void FramesTipsAndLeavingForTheHall()
    {
        GameObject girl = new GameObject("UIFrmGirlTips");
        girl.transform.parent = manage.transform;
        UIFrmGirlTips built = girl.AddComponent<UIFrmGirlTips>();
        // A frame that already sits under the manager is returned by GetFrm instead of a new one.
        Assert.Same(built, manage.GetFrm<UIFrmGirlTips>());

        UIFrmTips tips = manage.GetFrm<UIFrmTips>();
        // A frame not yet present is created under the manager's transform and returned again on
        // the next call.
        Assert.Same(manage.transform, tips.transform.parent);
        Assert.Same(tips, manage.GetFrm<UIFrmTips>());

        manage.ShowAllSuccesTips("ok", 1);
        Assert.True(tips.gameObject.activeSelf);
        Assert.Equal("ok", tips.transform.FindChild("txt").GetComponent<UILabel>().text);
        // The tip is shown for 1 s. Stepping until Time.time passes 1.1 s lets it hide.
        StepUntil(() => Time.time > 1.1f);
        Assert.False(tips.gameObject.activeSelf);

        manage.LeaveGame();
        // LeaveGame loads the Hall level.
        Assert.Equal("Hall", Application.loadedLevelName);
    }

    [Fact]
    public void PayOffersStayUnpaid()
    {
        Player me = Desk.Players[0];
        // With 10 coins and an empty bag, the test checks that opening both offers spends no coins
        // and adds no item 3.
        me.m_Coin0 = 10;
        me.Bag = new Bag();
        new GameObject("fun").AddComponent<uiBtnFunction>().sm_kchong_click();
        UIFrmPayOne pay = manage.GetFrm<UIFrmPayOne>();
        Assert.True(pay.gameObject.activeSelf);
        // The recharge button opens the pay frame, and its text mentions 1000.
        Assert.Contains("1000", pay.transform.FindChild("txt").GetComponent<UILabel>().text);

        GameObject jb = new GameObject("jiabei");
        jb.AddComponent<TweenTransform>();
        jb.AddComponent<uiJiabeiFrm>().sm_1_Click();
        UIFrmShopBuyItem buy = manage.GetFrm<UIFrmShopBuyItem>();
        Assert.True(buy.gameObject.activeSelf);
        Assert.Contains("加倍卡", buy.transform.FindChild("txt").GetComponent<UILabel>().text);
        Assert.Equal(10, me.m_Coin0);
        Assert.Null(me.Bag.FindItem(3));
    }
}
