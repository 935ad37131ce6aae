// Stand-in for Unity's UnityEngine.Transform and RectTransform (Unity is not on this machine): a parent chain with position, rotation and scale; no layout engine.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    [SerializeField] Vector3 m_LocalPosition;
    [SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
    [SerializeField] Vector3 m_LocalScale = Vector3.one;
    internal Transform m_Parent;
    internal readonly List<Transform> m_Children = new List<Transform>();

    internal void TakeOver(Transform old)
    {
        m_LocalPosition = old.m_LocalPosition;
        m_LocalRotation = old.m_LocalRotation;
        m_LocalScale = old.m_LocalScale;
        m_Parent = old.m_Parent;
        if (m_Parent != null)
            m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
        m_Children.AddRange(old.m_Children);
        foreach (var c in m_Children)
            c.m_Parent = this;
    }

    public Transform parent { get => m_Parent; set => SetParent(value, true); }
    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        if (p == m_Parent)
            return;
        for (var t = p; t != null; t = t.m_Parent)
        {
            if (t == this)
            {
                Debug.LogError("SetParent: " + name + " cannot be a child of itself");
                return;
            }
        }
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        bool scene = InScene;
        Unlink();
        Link(p, scene);
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        Engine.Refresh(m_GO);
    }
    internal bool InScene => root.m_GO.m_SceneRoot;
    internal void Unlink()
    {
        if (m_Parent != null)
            m_Parent.m_Children.Remove(this);
        else if (m_GO.m_SceneRoot)
            Engine.s_Roots.Remove(m_GO);
        m_GO.m_SceneRoot = false;
        m_Parent = null;
    }
    internal void Link(Transform p, bool sceneRoot)
    {
        m_Parent = p;
        if (p != null)
            p.m_Children.Add(this);
        else if (sceneRoot)
        {
            m_GO.m_SceneRoot = true;
            Engine.s_Roots.Add(m_GO);
        }
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;

    public Transform root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
    public int childCount => m_Children.Count;
    public Transform GetChild(int index) => m_Children[index];
    public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
        {
            t = part == ".." ? t.m_Parent : t.m_Children.Find(c => c.m_GO.m_Name == part);
            if (t == null)
                return null;
        }
        return t;
    }
    public void SetAsLastSibling()
    {
        if (m_Parent != null)
            Move(m_Parent.m_Children, this);
        else if (m_GO.m_SceneRoot)
            Move(Engine.s_Roots, m_GO);
    }
    static void Move<T>(List<T> l, T item)
    {
        l.Remove(item);
        l.Add(item);
    }

    public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
    public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
    public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
    public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
    public Vector3 position
    {
        get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
        set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
        set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    /// <summary>
    /// Scales are multiplied per axis and rotation is ignored, unlike Unity, where a child rotated
    /// 90 degrees about z under a parent scaled (2, 1, 1) reports a lossyScale of about (1, 2, 1)
    /// rather than (2, 1, 1).
    /// </summary>
    public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

    public Vector3 TransformPoint(Vector3 p)
    {
        var w = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
        return m_Parent == null ? w : m_Parent.TransformPoint(w);
    }
    public Vector3 InverseTransformPoint(Vector3 p)
    {
        if (m_Parent != null)
            p = m_Parent.InverseTransformPoint(p);
        var v = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
        return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
    }

    public void Rotate(Vector3 eulers) => m_LocalRotation *= Quaternion.Euler(eulers);
    public void Rotate(Vector3 axis, float angle) => m_LocalRotation *= Quaternion.AngleAxis(angle, axis);
}

// A plain rectangle: rect is sizeDelta around the pivot.
public sealed class RectTransform : Transform
{
    [SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
    [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
    public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
    public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
    /// <summary>
    /// Unity also adds the parent's size between stretched anchors; with no anchors here, rect is
    /// sizeDelta alone, so pivot (0.5, 0.5) and size (100, 100) give a rect at x = -50, y = -50.
    /// </summary>
    public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
}
