// Stand-in for the NGUI package: scales the object's localScale from `from` to `to`.
using UnityEngine;

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1f, 1f, 1f);
    public Vector3 to = new Vector3(1f, 1f, 1f);

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tw = Begin<TweenScale>(go, duration);
        tw.from = tw.transform.localScale;
        tw.to = scale;
        tw.BeginDone();
        return tw;
    }

    protected override void Sample(float t)
    {
        transform.localScale = from + (to - from) * t;
    }
}
