/*
 * Extension methods the scripts call: a copy of a color or vector with some components replaced
 * or scaled, and the same action on every child of a transform.
 */
using UnityEngine;

public static class Extensions
{
    public static Color NewA(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    public static Vector2 NewX(this Vector2 v, float x)
    {
        v.x = x;
        return v;
    }

    public static Vector3 NewXY(this Vector3 v, float x, float y)
    {
        v.x = x;
        v.y = y;
        return v;
    }

    public static Vector3 ScaleXY(this Vector3 v, float x, float y)
    {
        v.x *= x;
        v.y *= y;
        return v;
    }

    public static void SetActiveAllChildren(this Transform transform, bool active)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(active);
        }
    }

    public static void DestroyAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }
}
