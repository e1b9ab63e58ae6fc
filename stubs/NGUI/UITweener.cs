// Stands in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenRotation): from `from` to `to` over duration on unscaled time, then disabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float delay;
    public float tweenFactor;
    bool started;
    float wait;

    public void ResetToBeginning()
    {
        started = false;
        tweenFactor = 0f;
        Sample(0f);
    }

    public void PlayForward() { enabled = true; }

    void LateUpdate()
    {
        float dt = Time.unscaledDeltaTime;
        if (!started) { started = true; wait = delay; }
        if (wait > 0f) { wait -= dt; return; }
        // The factor rises linearly and plays once here, with no finish callback. NGUI also
        // applies an easing method and animation curve and can loop or ping-pong.
        tweenFactor = duration > 0f ? Mathf.Min(1f, tweenFactor + dt / duration) : 1f;
        Sample(tweenFactor);
        if (tweenFactor >= 1f) enabled = false;
    }

    protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get => transform.localPosition; set => transform.localPosition = value; }
    protected override void Sample(float f) => value = from * (1f - f) + to * f;
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    public Vector3 value { get => transform.localScale; set => transform.localScale = value; }
    protected override void Sample(float f) => value = from * (1f - f) + to * f;
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    public Vector3 value { get => transform.localEulerAngles; set => transform.localEulerAngles = value; }
    protected override void Sample(float f) => value = from * (1f - f) + to * f;
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;
    UIWidget widget;
    UIWidget Widget => widget ? widget : (widget = GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>());
    public float value
    {
        get => Widget ? Widget.alpha : 1f;
        set { if (Widget) Widget.alpha = value; }
    }
    protected override void Sample(float f) => value = from + (to - from) * f;
}
