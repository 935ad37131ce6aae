// Stand-in for Unity's UnityEngine.GameObject, Component, Behaviour and MonoBehaviour (Unity is not on this machine); only what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Headless;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> m_Comps = new List<Component>();
    internal Transform m_Transform;
    internal bool m_Active = true, m_Live, m_SceneRoot, m_Keep, m_Dying;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) => Engine.Attach(this, null);
    GameObject(string name, bool detached)
    {
        m_Name = name;
        AddComponent(typeof(Transform));
    }
    internal static GameObject CreateDetached(string name) => new GameObject(name, true);

    public Transform transform => m_Transform;
    public GameObject gameObject => this;
    public bool activeSelf => m_Active;
    public bool activeInHierarchy
    {
        get
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (!t.m_GO.m_Active)
                    return false;
            return true;
        }
    }
    /// <summary>
    /// Any int is stored as the layer in this stub, unlike Unity, which logs an error for a layer
    /// outside 0 to 31.
    /// </summary>
    public int layer { get; set; }
    /// <summary>
    /// Any string can be set as a tag in this stub, unlike Unity, which throws when the tag is not
    /// defined in the project's tag list.
    /// </summary>
    public string tag { get; set; } = "Untagged";
    public bool CompareTag(string tag) => this.tag == tag;
    public void SetActive(bool value)
    {
        if (m_Active == value)
            return;
        m_Active = value;
        Engine.Refresh(this);
    }
    public static GameObject Find(string name) => Engine.Find(name, false);

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        var c = Create(type);
        if (c is Transform t)
        {
            if (m_Transform != null)
            {
                if (type.IsInstanceOfType(m_Transform))
                    return m_Transform;
                t.TakeOver(m_Transform);
                m_Transform.m_Destroyed = true;
                m_Comps.RemoveAt(0);
            }
            m_Transform = t;
            m_Comps.Insert(0, t);
            return t;
        }
        m_Comps.Add(c);
        Engine.Added(c);
        return c;
    }
    // Unity's serializer gives a serialized UnityEvent field an instance even where the script leaves it null.
    static readonly Dictionary<Type, FieldInfo[]> s_EventFields = new Dictionary<Type, FieldInfo[]>();
    static FieldInfo[] EventFields(Type type)
    {
        if (!s_EventFields.TryGetValue(type, out var fields))
            s_EventFields[type] = fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract
                    && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))).ToArray();
        return fields;
    }
    internal Component Create(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        foreach (var f in EventFields(type))
            if (f.GetValue(c) == null)
                f.SetValue(c, Activator.CreateInstance(f.FieldType, true));
        c.m_GO = this;
        c.m_Msgs = Msgs.Of(type);
        return c;
    }

    public T GetComponent<T>()
    {
        foreach (var c in m_Comps)
            if (c is T t)
                return t;
        return default;
    }
    public Component GetComponent(Type type) => m_Comps.Find(type.IsInstanceOfType);
    public T[] GetComponents<T>() => Gather<T>(false, true, false).ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) { var l = Gather<T>(true, includeInactive, true); return l.Count > 0 ? l[0] : default; }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Gather<T>(true, includeInactive, false).ToArray();
    List<T> Gather<T>(bool children, bool inactive, bool first)
    {
        var list = new List<T>();
        if (!children || inactive || activeInHierarchy)
            Gather(this, list, children, inactive, first);
        return list;
    }
    static void Gather<T>(GameObject go, List<T> list, bool children, bool inactive, bool first)
    {
        foreach (var c in go.m_Comps)
        {
            if (c is T t && !c.m_Destroyed)
            {
                list.Add(t);
                if (first)
                    return;
            }
        }
        if (children)
        {
            foreach (var ch in go.m_Transform.m_Children)
            {
                if (inactive || ch.m_GO.m_Active)
                    Gather(ch.m_GO, list, true, inactive, first);
                if (first && list.Count > 0)
                    return;
            }
        }
    }

    public void SendMessage(string methodName, object value)
    {
        if (!m_Live)
            return;
        foreach (var c in m_Comps.ToArray())
            if (!c.m_Destroyed)
                Engine.Call(c, Msgs.Find(c.GetType(), methodName, value == null ? 2 : 1), value);
    }
}

public class Component : Object
{
    internal GameObject m_GO;
    internal Msgs m_Msgs;
    internal bool m_Awoken, m_Started, m_On, m_Listed, m_StartListed;
    internal Action m_Update, m_Fixed, m_Late;

    internal virtual bool EnabledSelf => true;
    internal override string GetName() => m_GO != null ? m_GO.name : m_Name;
    internal override void SetName(string v) { if (m_GO != null) m_GO.name = v; else m_Name = v; }
    public GameObject gameObject => m_GO;
    public Transform transform => m_GO.m_Transform;
    public string tag { get => m_GO.tag; set => m_GO.tag = value; }
    public bool CompareTag(string tag) => m_GO.CompareTag(tag);
    public T GetComponent<T>() => m_GO.GetComponent<T>();
    public T[] GetComponents<T>() => m_GO.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => m_GO.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GO.GetComponentsInChildren<T>(includeInactive);
    /// <summary>
    /// Parents on inactive GameObjects are searched too in this stub, unlike Unity, whose
    /// GetComponentInParent without includeInactive returns only components on active GameObjects.
    /// </summary>
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.m_Parent)
            if (t.m_GO.GetComponent<T>() is T c)
                return c;
        return default;
    }
}

public class Behaviour : Component
{
    [SerializeField] bool m_Enabled = true;
    internal override bool EnabledSelf => m_Enabled;
    public bool enabled
    {
        get => m_Enabled;
        set
        {
            if (m_Enabled == value)
                return;
            m_Enabled = value;
            Engine.EnabledChanged(this);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal int m_Routines, m_Invokes;

    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
}
