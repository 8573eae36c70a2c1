// Stand-in for the NGUI package: blends the colour of the widget on the object (or below it).
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    /// <summary>
    /// Only UIWidgets are tinted here; NGUI's TweenColor also tints a Light, SpriteRenderer or
    /// material.
    /// </summary>
    UIWidget Widget
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return w != null ? w : GetComponentInChildren<UIWidget>();
        }
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor tw = Begin<TweenColor>(go, duration);
        UIWidget w = tw.Widget;
        tw.from = w != null ? w.color : Color.white;
        tw.to = color;
        tw.BeginDone();
        return tw;
    }

    protected override void Sample(float t)
    {
        UIWidget w = Widget;
        if (w != null)
        {
            w.color = new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t,
                from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }
    }
}
