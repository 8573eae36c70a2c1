using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 每日任务：数本局我的操作，算分时报给网站
/// </summary>
public class DayTaskWWW
{
    private static DayTaskWWW self = new DayTaskWWW();
    public static DayTaskWWW Self
    {
        get { return self; }
    }

    private Dictionary<PaiOper, int> operNum = new Dictionary<PaiOper, int>();

    public void Begin()
    {
        operNum.Clear();
    }

    public void Oper(byte playerIndex, PaiOper oper, byte pai)
    {
        if (playerIndex != 0)
        {
            return;
        }
        int num = 0;
        operNum.TryGetValue(oper, out num);
        operNum[oper] = num + 1;
    }

    public void Suanfen(SuanfenRet sf)
    {
        bool win = !sf.isHuangzhuang && sf.WinnerIndex == 0;
        string url = GameConfig.WebUrl + "daytask?oper=daytask&uid=" + GameConfig.MyUid
            + "&win=" + (win ? 1 : 0) + "&zimo=" + (win && sf.isZimo ? 1 : 0);
        foreach (KeyValuePair<PaiOper, int> one in operNum)
        {
            url += "&" + one.Key.ToString() + "=" + one.Value;
        }
        new WWW(url);
    }
}
