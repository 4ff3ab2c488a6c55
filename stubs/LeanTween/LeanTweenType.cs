// Stands in for LeanTween: the easing curves a tween can follow.
public enum LeanTweenType
{
    notUsed,
    linear,
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeInBack,
    easeOutBack,
    easeInOutBack
}
