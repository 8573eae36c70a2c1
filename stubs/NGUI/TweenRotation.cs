// Stand-in for the NGUI package: turns the object's localRotation from `from` to `to`.
using UnityEngine;

public class TweenRotation : UITweener
{
    public Quaternion from = Quaternion.identity;
    public Quaternion to = Quaternion.identity;

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation tw = Begin<TweenRotation>(go, duration);
        tw.from = tw.transform.localRotation;
        tw.to = rot;
        tw.BeginDone();
        return tw;
    }

    protected override void Sample(float t)
    {
        transform.localRotation = Quaternion.Slerp(from, to, t);
    }
}
