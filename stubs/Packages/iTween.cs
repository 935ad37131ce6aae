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
        easeInOutQuad, easeInOutSine, easeOutBack, linear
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
        foreach (iTween t in target.GetComponents<iTween>())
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
        t.time = t.F("time", 1f);
        t.delay = t.F("delay", 0f);
        t.loop = args["looptype"] is LoopType l ? l : LoopType.none;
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

    Vector3 V(string key)
    {
        return args[key] is Vector3 v ? v : new Vector3(F("x", 0f), F("y", 0f), F("z", 0f));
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
                to = V("amount");
                if (!(args["space"] is Space sp) || sp == Space.Self)
                {
                    float a = transform.eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), s = Mathf.Sin(a);
                    to = new Vector3(to.x * c - to.y * s, to.x * s + to.y * c, to.z);
                }
                break;
            case "move":
                from = Local ? transform.localPosition : transform.position;
                to = V("position");
                break;
            case "scale":
                from = transform.localScale;
                to = V("scale");
                break;
            case "rotate":
                from = Local ? transform.localEulerAngles : transform.eulerAngles;
                to = V("rotation");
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
                to.x = F("alpha", 0f);
                break;
            case "value":
                from.x = F("from", 0f);
                to.x = F("to", 0f);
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
                return Mathf.Lerp(from.x, to.x, u);
        }
        last = u;
        return null;
    }

    /// <summary>
    /// Callbacks always go to this tween's own object by SendMessage. onupdatetarget,
    /// oncompletetarget and the params keys are ignored, unlike iTween, which honours them.
    /// onupdate receives the tweened value for ValueTo and null for every other kind, where iTween
    /// passes onupdateparams.
    /// </summary>
    void Call(string key, object value)
    {
        if (!(args[key] is string method) || !this)
        {
            return;
        }
        gameObject.SendMessage(method, value);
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
        }
        // Progress is always linear from 0 to 1. Any easetype argument is ignored, unlike iTween,
        // which shapes progress by the ease type and defaults to easeOutExpo.
        float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1f;
        Call("onupdate", Apply(forward ? t : 1f - t));
        if (done || elapsed < time)
        {
            return;
        }
        Call("oncomplete", null);
        if (loop == LoopType.none)
        {
            Kill();
            return;
        }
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
