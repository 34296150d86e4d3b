using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wrecks left where vehicles exploded: the kind's wrecked prefab, shaped by the vehicle's
/// deformed mesh when there is one. They stay until Clear.
/// </summary>
public static class WreckedVehiclesController
{
    private static readonly List<GameObject> s_Wrecks = new List<GameObject>();

    /// <summary>
    /// Does nothing when the vehicle's kind has no wrecked prefab.
    /// </summary>
    public static void PutWreckAtPos(GroundVehicle veh, MeshFilter deformedMesh)
    {
        GameObject prefab = veh.ID.Type == (int)CategoryVehicle.MOTORCYCLE
            ? StaticDataObjects.Moto.GetPrefab(veh.ID.ID, (int)PrefabTypeVehicle.WRECKED)
            : StaticDataObjects.Cars.GetPrefab(veh.ID.ID, (int)PrefabTypeVehicle.WRECKED);
        if (prefab == null)
            return;

        GameObject wreck = Object.Instantiate(prefab, veh.TF.position, veh.TF.rotation);
        if (deformedMesh != null)
        {
            MeshFilter filter = wreck.GetComponentInChildren<MeshFilter>();
            if (filter != null)
                filter.sharedMesh = deformedMesh.sharedMesh;
        }
        s_Wrecks.Add(wreck);
    }

    public static void Clear()
    {
        for (int i = 0; i < s_Wrecks.Count; i++)
        {
            if (s_Wrecks[i] != null)
                Object.Destroy(s_Wrecks[i]);
        }
        s_Wrecks.Clear();
    }
}
