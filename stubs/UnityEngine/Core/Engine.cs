// Stand-in for Unity's player loop (Unity is not on this machine): object lifecycle, messages, Destroy, Invoke, coroutines
// and scenes on a simulated clock; UnityEngine.Headless.Engine is what the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.Headless;

public static partial class Engine
{
    public static string ProjectRoot { get; private set; }
    public static string PrefsFile { get; private set; }
    public static bool HasQuit { get; private set; }

    internal static readonly List<GameObject> s_Roots = new List<GameObject>();
    static readonly List<Component> s_Runners = new List<Component>(), s_StartQueue = new List<Component>();
    static readonly List<Object> s_DestroyQueue = new List<Object>();
    static readonly List<(double due, Object obj)> s_Delayed = new List<(double, Object)>();
    static readonly List<Coroutine> s_Routines = new List<Coroutine>();
    static readonly List<Invocation> s_Invokes = new List<Invocation>();
    static long s_InvokeSeq;
    static bool s_InFrame, s_InEof, s_Quitting, s_QuitRequested;
    static string s_PendingScene;
    static AsyncOperation s_PendingOp;

    class Invocation
    {
        public MonoBehaviour mb; public string name; public double due; public float rate; public long seq; public bool dead;
    }

    public static void Init(string projectRoot, int seed, RuntimePlatform platform, string prefsFile)
    {
        // The whole process is switched to the invariant culture, which Unity does not do, so
        // number formatting and parsing here can differ from a player on a localized system.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        foreach (var r in s_Roots.ToArray())
            MarkDead(r, false);
        s_Roots.Clear(); s_Runners.Clear(); s_StartQueue.Clear(); s_DestroyQueue.Clear(); s_Delayed.Clear();
        s_Routines.Clear(); s_Invokes.Clear();
        s_PendingScene = null; s_PendingOp = null;
        s_QuitRequested = s_Quitting = HasQuit = false;
        ProjectRoot = Path.GetFullPath(projectRoot);
        PrefsFile = prefsFile == null ? null : Path.GetFullPath(prefsFile);
        Application.s_Platform = platform;
        Random.InitState(seed);
        Time.Reset();
        Input.Reset();
        PlayerPrefs.Load(PrefsFile);
        SceneManager.s_Active = default;
    }

    public static IEnumerable<GameObject> SceneRoots() => s_Roots.ToArray();
    public static GameObject FindPath(string path) => Find(path, true, true);
    // The host names the Nth of an object's active same-named siblings NAME#N (N from 1 in child order), as its show prints them.
    public static string ShownName(GameObject go)
    {
        var same = (go.m_Transform.m_Parent?.m_Children.ConvertAll(t => t.m_GO) ?? s_Roots).FindAll(g => g.m_Active && g.m_Name == go.m_Name);
        return same.Count > 1 && go.m_Active ? go.m_Name + "#" + (same.IndexOf(go) + 1) : go.m_Name;
    }

    public static void Wait(float seconds)
    {
        int n = (int)Math.Ceiling(seconds * 60 - 1e-4);
        for (int i = 0; i < n && !HasQuit; i++)
            Frame();
    }

    public static void Frame()
    {
        if (HasQuit)
            return;
        s_InFrame = true;
        try
        {
            Time.Advance();
            Input.Roll();
            if (s_PendingScene != null && (s_PendingOp == null || s_PendingOp.allowSceneActivation))
                LoadNow();
            while (Time.NextFixedStep())
            {
                StartPass();
                Time.s_InFixed = true;
                Loop(0);
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.s_InFixed = false;
            }
            StartPass();
            Loop(1);
            RunRoutines(false);
            RunInvokes();
            Loop(2);
            s_InEof = true;
            RunRoutines(true);
            s_InEof = false;
            DestroyPass();
            s_Runners.RemoveAll(c => !(c.m_Listed = c.m_On));
            s_Routines.RemoveAll(r => r.m_Done);
            s_Invokes.RemoveAll(i => i.dead);
        }
        finally
        {
            s_InFrame = s_InEof = Time.s_InFixed = false;
        }
        if (s_QuitRequested)
            Quit();
    }

    public static void SetPaused(bool paused)
    {
        Broadcast(paused ? "OnApplicationFocus" : "OnApplicationPause", false);
        Broadcast(paused ? "OnApplicationPause" : "OnApplicationFocus", true);
    }

    public static void Quit()
    {
        if (HasQuit || s_Quitting)
            return;
        s_Quitting = true;
        Broadcast("OnApplicationQuit", null);
        PlayerPrefs.Save();
        HasQuit = true;
    }

    internal static void RequestQuit()
    {
        s_QuitRequested = true;
        if (!s_InFrame)
            Quit();
    }

    static void Broadcast(string message, object arg)
    {
        var comps = new List<Component>();
        foreach (var r in s_Roots.ToArray())
            Walk(r, g => { if (g.m_Live) comps.AddRange(g.m_Comps); });
        foreach (var c in comps)
            if (!c.m_Destroyed)
                Call(c, Msgs.Find(c.GetType(), message, arg == null ? 0 : 1), arg);
    }
    
    // ---- lifecycle ----
    internal static void Attach(GameObject detachedRoot, Transform parent)
    {
        Link(detachedRoot, parent);
        Refresh(detachedRoot);
    }
    static void Link(GameObject go, Transform parent)
    {
        go.m_Transform.Unlink();
        go.m_Transform.Link(parent, true);
    }

    // Brings an object's live state (in the scene and active) up to date, sending Awake/OnEnable/OnDisable, then its children.
    internal static void Refresh(GameObject go)
    {
        var p = go.m_Transform.m_Parent;
        bool want = !go.m_Dying && !go.m_Destroyed && go.m_Active && (p != null ? p.m_GO.m_Live : go.m_SceneRoot);
        if (want == go.m_Live)
            return;
        go.m_Live = want;
        foreach (var c in go.m_Comps.ToArray())
        {
            if (go.m_Live != want)
                return;
            if (c.m_Destroyed)
                continue;
            if (want)
                Added(c);
            else
            {
                if (c.m_On)
                    Disable(c);
                if (c is MonoBehaviour mb)
                    StopRoutines(mb);
            }
        }
        foreach (var t in go.m_Transform.m_Children.ToArray())
        {
            if (go.m_Live != want)
                return;
            if (t.m_Parent == go.m_Transform)
                Refresh(t.m_GO);
        }
    }

    internal static void Added(Component c)
    {
        if (!c.m_GO.m_Live)
            return;
        if (!c.m_Awoken)
        {
            c.m_Awoken = true;
            Call(c, c.m_Msgs.awake, null);
        }
        if (c.m_GO.m_Live && !c.m_On && c.EnabledSelf && !c.m_Destroyed)
            Enable(c);
    }

    internal static void EnabledChanged(Behaviour b)
    {
        if (b.m_Destroyed || !b.m_Awoken || !b.m_GO.m_Live)
            return;
        if (b.enabled && !b.m_On)
            Enable(b);
        else if (!b.enabled && b.m_On)
            Disable(b);
    }

    static void Enable(Component c)
    {
        c.m_On = true;
        var m = c.m_Msgs;
        Call(c, m.onEnable, null);
        if (!c.m_On || c.m_Destroyed)
            return;
        if (m.start == null)
            c.m_Started = true;
        else if (!c.m_Started && !c.m_StartListed)
        {
            c.m_StartListed = true;
            s_StartQueue.Add(c);
        }
        if (m.loop && !c.m_Listed)
        {
            c.m_Listed = true;
            c.m_Update ??= Bind(c, m.update);
            c.m_Fixed ??= Bind(c, m.fixedUpdate);
            c.m_Late ??= Bind(c, m.lateUpdate);
            s_Runners.Add(c);
        }
    }

    static void Disable(Component c)
    {
        c.m_On = false;
        Call(c, c.m_Msgs.onDisable, null);
    }

    static Action Bind(Component c, MethodInfo m)
    {
        if (m == null)
            return null;
        if (m.ReturnType == typeof(void) && m.GetParameters().Length == 0)
            return (Action)m.CreateDelegate(typeof(Action), c);
        return () => Call(c, m, null);
    }

    internal static void Call(Component c, MethodInfo m, object arg)
    {
        if (m == null)
            return;
        try
        {
            var ps = m.GetParameters();
            if (ps.Length > 0 && arg == null && ps[0].ParameterType.IsValueType)
                arg = Activator.CreateInstance(ps[0].ParameterType);
            if (m.Invoke(c, ps.Length == 0 ? null : new[] { arg }) is IEnumerator e && c is MonoBehaviour mb)
                StartRoutine(mb, e);
        }
        catch (Exception e)
        {
            Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
        }
    }

    static void StartPass()
    {
        int n = s_StartQueue.Count;
        for (int i = 0; i < n; i++)
        {
            var c = s_StartQueue[i];
            c.m_StartListed = false;
            if (c.m_Destroyed || c.m_Queued || c.gameObject.m_Queued || c.m_Started || !c.m_On)
                continue;
            c.m_Started = true;
            Call(c, c.m_Msgs.start, null);
        }
        s_StartQueue.RemoveRange(0, n);
    }

    static void Loop(int which)
    {
        int n = s_Runners.Count;
        for (int i = 0; i < n; i++)
        {
            var c = s_Runners[i];
            var a = !c.m_On || !c.m_Started ? null : which == 0 ? c.m_Fixed : which == 1 ? c.m_Update : c.m_Late;
            try
            {
                a?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    // ---- destroy ----
    internal static void Destroy(Object obj, float t)
    {
        if ((object)obj == null || obj.m_Destroyed)
            return;
        if (t > 0)
            s_Delayed.Add((Time.s_Time + t, obj));
        else if (!obj.m_Queued)
        {
            obj.m_Queued = true;
            s_DestroyQueue.Add(obj);
        }
    }

    static void DestroyPass()
    {
        for (int i = 0; i < s_Delayed.Count; i++)
        {
            if (s_Delayed[i].due <= Time.s_Time + 1e-6)
            {
                Destroy(s_Delayed[i].obj, 0);
                s_Delayed.RemoveAt(i--);
            }
        }
        while (s_DestroyQueue.Count > 0)
        {
            var list = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach (var o in list)
                DestroyNow(o);
        }
    }

    internal static void DestroyNow(Object obj)
    {
        if ((object)obj == null || obj.m_Destroyed)
            return;
        if (obj is GameObject go)
        {
            if (go.m_Dying)
                return;
            Walk(go, g => g.m_Dying = true);
            Refresh(go);
            Walk(go, g =>
            {
                foreach (var c in g.m_Comps.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed)
                        Call(c, c.m_Msgs.onDestroy, null);
            });
            go.m_Transform.Unlink();
            MarkDead(go, true);
        }
        else if (obj is Transform)
            Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
        else if (obj is Component c)
        {
            if (c.m_On)
                Disable(c);
            if (c.m_Awoken)
                Call(c, c.m_Msgs.onDestroy, null);
            c.m_GO.m_Comps.Remove(c);
            Dead(c);
        }
        else
            obj.m_Destroyed = true;
    }
    static void Walk(GameObject go, Action<GameObject> action)
    {
        action(go);
        foreach (var t in go.m_Transform.m_Children.ToArray())
            Walk(t.m_GO, action);
    }
    static void MarkDead(GameObject go, bool stop) => Walk(go, g =>
    {
        g.m_Destroyed = true;
        g.m_Live = false;
        foreach (var c in g.m_Comps)
        {
            if (stop)
                Dead(c);
            c.m_Destroyed = true;
        }
    });
    static void Dead(Component c)
    {
        c.m_Destroyed = true;
        c.m_On = false;
        if (c is MonoBehaviour mb)
        {
            StopRoutines(mb);
            CancelInvokes(mb);
        }
    }

    // ---- find ----
    internal static GameObject Find(string path, bool inactive, bool numbered = false)
    {
        if (string.IsNullOrEmpty(path))
            return null;
        var parts = path.TrimStart('/').Split('/');
        foreach (var r in s_Roots.ToArray())
            if (FindIn(r, parts, path[0] == '/', inactive, numbered) is GameObject found)
                return found;
        return null;
    }
    static GameObject FindIn(GameObject go, string[] parts, bool rootOnly, bool inactive, bool numbered)
    {
        if (!inactive && !go.m_Active)
            return null;
        if (Named(go, parts[0], numbered))
        {
            var t = go.m_Transform;
            for (int i = 1; i < parts.Length && t != null; i++)
                t = t.m_Children.Find(c => Named(c.m_GO, parts[i], numbered) && (inactive || c.m_GO.m_Active));
            if (t != null)
                return t.m_GO;
        }
        if (!rootOnly)
            foreach (var c in go.m_Transform.m_Children)
                if (FindIn(c.m_GO, parts, false, inactive, numbered) is GameObject f)
                    return f;
        return null;
    }
    static bool Named(GameObject go, string part, bool numbered) =>
        go.m_Name == part || numbered && part.StartsWith(go.m_Name + "#") && ShownName(go) == part;

    internal static Object FindObject(Type type)
    {
        foreach (var r in s_Roots.ToArray())
            if (FindObjectIn(r, type) is Object found)
                return found;
        return null;
    }
    static Object FindObjectIn(GameObject go, Type type)
    {
        if (!go.m_Active || go.m_Destroyed)
            return null;
        if (type.IsInstanceOfType(go))
            return go;
        foreach (var c in go.m_Comps)
            if (!c.m_Destroyed && type.IsInstanceOfType(c))
                return c;
        foreach (var t in go.m_Transform.m_Children)
            if (FindObjectIn(t.m_GO, type) is Object found)
                return found;
        return null;
    }

    // ---- Invoke ----
    internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
    {
        if (mb.m_Destroyed)
            return;
        mb.m_Invokes++;
        s_Invokes.Add(new Invocation { mb = mb, name = name, due = Time.s_Time + Math.Max(0f, time), rate = rate, seq = s_InvokeSeq++ });
    }
    static void CancelInvokes(MonoBehaviour mb)
    {
        if (mb.m_Invokes > 0)
            foreach (var i in s_Invokes)
                if (!i.dead && i.mb == (object)mb)
                    Kill(i);
    }
    static void Kill(Invocation i)
    {
        i.dead = true;
        i.mb.m_Invokes--;
    }
    static void RunInvokes()
    {
        var due = s_Invokes.FindAll(i => !i.dead && i.due <= Time.s_Time + 1e-6);
        due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
        foreach (var i in due)
        {
            if (i.dead)
                continue;
            if (i.rate > 0)
                i.due += i.rate;
            else
                Kill(i);
            var m = Msgs.Find(i.mb.GetType(), i.name, 0);
            if (m == null)
                Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
            Call(i.mb, m, null);
        }
    }

    // ---- coroutines ----
    internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
    {
        if (routine == null || !mb.m_GO.m_Live || mb.m_Destroyed)
        {
            Debug.LogError(routine == null ? "Coroutine '' couldn't be started!"
                : "Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { m_Owner = mb };
        co.m_Stack.Add(routine);
        mb.m_Routines++;
        s_Routines.Add(co);
        Step(co);
        return co;
    }

    static void StopRoutines(MonoBehaviour mb)
    {
        if (mb.m_Routines > 0)
            foreach (var co in s_Routines.ToArray())
                if (co.m_Owner == (object)mb)
                    Finish(co);
    }

    static void Finish(Coroutine co)
    {
        if (!co.m_Done)
            co.m_Owner.m_Routines--;
        co.m_Done = true;
    }

    // Runs a coroutine to its next yield; a yielded IEnumerator runs nested, other values say when to resume.
    static void Step(Coroutine co)
    {
        while (!co.m_Done)
        {
            var top = co.m_Stack[co.m_Stack.Count - 1];
            bool more;
            try
            {
                more = top.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Finish(co);
                return;
            }
            if (co.m_Done)
                return;
            if (!more)
            {
                co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                if (co.m_Stack.Count == 0)
                    Finish(co);
                continue;
            }
            if (top.Current is IEnumerator inner)
            {
                co.m_Stack.Add(inner);
                continue;
            }
            co.m_Wait = top.Current;
            co.m_Eof = co.m_Wait is WaitForEndOfFrame;
            // Nothing resumes inside the fixed-step loop: a yielded WaitForFixedUpdate is treated
            // like null and resumes after the next frame's Update, where Unity resumes it after
            // the next FixedUpdate.
            co.m_Frame = co.m_Eof && s_InFrame && !s_InEof ? Time.frameCount : Time.frameCount + 1;
            co.m_Until = co.m_Wait is WaitForSeconds w ? Time.s_Time + w.m_Seconds : 0;
            return;
        }
    }

    static void RunRoutines(bool eof)
    {
        int n = s_Routines.Count;
        for (int i = 0; i < n; i++)
        {
            var co = s_Routines[i];
            if (!co.m_Done && co.m_Eof == eof && Time.frameCount >= co.m_Frame && Time.s_Time + 1e-6 >= co.m_Until
                && !(co.m_Wait is Coroutine c && !c.m_Done) && !(co.m_Wait is AsyncOperation op && !op.isDone))
                Step(co);
        }
    }

    // ---- scenes ----
    internal static bool LoadScene(string name, AsyncOperation op)
    {
        // Scenes are read from .layout files under Assets/Scenes rather than from Unity's build
        // settings, and a missing file is the only case treated as not in the build.
        if (!File.Exists(Path.Combine(ProjectRoot, "Assets", "Scenes", name + ".layout")))
        {
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }
        s_PendingScene = name;
        s_PendingOp = op;
        // Outside a frame a plain load runs at once, while Unity's SceneManager.LoadScene
        // completes in the next frame; inside a frame it waits for the start of the next one, as
        // in Unity.
        if (!s_InFrame && op == null)
            LoadNow();
        return true;
    }

    static void LoadNow()
    {
        string name = s_PendingScene;
        var op = s_PendingOp;
        s_PendingScene = null;
        s_PendingOp = null;
        foreach (var r in s_Roots.ToArray())
            if (!r.m_Keep)
                DestroyNow(r);
        var roots = LayoutReader.BuildScene(name);
        SceneManager.s_Active = new Scene(name);
        Time.s_LevelStart = Time.s_Time;
        foreach (var r in roots)
            Link(r, null);
        foreach (var r in roots)
            Refresh(r);
        op?.Done();
    }
}
