// Stands in for LeanTween: one running tween, advanced each frame by LeanTween until it completes.
using System;

public class LTDescr
{
    private const float back = 1.70158f;

    private readonly UnityEngine.Object target;
    private readonly float time;
    private readonly Action begin;
    private readonly Action<float> apply;
    private readonly float from;
    private readonly float to;
    private LeanTweenType ease = LeanTweenType.linear;
    private Action onComplete;
    private Action<float> onUpdate;
    private bool started;
    private bool reversed;
    private float passed;
    private int halvesLeft = 1;

    public int id { get; private set; }

    internal LTDescr(int id, UnityEngine.Object target, float time, Action begin, Action<float> apply, float from = 0.0f, float to = 1.0f)
    {
        this.id = id;
        this.target = target;
        this.time = time;
        this.begin = begin;
        this.apply = apply;
        this.from = from;
        this.to = to;
    }

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    // Each loop goes to the target and back; zero or less loops forever.
    public LTDescr setLoopPingPong(int loops)
    {
        halvesLeft = loops > 0 ? loops * 2 : -1;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    internal bool targetAlive
    {
        get { return target; }
    }

    // Returns false once the tween has reached its end.
    internal bool Tick(float deltaTime)
    {
        if (!started)
        {
            started = true;
            if (begin != null)
                begin();
        }
        passed += deltaTime;
        while (time > 0.0f && passed >= time && halvesLeft != 1)
        {
            passed -= time;
            reversed = !reversed;
            if (halvesLeft > 1)
                halvesLeft--;
        }
        bool done = time <= 0.0f || halvesLeft == 1 && passed >= time;
        float ratio = done ? 1.0f : passed / time;
        float eased = Ease(reversed ? 1.0f - ratio : ratio);
        if (apply != null)
            apply(eased);
        if (onUpdate != null)
            onUpdate(from + (to - from) * eased);
        return !done;
    }

    internal void Complete()
    {
        if (onComplete != null)
            onComplete();
    }

    /// <summary>
    /// Ease types not handled here, such as the elastic and bounce curves, fall back to linear in
    /// this stub, unlike LeanTween, which applies their curves.
    /// </summary>
    private float Ease(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2.0f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2.0f * t * t : 1.0f - 2.0f * (1.0f - t) * (1.0f - t);
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1.0f - (1.0f - t) * (1.0f - t) * (1.0f - t);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4.0f * t * t * t : 1.0f - 4.0f * (1.0f - t) * (1.0f - t) * (1.0f - t);
            case LeanTweenType.easeInSine: return 1.0f - (float)Math.Cos(t * Math.PI * 0.5);
            case LeanTweenType.easeOutSine: return (float)Math.Sin(t * Math.PI * 0.5);
            case LeanTweenType.easeInOutSine: return 0.5f * (1.0f - (float)Math.Cos(t * Math.PI));
            case LeanTweenType.easeInBack: return EaseInBack(t);
            case LeanTweenType.easeOutBack: return 1.0f - EaseInBack(1.0f - t);
            case LeanTweenType.easeInOutBack: return t < 0.5f ? 0.5f * EaseInBack(2.0f * t) : 1.0f - 0.5f * EaseInBack(2.0f - 2.0f * t);
            default: return t;
        }
    }

    private static float EaseInBack(float t)
    {
        return t * t * ((back + 1.0f) * t - back);
    }
}
