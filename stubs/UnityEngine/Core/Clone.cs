// Stand-in for Unity's Instantiate (Unity is not on this machine): clones an object tree by copying serialized fields, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Headless;

public static partial class Engine
{
    internal static Object Clone(Object original)
    {
        if (original == null)
            throw new ArgumentException("The Object you want to instantiate is null.");
        var src = original as GameObject ?? (original as Component)?.m_GO;
        if (src == null)
            return original.ShallowClone();
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var root = CloneTree(src, map);
        root.m_Name = src.m_Name + "(Clone)";
        foreach (var pair in map)
            if (pair.Key is Component)
                CopyFields(pair.Key, pair.Value, map, 0);
        Link(root, null);
        root.m_Transform.position = src.m_Transform.position;
        root.m_Transform.rotation = src.m_Transform.rotation;
        Refresh(root);
        return map[original];
    }

    static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map)
    {
        var g = GameObject.CreateDetached(s.m_Name);
        g.m_Active = s.m_Active;
        g.layer = s.layer;
        g.tag = s.tag;
        map[s] = g;
        foreach (var c in s.m_Comps)
        {
            if (c.m_Destroyed)
                continue;
            if (c is Transform)
                map[c] = c.GetType() == g.m_Transform.GetType() ? g.m_Transform : g.AddComponent(c.GetType());
            else
            {
                var n = g.Create(c.GetType());
                g.m_Comps.Add(n);
                map[c] = n;
            }
        }
        foreach (var t in s.m_Transform.m_Children)
            CloneTree(t.m_GO, map).m_Transform.Link(g.m_Transform, false);
        return g;
    }

    static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
    static FieldInfo[] Fields(Type t)
    {
        if (!s_Fields.TryGetValue(t, out var fs))
            s_Fields[t] = fs = Array.FindAll(t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false)
                    && !f.IsInitOnly && Serialized(f.FieldType));
        return fs;
    }
    static bool Serialized(Type t)
    {
        if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t))
            return !t.IsPointer;
        if (t.IsArray)
            return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serialized(t.GetElementType());
        if (t.IsGenericType)
            return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
        return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
    }
    static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
    {
        for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            foreach (var f in Fields(t))
                f.SetValue(to, Copy(f.GetValue(from), map, depth));
    }
    // Arrays, lists and [Serializable] classes are copied deeply; references into the cloned tree point to the copies.
    static object Copy(object v, Dictionary<Object, Object> map, int depth)
    {
        if (v == null || v is string || v.GetType().IsValueType)
            return v;
        if (v is Object o)
            return map.TryGetValue(o, out var n) ? n : o;
        if (v is UnityEventBase ev)
            return ev.CloneRemapped(x => (object)x != null && map.TryGetValue(x, out var m) ? m : x);
        // Values nested more than eight levels below a component field become null here, while
        // Unity's serializer stops at its own limit of ten levels.
        if (depth > 8)
            return null;
        if (v is Array a)
        {
            var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++)
                r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
            return r;
        }
        if (v is IList list)
        {
            var r = (IList)Activator.CreateInstance(v.GetType());
            foreach (var e in list)
                r.Add(Copy(e, map, depth + 1));
            return r;
        }
        var c = Serial.New(v.GetType());
        CopyFields(v, c, map, depth + 1);
        return c;
    }
}
