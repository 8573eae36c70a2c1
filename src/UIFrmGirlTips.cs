using UnityEngine;
using System.Collections;

public class UIFrmGirlTips : UIFrmBase
{
    /// <summary>
    /// Shows the text for the given seconds.
    /// </summary>
    public void Show(int type, string val, int seconds)
    {
        ShowText(val);
        UIManage.Self.StartCoroutine(laterHide(seconds));
    }

    IEnumerator laterHide(int seconds)
    {
        yield return new WaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
