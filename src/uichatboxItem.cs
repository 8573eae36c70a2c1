/*
 * Shows a chat text bubble that hides itself after about five seconds. The background grows with
 * the label, and ShowTxt restarts the countdown. While a countdown is running, a new text extends
 * it instead of starting a second one.
 */
using System.Collections;
using UnityEngine;
public class uichatboxItem : MonoBehaviour
{
    [SerializeField]
    private UISprite backimg;
    [SerializeField]
    private UILabel txt;
    private float hideTime = 0;
    private bool flgani = false;
    void Awake()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示文本
    /// </summary>
    /// <param name="val"></param>
    public void ShowTxt(string val)
    {
        gameObject.SetActive(true);
        txt.text = val;
        // Adds 30 to the label height as padding, so a 40-high label gets a 70-high background.
        backimg.height = txt.height + 30;
        hideTime = 5f;
        // Run on UIManage rather than on this object.
        UIManage.Self.StartCoroutine(laterHide());
    }
    /// <summary>
    /// 文本气泡显示时间
    /// </summary>
    /// <returns></returns>
    IEnumerator laterHide()
    {
        // flgani lets only one countdown loop run; later calls only reset hideTime. The loop polls
        // every 0.5 s, so 5 s takes ten steps.
        if(!flgani)
        {
            flgani = true;
            while(hideTime > 0)
            {
                yield return new WaitForSeconds(0.5f);
                hideTime -= 0.5f;
            }
            flgani = false;
            gameObject.SetActive(false);
        }
    }
    
}
