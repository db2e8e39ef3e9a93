// Stand-in for iTween (the tweening plug-in): MoveTo with its easing, run by an iTween component
// on the moved object that moves it each frame (so it pauses while the object is inactive) and
// removes itself on arrival.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad, easeInOutBack }

    private Vector3 from, to;
    private float duration, elapsed;
    private EaseType easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) { table[args[i]] = args[i + 1]; }
        return table;
    }

    // A MoveTo on an object already moving replaces the running one.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.GetComponent<iTween>();
        if (tween == null) { tween = target.AddComponent<iTween>(); }
        tween.from = target.transform.position;
        tween.to = (Vector3)args["position"];
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutQuad;
        tween.elapsed = 0f;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= duration - 1e-5f)
        {
            transform.position = to;
            Destroy(this);
            return;
        }
        transform.position = from + (to - from) * Ease(easeType, elapsed / duration);
    }

    // Penner's easing equations on a 0..1 time, giving 0..1 (Back overshoots on both ends).
    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            default:
                const float s = 1.70158f * 1.525f;
                t *= 2f;
                if (t < 1f) { return 0.5f * (t * t * ((s + 1f) * t - s)); }
                t -= 2f;
                return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
        }
    }
}
