/*
 * Floats a text label upward and fades it out, hiding the item when the motion ends.
 */
using UnityEngine;

public class uiFenItem : MonoBehaviour
{
    void Awake()
    {
        objSelf = gameObject;
        objlbtxt = lbTxt.gameObject;
        Hide();
    }

    public void Show(string txt)
    {
        objSelf.SetActive(true);
        lbTxt.text = txt;
        // Position, scale and alpha are reset on each call, so a repeated Show restarts the float
        // from the origin.
        Transform tm = objlbtxt.transform;
        tm.localPosition = Vector3.zero;
        tm.localScale = new Vector3(1f, 1f, 1f);
        lbTxt.alpha = 1;
        // Over 3 s the label rises 100 units with ease-in while fading to 0; the finish of the
        // position tween calls Hide.
        TweenPosition tw = TweenPosition.Begin(objlbtxt, 3f, new Vector3(0, 100, 0));
        tw.method = UITweener.Method.EaseIn;
        TweenAlpha.Begin(objlbtxt, 3f, 0f);
        tw.onFinished.Clear();
        tw.onFinished.Add(new EventDelegate(Hide));

    }

    public void Hide()
    {
        objSelf.SetActive(false);
    }

    [SerializeField]
    UILabel lbTxt;

    GameObject objlbtxt;

    GameObject objSelf;

}
