// Stand-in for the NGUI package: fades the alpha of the widget on the object (or below it).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIWidget Widget
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w : GetComponentInChildren<UIWidget>();
        }
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tw = Begin<TweenAlpha>(go, duration);
        UIWidget w = tw.Widget;
        tw.from = w != null ? w.alpha : 1f;
        tw.to = alpha;
        tw.BeginDone();
        return tw;
    }

    protected override void Sample(float t)
    {
        UIWidget w = Widget;
        if (w != null)
        {
            w.alpha = from + (to - from) * t;
        }
    }
}
