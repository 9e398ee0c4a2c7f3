using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Transform helpers; FindChildRecursively can also be called as an extension method.
/// </summary>
public static class TransformCategory
{
    /// <summary>
    /// Destroys every direct child. Destroy takes effect at the end of the frame.
    /// </summary>
    public static void DestroyChildren(Transform parent)
    {
        foreach (Transform child in GetChildren(parent, false))
        {
            Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// The direct children in sibling order, or all descendants depth first when recursive.
    /// </summary>
    public static Transform[] GetChildren(Transform parent, bool recursive)
    {
        var children = new List<Transform>();
        foreach (Transform child in parent)
        {
            children.Add(child);
            if (recursive)
            {
                children.AddRange(GetChildren(child, true));
            }
        }
        return children.ToArray();
    }

    /// <summary>
    /// The first descendant with this name: a direct child first, then depth first. Null when
    /// there is none.
    /// </summary>
    public static Transform FindChildRecursively(this Transform parent, string name)
    {
        Transform found = parent.Find(name);
        if (found != null)
        {
            return found;
        }
        foreach (Transform child in parent)
        {
            found = child.FindChildRecursively(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// The first T on this transform or one of its parents, active or not. Null when there is none.
    /// </summary>
    public static T FindComponentInParents<T>(Transform transform) where T : Component
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            T component = t.GetComponent<T>();
            if (component != null)
            {
                return component;
            }
        }
        return null;
    }
}
