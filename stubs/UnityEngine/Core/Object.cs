// Stand-in for Unity's UnityEngine.Object, the engine attributes and message lookup (Unity is not on this machine); only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Headless;

namespace UnityEngine;

public class Object
{
    static int s_NextId;
    readonly int m_Id = ++s_NextId;
    internal bool m_Destroyed, m_Queued;
    internal string m_Name = "";

    public string name { get => GetName(); set => SetName(value); }
    internal virtual string GetName() => m_Name;
    internal virtual void SetName(string v) => m_Name = v;
    public override int GetHashCode() => m_Id;
    public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
    public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
    static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
    public static implicit operator bool(Object o) => !IsNull(o);
    public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj) => Engine.Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);
    /// <summary>
    /// A component or child object marks its root here, so the whole hierarchy is kept; Unity
    /// instead applies DontDestroyOnLoad only to root GameObjects and warns for any other.
    /// </summary>
    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go != null)
            go.transform.root.gameObject.m_Keep = true;
    }

    internal Object ShallowClone() => (Object)MemberwiseClone();
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);

    public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindObject(typeof(T));
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

// Messages the engine sends by name: looked up once per type (any visibility, most-derived first).
internal sealed class Msgs
{
    static readonly Dictionary<Type, Msgs> s_ByType = new Dictionary<Type, Msgs>();
    static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
    internal MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy;
    internal bool loop;

    internal static Msgs Of(Type t)
    {
        if (!s_ByType.TryGetValue(t, out var m))
        {
            m = new Msgs
            {
                awake = Find(t, "Awake", 0), onEnable = Find(t, "OnEnable", 0), start = Find(t, "Start", 0),
                update = Find(t, "Update", 0), fixedUpdate = Find(t, "FixedUpdate", 0), lateUpdate = Find(t, "LateUpdate", 0),
                onDisable = Find(t, "OnDisable", 0), onDestroy = Find(t, "OnDestroy", 0)
            };
            m.loop = m.update != null || m.fixedUpdate != null || m.lateUpdate != null;
            s_ByType[t] = m;
        }
        return m;
    }

    // args: 0 = only a parameterless method, 1 = prefer one parameter, 2 = prefer none, else one parameter.
    internal static MethodInfo Find(Type type, string name, int args)
    {
        var key = (type, name, args);
        if (s_Methods.TryGetValue(key, out var found))
            return found;
        for (var t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
        {
            foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (m.Name != name || m.IsGenericMethodDefinition)
                    continue;
                int n = m.GetParameters().Length;
                if (n > 1 || (args == 0 && n == 1))
                    continue;
                if (found == null || (args == 1 ? n == 1 : n == 0))
                    found = m;
            }
        }
        s_Methods[key] = found;
        return found;
    }
}
