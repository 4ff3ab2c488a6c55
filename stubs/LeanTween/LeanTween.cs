// Stands in for LeanTween: starts tweens of transforms, canvas groups and plain values and advances them each frame of the
// engine's frame driver, over Time.deltaTime.
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static int lastId;

    /// <summary>
    /// Tweens advance on the host's frameUpdate event and are cleared on its reset event; LeanTween
    /// itself creates a hidden GameObject and advances its tweens from that object's Update.
    /// </summary>
    static LeanTween()
    {
        EngineHost.frameUpdate += Update;
        EngineHost.reset += tweens.Clear;
    }

    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }

    private static void Update()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tweens.Contains(tween))
                continue;
            if (!tween.targetAlive)
                tweens.Remove(tween);
            else if (!tween.Tick(Time.deltaTime) && tweens.Remove(tween))
                tween.Complete();
        }
    }

    // Stops the tween where it is, without calling its completion callback.
    public static void cancel(int id)
    {
        tweens.RemoveAll(t => t.id == id);
    }

    public static bool isTweening(int id)
    {
        return tweens.Exists(t => t.id == id);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(new LTDescr(++lastId, gameObject, time, () => from = transform.localScale,
            t => transform.localScale = from + (to - from) * t));
    }

    public static LTDescr scale(RectTransform rectTransform, Vector3 to, float time)
    {
        return scale(rectTransform.gameObject, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Vector3 from = Vector3.zero;
        return Add(new LTDescr(++lastId, gameObject, time, () => from = transform.position,
            t => transform.position = from + (to - from) * t));
    }

    public static LTDescr rotate(GameObject gameObject, Vector3 to, float time)
    {
        Transform transform = gameObject.transform;
        Quaternion from = Quaternion.identity;
        Quaternion target = Quaternion.Euler(to);
        return Add(new LTDescr(++lastId, gameObject, time, () => from = transform.rotation,
            t => transform.rotation = Quaternion.LerpUnclamped(from, target, t)));
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        return Add(new LTDescr(++lastId, gameObject, time, null, null, from, to));
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = 0.0f;
        return Add(new LTDescr(++lastId, canvasGroup, time, () => from = canvasGroup.alpha,
            t => canvasGroup.alpha = from + (to - from) * t));
    }
}
