using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
    /// <summary>
    /// The child named name, searched through the whole hierarchy when deep, else among the
    /// direct children; null when there is none.
    /// </summary>
    public static Transform FindTF(this Transform tf, string name, bool deep)
    {
        for (int i = 0; i < tf.childCount; i++)
        {
            Transform child = tf.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            if (deep)
            {
                Transform found = child.FindTF(name, true);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    public static Transform FindAimTF(this Transform tf, string name)
    {
        return tf.FindTF(name, true);
    }
}

/// <summary>
/// Reuses instances of a prefab: Spawn takes one recycled earlier or makes a new one, Recycle
/// puts an instance made by Spawn away inactive and destroys any other object.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<GameObject, Stack<GameObject>> pooled = new Dictionary<GameObject, Stack<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> spawned = new Dictionary<GameObject, GameObject>();

    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        Stack<GameObject> stack;
        GameObject obj = null;
        if (pooled.TryGetValue(prefab, out stack))
        {
            while (obj == null && stack.Count > 0)
            {
                obj = stack.Pop();
            }
        }
        if (obj == null)
        {
            obj = Object.Instantiate(prefab, position, rotation, parent);
            spawned[obj] = prefab;
        }
        else
        {
            obj.transform.SetParent(parent, false);
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            obj.SetActive(true);
        }
        return obj;
    }

    public static GameObject DefaultSpawn(this GameObject prefab)
    {
        return prefab.Spawn(prefab.transform.position, prefab.transform.rotation);
    }

    public static void Recycle(this GameObject obj)
    {
        GameObject prefab;
        if (!spawned.TryGetValue(obj, out prefab))
        {
            Object.Destroy(obj);
            return;
        }
        Stack<GameObject> stack;
        if (!pooled.TryGetValue(prefab, out stack))
        {
            pooled[prefab] = stack = new Stack<GameObject>();
        }
        obj.SetActive(false);
        stack.Push(obj);
    }

    public static void Recycle(this Component component)
    {
        component.gameObject.Recycle();
    }
}
