/*
 * Reads the room advertising names from settings when the class is first used, and sends friend
 * operations to the web service as GET requests run as coroutines on UIManage.Self. When a request
 * finishes without error, event_mychatoper receives the response text with the operation, friend
 * uid and message that were sent; failed requests raise nothing.
 */
using UnityEngine;
using System;
using System.Collections;
using LitJson;

public enum ChatOper
{
    GUANZHU = 2,
}

public delegate void MyChatOper(string jsontext, int oper, string fuid, string sms);

/// <summary>
/// 好友服务
/// </summary>
public class OperWWW
{
    /// <summary>
    /// 房间广告图，[3] 为桌面背景，"false" 为没有
    /// </summary>
    public static string[] Room_AdName = ReadAdName();

    private static OperWWW self = new OperWWW();
    public static OperWWW Self
    {
        get { return self; }
    }

    public event MyChatOper event_mychatoper;

    static string[] ReadAdName()
    {
        JsonData arr = GameConfig.Settings["Room_AdName"];
        string[] ret = new string[arr.Count];
        for (int i = 0; i < arr.Count; i++)
        {
            // Array order is kept, so settings index 3 is the table background.
            ret[i] = (string)arr[i];
        }
        return ret;
    }

    public void friendOper(int oper, string fuid, string sms, bool wait)
    {
        string url = GameConfig.WebUrl + "friend?oper=" + oper + "&uid=" + GameConfig.MyUid
            + "&fuid=" + Uri.EscapeDataString(fuid) + "&sms=" + Uri.EscapeDataString(sms);
        UIManage.Self.StartCoroutine(request(url, oper, fuid, sms));
    }

    IEnumerator request(string url, int oper, string fuid, string sms)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && event_mychatoper != null)
        {
            event_mychatoper(www.text, oper, fuid, sms);
        }
    }
}
