// Stands in for iTween (the tween library), written from the game's callers: MoveTo, MoveFrom, ScaleTo and
// FadeTo, the Hashtable keys they pass (time, position, scale, x, y, easeType, loopType "none", oncomplete,
// oncompleteparams, oncompletetarget) and EaseType. A tween is a component on the tweened object that the
// engine's frame loop runs on Time.deltaTime; at its end it sends oncomplete to oncompletetarget (default:
// the tweened object) with oncompleteparams. Positions are world positions; a new tween of the same kind on
// an object replaces the old one.
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuint }

    enum Kind { Move, Scale, Fade }

    Kind kind;
    Vector3 from, to;
    float time, elapsed;
    bool easeOut;
    string oncomplete;
    object oncompleteparams;
    GameObject oncompletetarget;
    Graphic[] graphics;
    float[] alphas;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Args("position", position, time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, target.transform.position, Destination(target.transform.position, args, "position"), args);
    }

    // jumps to the given position and tweens back to the current one
    public static void MoveFrom(GameObject target, Vector3 position, float time)
    {
        MoveFrom(target, Args("position", position, time));
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Vector3 current = target.transform.position;
        Vector3 start = Destination(current, args, "position");
        target.transform.position = start;
        Launch(target, Kind.Move, start, current, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Args("scale", scale, time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, target.transform.localScale, Destination(target.transform.localScale, args, "scale"), args);
    }

    // the alpha of the UI graphics on the object and its children
    public static void FadeTo(GameObject target, float alpha, float time)
    {
        iTween tween = Launch(target, Kind.Fade, Vector3.zero, new Vector3(alpha, 0, 0), Args("alpha", alpha, time));
        tween.graphics = target.GetComponentsInChildren<Graphic>();
        tween.alphas = Array.ConvertAll(tween.graphics, g => g.color.a);
    }

    static Hashtable Args(string key, object value, float time)
    {
        Hashtable args = new Hashtable();
        args[key] = value;
        args["time"] = time;
        return args;
    }

    // the end value: the given vector, or the current one with the given x and y
    static Vector3 Destination(Vector3 current, Hashtable args, string key)
    {
        if (args.ContainsKey(key)) return (Vector3)args[key];
        if (args.ContainsKey("x")) current.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) current.y = Convert.ToSingle(args["y"]);
        return current;
    }

    static iTween Launch(GameObject target, Kind kind, Vector3 from, Vector3 to, Hashtable args)
    {
        foreach (Component old in target.components.ToArray())
            if (old is iTween && ((iTween)old).kind == kind) DestroyImmediate(old);
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.from = from;
        tween.to = to;
        tween.time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.easeOut = args.ContainsKey("easeType") && args["easeType"].ToString() == EaseType.easeOutQuint.ToString();
        tween.oncomplete = args["oncomplete"] as string;
        tween.oncompleteparams = args["oncompleteparams"];
        tween.oncompletetarget = args["oncompletetarget"] as GameObject ?? target;
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1 : Mathf.Min(elapsed / time, 1);
        if (easeOut) t = 1 - (1 - t) * (1 - t) * (1 - t) * (1 - t) * (1 - t);
        Vector3 value = from + (to - from) * t;
        if (kind == Kind.Move) transform.position = value;
        else if (kind == Kind.Scale) transform.localScale = value;
        else
            for (int i = 0; i < graphics.Length; i++)
            {
                if (!graphics[i]) continue;
                Color c = graphics[i].color;
                c.a = alphas[i] + (to.x - alphas[i]) * t;
                graphics[i].color = c;
            }
        if (elapsed < time) return;
        DestroyImmediate(this);
        if (oncomplete != null && oncompletetarget) oncompletetarget.SendMessage(oncomplete, oncompleteparams);
    }
}
