/*
 * Marks seats on the table. It swaps a seat's character for the dealer mark, pulses the current
 * player's seat colour, and shows a two-digit count of tiles left by shifting number textures.
 * Init restores the default marks, stops every pulse, hides the counter and forgets the current
 * seat; Start calls it once.
 */
using UnityEngine;


public class CtrDeskSeat : MonoBehaviour
{
    #region method
    /// <summary>
    /// zhuangIndex indexes ziArr, zhuangArr and twColor in the same seat order.
    /// </summary>
    public void ShowZhuang(int zhuangIndex)
    {
        ziArr[zhuangIndex].SetActive(false);
        zhuangArr[zhuangIndex].SetActive(true);
    }

    void Start()
    {
        Init();
    }



    public void Init()
    {
        foreach (GameObject zi in ziArr)
        {
            if (!zi.activeSelf)
                zi.SetActive(true);
        }
        foreach (GameObject zhuang in zhuangArr)
        {
            if (zhuang.activeSelf)
                zhuang.SetActive(false);
        }
        // Each running colour tween plays once over 0.1 s, so its pulse ends.
        foreach (TweenColor tw in twColor)
        {
            if (tw.enabled)
            {
                tw.style = UITweener.Style.Once;
                tw.PlayForward();
                tw.duration = 0.1f;
            }
        }

        hideLeft();
        CurrOperIndex = -1;
    }

    public void ShowOper(int operindex)
    {
        // Calling again with the same seat does nothing. Otherwise the old seat's pulse is
        // switched to a single short play, and the new seat starts a 0.6 s ping-pong.
        if (CurrOperIndex != operindex)     //第一次初始化为-1
        {
            if (CurrOperIndex > -1)
            {
                twColor[CurrOperIndex].style = UITweener.Style.Once;
                twColor[CurrOperIndex].PlayForward();
                twColor[CurrOperIndex].duration = 0.1f;
            }
            twColor[operindex].style = UITweener.Style.PingPong;
            twColor[operindex].PlayForward();
            twColor[operindex].duration = 0.6f;
            CurrOperIndex = operindex;
        }
    }

    public void ShowLeft(int num)
    {
        // Values outside 0 to 99 hide the counter instead of showing it.
        if (num > 99 || num < 0)
        {
            hideLeft();
            return;
        }
        if (!bShowLeft)
        {
            bShowLeft = true;
            foreach (Renderer render in leftNum)
            {
                render.gameObject.SetActive(bShowLeft);
            }
        }
        // For 37, units is 7 and goes to leftNum[0], and tens is 3 and goes to leftNum[1].
        int units = num % 10;
        int tens = num / 10;
        leftNum[0].material.SetTextureOffset("_MainTex", new Vector2(offset[units], 0f));
        leftNum[1].material.SetTextureOffset("_MainTex", new Vector2(offset[tens], 0f));
    }

    void hideLeft()
    {
        if (bShowLeft)
        {
            bShowLeft = false;
            foreach (Renderer render in leftNum)
            {
                render.gameObject.SetActive(bShowLeft);
            }
        }
    }

    #endregion

    #region values
    [SerializeField]
    TweenColor[] twColor;
    [SerializeField]
    GameObject[] ziArr;
    [SerializeField]
    GameObject[] zhuangArr;

    [SerializeField]
    Renderer[] leftNum;

    int CurrOperIndex = -1;
    /// <summary>
    /// Starts true so that the first hideLeft, in Init, really deactivates the digits.
    /// </summary>
    bool bShowLeft = true;

    /// <summary>
    /// Indexed by digit: entry n is the horizontal texture offset that shows digit n.
    /// </summary>
    float[] offset = new float[] {0.88f, 0f, 0.1f, 0.192f, 0.292f, 0.388f, 0.485f, 0.585f, 0.685f, 0.785f};
    #endregion
}
