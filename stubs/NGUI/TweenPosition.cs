// Stand-in for the NGUI package: moves the object's localPosition from `from` to `to`.
using UnityEngine;

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tw = Begin<TweenPosition>(go, duration);
        tw.from = tw.transform.localPosition;
        tw.to = pos;
        tw.BeginDone();
        return tw;
    }

    protected override void Sample(float t)
    {
        transform.localPosition = from + (to - from) * t;
    }
}
