/*
 * Resolves named scene objects that act as parents for spawned content, so callers get one shared
 * Transform per name. Names can be slash-separated paths. Each lookup tries GameObject.Find first,
 * then walks any later path segments as child names, and creates a new root object when nothing is
 * found. Results are kept in a static cache keyed by the exact name string, so later calls reuse
 * the same object until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ConstantObjects
{
    public const string ROOT_INTERACTIVE = "ROOT_INTERACTIVE";
    public const string ROOT_NPC = "ROOT_NPC";
    public const string ROOT_VEHICLES = "ROOT_VEHICLES";
    public const string ROOT_HIT_EFFECTS = "ROOT_HIT_EFFECTS";
    public const string ROOT_PROJECTILES = "ROOT_PROJECTILES";
    public const string ROOT_CONTROLLERS = "CONTROLLERS";
    public const string ROOT_CONTROLLERS_MISC = "CONTROLLERS/MISC";
    public const string ROOT_CONTROLLERS_GAME_MISC = "CONTROLLERS/GAME/MISC";


    /// <summary>
    /// Keyed by the name after the empty-name substitution, so the default path and an explicit
    /// "CONTROLLERS/GAME/MISC" share one entry.
    /// </summary>
    static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>(10);
    /// <summary>
    /// Extension on Transform that reparents while keeping the world position, because
    /// worldPositionStays is passed as true. An empty name defaults to the shared misc controllers
    /// object here, unlike GetGlobalObject's own default of false.
    /// </summary>
    public static void SetParent(this Transform tf, string name, bool _defaultParent = true)
    {
        tf.SetParent(GetGlobalObject(name, _defaultParent), true);
    }

    public static Transform GetGlobalObject(string name, bool _defaultObject = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            if (_defaultObject)
            {
                name = ROOT_CONTROLLERS_GAME_MISC;
            }
            else
            {
                // With no default requested, an empty name turns into a separate placeholder
                // object named after this class, so it is kept apart from real roots.
                name = typeof(ConstantObjects) + " error: Name is null";
            }
        }
        GameObject find;
        // Resolved objects are cached; a destroyed cached object is looked up again.
        if (!cache.TryGetValue(name, out find) || find == null)
        {
            var splitName = name.Split('/');
            find = GameObject.Find(name);
            if (find != null)
            {
                Transform foundSubObject = find.transform;
                // Starts at segment 1 because segment 0 names the object that Find already
                // returned; each later segment is looked up as a child of the previous one, and
                // the loop stops at the first missing child.
                for (int i = 1; i < splitName.Length; i++)
                {
                    foundSubObject = foundSubObject.Find(splitName[i]);
                    if (foundSubObject == null)
                    {
                        break;
                    }
                }
                // If a segment was missing, foundSubObject is null and the object Find returned is
                // kept instead of the deeper child.
                if (foundSubObject != null)
                {
                    find = foundSubObject.gameObject;
                }
            }
            if (find == null)
            {
                // The created object is a scene root whose name is the whole string, slashes
                // included, so a later GameObject.Find on a multi-part path will not match it; the
                // cache is what lets later calls reuse it.
                find = new GameObject(name);
            }
            cache[name] = find;
        }
        return find.transform;
    }
}
