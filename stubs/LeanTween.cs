// Stand-in for LeanTween: tweens of a colour value, a z rotation and a scale, advanced every frame by
// a hidden object's Update as the library runs them. setEase keeps the ease type, but every tween
// runs linearly.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { easeOutBounce, easeSpring }

public class LTDescr
{
    internal GameObject gameObject;
    internal float time, elapsed;
    internal Action<float> apply;
    internal Action<Color> onUpdate;
    internal Action onComplete;
    public LeanTweenType ease;

    public LTDescr setOnUpdate(Action<Color> onUpdate) { this.onUpdate = onUpdate; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTween _runner;

    private static LTDescr Add(GameObject gameObject, float time, Action<float> apply)
    {
        if (_runner == null)
        {
            // The runner is gone only when every object was destroyed, its tweens' objects too.
            _tweens.Clear();
            _runner = new GameObject("~LeanTween").AddComponent<LeanTween>();
        }
        var tween = new LTDescr { gameObject = gameObject, time = time, apply = apply };
        _tweens.Add(tween);
        return tween;
    }

    /// <summary>Calls onUpdate with the colour between from and to, ending exactly on to.</summary>
    public static LTDescr value(GameObject gameObject, Color from, Color to, float time)
    {
        LTDescr tween = null;
        return tween = Add(gameObject, time, t => tween.onUpdate?.Invoke(t >= 1 ? to
            : new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t)));
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        var from = gameObject.transform.rotation.eulerAngles.z;
        return Add(gameObject, time, t => gameObject.transform.rotation = Quaternion.Euler(0, 0, from + (to - from) * t));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.localScale;
        return Add(gameObject, time, t => gameObject.transform.localScale = t >= 1 ? to
            : new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t));
    }

    /// <summary>Drops the object's tweens without completing them.</summary>
    public static void cancel(GameObject gameObject) => _tweens.RemoveAll(t => t.gameObject == gameObject);

    private void Update()
    {
        foreach (var tween in _tweens.ToArray())
        {
            tween.elapsed += Time.deltaTime;
            tween.apply(Math.Min(tween.elapsed / tween.time, 1));
            if (tween.elapsed < tween.time - 0.0001f) continue;
            _tweens.Remove(tween);
            tween.onComplete?.Invoke();
        }
    }
}
