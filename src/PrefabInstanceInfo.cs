using System;
using UnityEngine;

/// <summary>
/// The prefab a PrefabInstance creates. The instance takes the place's position and rotation
/// and its parent, so it outlives the place when that is destroyed.
/// </summary>
[Serializable]
public class PrefabInstanceInfo
{
    [SerializeField]
    private GameObject m_Prefab;

    public GameObject Instance(Transform place)
    {
        return UnityEngine.Object.Instantiate(m_Prefab, place.position, place.rotation, place.parent);
    }
}
