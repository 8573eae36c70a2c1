// Stand-in for the NGUI package: base of the tweens. Each frame (Update, driven by the engine
// stand-in) an enabled tween waits out its delay, moves its factor by deltaTime / duration in the
// play direction, eases it with `method` and hands it to Sample. A Once run that reaches its end
// disables the tween and then calls every EventDelegate in onFinished.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseInOut, BounceIn }
    public enum Style { Once, Loop, PingPong }

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;
    float direction = 1f;
    float waitLeft = -1f;

    public void AddOnFinished(EventDelegate del)
    {
        onFinished.Add(del);
    }

    public void PlayForward()
    {
        Play(1f);
    }

    public void PlayReverse()
    {
        Play(-1f);
    }

    void Play(float dir)
    {
        direction = dir;
        waitLeft = -1f;
        enabled = true;
    }

    // Back to the start of the forward run (uiFenFrm resets after a reverse, then plays forward).
    public void ResetToBeginning()
    {
        factor = 0f;
        waitLeft = -1f;
        Sample(Ease(factor));
    }

    protected static T Begin<T>(GameObject go, float time) where T : UITweener, new()
    {
        T tw = go.GetComponent<T>();
        if (tw == null)
        {
            tw = go.AddComponent<T>();
        }
        tw.duration = time;
        tw.factor = 0f;
        tw.direction = 1f;
        tw.waitLeft = -1f;
        tw.enabled = true;
        return tw;
    }

    // A zero duration shows the end value at once; onFinished still runs on the next frame.
    protected void BeginDone()
    {
        if (duration <= 0f)
        {
            Sample(Ease(1f));
        }
    }

    protected void Update()
    {
        if (!enabled)
        {
            return;
        }
        float dt = Time.deltaTime;
        if (waitLeft < 0f)
        {
            waitLeft = delay;
        }
        if (waitLeft > 0f)
        {
            waitLeft -= dt;
            if (waitLeft > 0f)
            {
                return;
            }
            dt = -waitLeft;
            waitLeft = 0f;
        }
        factor += duration > 0f ? direction * dt / duration : direction;
        if (style == Style.Loop)
        {
            factor -= (float)Math.Floor(factor);
        }
        else if (style == Style.PingPong)
        {
            if (factor > 1f)
            {
                factor = 2f - factor;
                direction = -direction;
            }
            else if (factor < 0f)
            {
                factor = -factor;
                direction = -direction;
            }
        }
        else if (direction > 0f ? factor >= 1f : factor <= 0f)
        {
            factor = direction > 0f ? 1f : 0f;
            Sample(Ease(factor));
            enabled = false;
            foreach (EventDelegate del in onFinished.ToArray())
            {
                del.Execute();
            }
            return;
        }
        Sample(Ease(factor));
    }

    float Ease(float t)
    {
        switch (method)
        {
            case Method.EaseIn:
                return 1f - (float)Math.Cos(t * Math.PI * 0.5);
            case Method.EaseInOut:
                return (1f - (float)Math.Cos(t * Math.PI)) * 0.5f;
            case Method.BounceIn:
                return 1f - Bounce(1f - t);
        }
        return t;
    }

    // Falling ball settling on 1: one long drop then three shrinking hops.
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f)
        {
            return k * t * t;
        }
        if (t < 2f / 2.75f)
        {
            t -= 1.5f / 2.75f;
            return k * t * t + 0.75f;
        }
        if (t < 2.5f / 2.75f)
        {
            t -= 2.25f / 2.75f;
            return k * t * t + 0.9375f;
        }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    protected abstract void Sample(float t);
}
