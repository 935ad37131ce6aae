// Stand-in for the iTween package (not on this machine): tweens as components on the target, run over simulated time; only the calls the game's scripts make.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInSine, easeOutSine, easeInOutSine, easeInBack, easeOutBack, easeInOutBack, linear, spring, punch
    }

    public enum LoopType
    {
        none, loop, pingPong
    }

    Hashtable args;
    string kind;
    float time, delay, elapsed, last;
    LoopType loop;
    bool started, done, forward = true;
    Vector3 from, to;
    object valueFrom, valueTo;
    readonly List<KeyValuePair<Component, float>> faded = new List<KeyValuePair<Component, float>>();

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        }
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "moveby"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }

    public static void Stop(GameObject target)
    {
        Stop(target, null);
    }

    public static void Stop(GameObject target, string type)
    {
        type = type?.ToLowerInvariant();
        foreach (iTween t in target.GetComponents<iTween>())
        {
            if (type == null || t.kind != null && (type.StartsWith(t.kind) || t.kind.StartsWith(type)))
            {
                t.Kill();
            }
        }
    }

    public static void Stop()
    {
        foreach (iTween t in FindObjectsOfType<iTween>())
        {
            t.Kill();
        }
    }

    static void Launch(GameObject target, Hashtable args, string kind)
    {
        foreach (iTween old in target.GetComponents<iTween>())
        {
            if (old.kind == kind)
            {
                old.Kill();
            }
        }
        iTween t = target.AddComponent<iTween>();
        t.args = args;
        t.kind = kind;
        t.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        t.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        object lt = args["looptype"];
        t.loop = lt is string s ? (LoopType)Enum.Parse(typeof(LoopType), s, true) : lt is LoopType l ? l : LoopType.none;
    }

    void Kill()
    {
        done = true;
        if (this)
        {
            Destroy(this);
        }
    }

    float F(string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 V(string key, Vector3 fallback)
    {
        object v = args[key];
        if (v is Vector3 v3) return v3;
        if (v is Vector2 v2) return v2;
        if (v is Transform tr) return kind == "scale" ? tr.localScale : tr.position;
        return new Vector3(F("x", fallback.x), F("y", fallback.y), F("z", fallback.z));
    }

    bool Local
    {
        get { return args["islocal"] is bool b && b; }
    }

    void Begin()
    {
        switch (kind)
        {
            case "moveby":
                to = V("amount", Vector3.zero);
                if (!(args["space"] is Space sp) || sp == Space.Self)
                {
                    float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
                    to = new Vector3(to.x * c - to.y * s, to.x * s + to.y * c, to.z);
                }
                break;
            case "move":
                from = Local ? transform.localPosition : transform.position;
                to = V("position", from);
                break;
            case "scale":
                from = transform.localScale;
                to = V("scale", from);
                break;
            case "rotate":
                from = Local ? transform.localEulerAngles : transform.eulerAngles;
                to = V("rotation", from);
                break;
            case "fade":
                bool children = !(args["includechildren"] is bool b) || b;
                foreach (Graphic g in children ? GetComponentsInChildren<Graphic>(true) : GetComponents<Graphic>())
                {
                    faded.Add(new KeyValuePair<Component, float>(g, g.color.a));
                }
                foreach (SpriteRenderer r in children ? GetComponentsInChildren<SpriteRenderer>(true) : GetComponents<SpriteRenderer>())
                {
                    faded.Add(new KeyValuePair<Component, float>(r, r.color.a));
                }
                to.x = F("alpha", F("amount", 0f));
                break;
            case "value":
                valueFrom = args["from"] is Vector3 || args["from"] is Color ? args["from"] : F("from", 0f);
                valueTo = args["to"] is Vector3 || args["to"] is Color ? args["to"] : F("to", 0f);
                break;
        }
    }

    object Apply(float u)
    {
        switch (kind)
        {
            case "moveby":
                transform.position += to * (u - last);
                break;
            case "move":
                if (Local) transform.localPosition = Vector3.Lerp(from, to, u);
                else transform.position = Vector3.Lerp(from, to, u);
                break;
            case "scale":
                transform.localScale = Vector3.Lerp(from, to, u);
                break;
            case "rotate":
                var e = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x) * u, from.y + Mathf.DeltaAngle(from.y, to.y) * u, from.z + Mathf.DeltaAngle(from.z, to.z) * u);
                if (Local) transform.localEulerAngles = e;
                else transform.eulerAngles = e;
                break;
            case "fade":
                foreach (var kv in faded)
                {
                    if (!kv.Key) continue;
                    float a = Mathf.Lerp(kv.Value, to.x, u);
                    if (kv.Key is Graphic g) g.color = new Color(g.color.r, g.color.g, g.color.b, a);
                    else if (kv.Key is SpriteRenderer r) r.color = new Color(r.color.r, r.color.g, r.color.b, a);
                }
                break;
            case "value":
                if (valueFrom is Vector3 v0) return Vector3.Lerp(v0, (Vector3)valueTo, u);
                if (valueFrom is Color c0) return Color.Lerp(c0, (Color)valueTo, u);
                return Mathf.Lerp((float)valueFrom, (float)valueTo, u);
        }
        last = u;
        return null;
    }

    void Call(string key, object value)
    {
        if (!(args[key] is string method) || !this)
        {
            return;
        }
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, args.Contains(key + "params") ? args[key + "params"] : value, SendMessageOptions.DontRequireReceiver);
    }

    void Update()
    {
        if (args == null)
        {
            Destroy(this);
            return;
        }
        if (done)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (!started)
        {
            if (elapsed < delay)
            {
                return;
            }
            elapsed -= delay;
            started = true;
            Begin();
            Call("onstart", null);
        }
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        Call("onupdate", Apply(forward ? t : 1f - t));
        if (done || elapsed < time)
        {
            return;
        }
        if (loop == LoopType.none)
        {
            done = true;
            Call("oncomplete", null);
            Kill();
            return;
        }
        Call("oncomplete", null);
        elapsed = time > 0 ? Mathf.Min(elapsed - time, time) : 0f;
        if (loop == LoopType.pingPong)
        {
            forward = !forward;
        }
        else
        {
            Apply(0f);
        }
    }
}
