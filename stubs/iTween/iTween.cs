// Stand-in for the iTween tweening library: MoveTo and MoveFrom over the frame loop, with the
// ease types the screens use.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutCubic, easeInOutCubic }

    Vector3 from;
    Vector3 to;
    float duration;
    float elapsed;
    bool isLocal;
    EaseType easeType;

    /// <summary>Pairs of key and value; keys are matched without regard to case, as iTween does.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves to the x, y, z given (the others stay) over "time" seconds.</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

    /// <summary>Jumps to the x, y, z given and moves back to where it was over "time" seconds.</summary>
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, true); }

    static void Launch(GameObject target, Hashtable args, bool reverse)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.isLocal = args.ContainsKey("isLocal") && (bool)args["isLocal"];
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutCubic;
        Vector3 current = tween.Position;
        Vector3 given = current;
        if (args.ContainsKey("x")) given.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) given.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) given.z = Convert.ToSingle(args["z"]);
        tween.from = reverse ? given : current;
        tween.to = reverse ? current : given;
        tween.Position = tween.from;
    }

    Vector3 Position
    {
        get { return isLocal ? transform.localPosition : transform.position; }
        set { if (isLocal) transform.localPosition = value; else transform.position = value; }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        Position = Vector3.LerpUnclamped(from, to, Ease(t));
        if (t >= 1f) Destroy(this);
    }

    float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
            default: return t;
        }
    }
}
