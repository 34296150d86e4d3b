using UnityEngine;
using System.Reflection;

public static class ComponentHelper
{
    /// <summary>
    /// Copies public properties and fields declared on the exact runtime type, not inherited ones,
    /// from other into comp. It returns null when the types differ.
    /// </summary>
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();
        if (type != other.GetType()) return null; // type mis-match
        BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch
                { } // Some properties throw when set; they are skipped.
            }
        }
        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
            // Field copies are not guarded, unlike property sets.
            finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }

    //Generate a component in the GameObject based on the values of a passed component
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // Adds a new T and fills it from toAdd. The result is null if toAdd's runtime type is not
        // T.
        return go.AddComponent<T>().GetCopyOf(toAdd) as T;
    }
}
