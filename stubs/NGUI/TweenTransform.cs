// Stand-in for the NGUI package: carries the object's position, rotation and localScale from the
// `from` Transform (or, when it is null, from where the object stood at the start) to `to`.
using UnityEngine;

public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;

    bool haveStart;
    Vector3 startPos;
    Quaternion startRot;
    Vector3 startScale;

    public static TweenTransform Begin(GameObject go, float duration, Transform to)
    {
        return Begin(go, duration, null, to);
    }

    public static TweenTransform Begin(GameObject go, float duration, Transform from, Transform to)
    {
        TweenTransform tw = Begin<TweenTransform>(go, duration);
        tw.from = from;
        tw.to = to;
        tw.haveStart = false;
        tw.KeepStart();
        tw.BeginDone();
        return tw;
    }

    void KeepStart()
    {
        if (!haveStart)
        {
            haveStart = true;
            startPos = transform.position;
            startRot = transform.rotation;
            startScale = transform.localScale;
        }
    }

    protected override void Sample(float t)
    {
        if (to == null)
        {
            return;
        }
        KeepStart();
        Vector3 pos = from != null ? from.position : startPos;
        Quaternion rot = from != null ? from.rotation : startRot;
        Vector3 scale = from != null ? from.localScale : startScale;
        transform.position = pos + (to.position - pos) * t;
        transform.rotation = Quaternion.Slerp(rot, to.rotation, t);
        transform.localScale = scale + (to.localScale - scale) * t;
    }
}
