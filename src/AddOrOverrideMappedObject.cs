/*
 * Applies sprite and priority overrides chosen in the inspector to a MappedObject, and sets its
 * MaxDist to -1. Awake first looks for a MappedObject on this GameObject. Failing that, it looks
 * for a spawner: the serialized one, or one on this GameObject. With no spawner it adds a
 * MappedObject here and overrides that. Otherwise it overrides the spawner's current object and
 * repeats the override on each later spawn through OnSpawn.
 */
using UnityEngine;
using GameMaps;
using PrilaVan;

public class AddOrOverrideMappedObject : MonoBehaviour
{
    [SerializeField] private IObjectForWaypoint m_Spawner;
    private MappedObject m_MO;
    [Header("MappedObjectOverrideInfo:")]
    [Header("Sprite:")]
    [SerializeField] private bool overrideSprite;
    [SerializeField] private Sprite sprite;
    [Header("Priority:")]
    [SerializeField] private bool overridePriority;
    [SerializeField] private int priority;

    private void Awake()
    {
        if (OverrideMO(GetComponent<MappedObject>()))
        {
            return;
        }

        if(m_Spawner == null)
        {
            m_Spawner = GetComponent<IObjectForWaypoint>();
        }
        if (m_Spawner == null)
        {
            OverrideMO(gameObject.AddComponent<MappedObject>());
            return;
        }

        GameObject obj = m_Spawner.Get();
        if(obj != null)
        {
            OverrideMO(obj.GetComponent<MappedObject>());
        }
        m_Spawner.OnSpawn += OverrideOnSpawn;
    }

    private void OverrideOnSpawn(GameObject obj)
    {
        OverrideMO(obj.GetComponent<MappedObject>());
    }

    /// <summary>
    /// Returns false only for a null component. A negative MaxDist is what MappedObject.Awake reads
    /// as always visible.
    /// </summary>
    private bool OverrideMO(MappedObject mo)
    {
        if (mo == null)
        {
            return false;
        }

        if (overrideSprite)
        {
            mo.Sprite = sprite;
        }
        if (overridePriority)
        {
            mo.OverridePriority = true;
            mo.Priority = priority;
        }
        mo.MaxDist = -1f;

        return true;
    }
}
