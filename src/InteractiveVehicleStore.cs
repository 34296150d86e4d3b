/*
 * Spawns vehicles at preset zones and clears each zone before spawning. Awake rebuilds each zone's
 * rotation, snaps spawn heights to the terrain and places one trigger prefab per zone.
 * CreateVehicleInZone finds a zone by ID, runs an overlap box over it to remove parked vehicles
 * and lift characters, then instantiates a car or motorcycle prefab at the zone's position and
 * rotation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Qua is not serialized, so the constructor only sets it from the default rotation; it has to be
/// rebuilt with SetQua after the inspector values are loaded.
/// </summary>
[Serializable]
public class InteractiveCreateZone
{
    public int ID;
    public Vector3 PositionTriggerZone;
    public Vector3 Position;
    public Vector3 Center;
    public Vector3 HalfSize;
    public Vector3 Rotation;
    [NonSerialized, HideInInspector]
    public Quaternion Qua;
    
    public InteractiveCreateZone()
    {
        SetQua();
    }

    public void SetQua()
    {
        Qua = Quaternion.Euler(Rotation);
    }
}

public class InteractiveVehicleStore : MonoBehaviour
{
    public InteractiveCreateZone[] InteractiveZones;
    public GameObject TriggerPrefab;

    /// <summary>
    /// Reused overlap buffer; only the first 5 colliders found in a zone are handled.
    /// </summary>
    Collider[] arrayCLD;

    void Awake()
    {
        arrayCLD = new Collider[5];
        foreach (InteractiveCreateZone z in InteractiveZones)
            z.SetQua();
        CreateTriggerZones();
    }

    void CreateTriggerZones()
    {
        if (TriggerPrefab==null)
        {
            return;
        }
        GameObject t;
        int len = InteractiveZones.Length;
        for (int i = 0; i < len; i++)
        {
            // Only the vehicle spawn point is snapped to the terrain, 0.1 units above it. Triggers
            // are placed at PositionTriggerZone as given, with no rotation.
            InteractiveZones[i].Position.y = ControllerTerrain.GetMeshHeight(InteractiveZones[i].Position) + 0.1f;
            t = Instantiate(TriggerPrefab, InteractiveZones[i].PositionTriggerZone, TransUtil.RotZero);
        }
        // Cleared so that a second call returns early and does not place the triggers again.
        TriggerPrefab = null;
    }

    /// <summary>
    /// The first zone with a matching ID wins. An unknown ID creates and returns an empty scene
    /// object named "EmptyCar". A known zone with an unsupported category or a missing prefab
    /// returns null.
    /// </summary>
    public GameObject CreateVehicleInZone(int zoneID, int type, int category)
    {
        int i;
        int len = InteractiveZones.Length;
        for (i = 0; i < len; i++)
        {
            if (InteractiveZones[i].ID == zoneID)
            {
                CheckZone(InteractiveZones[i]);
                return CreateVeh(InteractiveZones[i], type, category);
            }
        }
        return new GameObject("EmptyCar");
    }

    public GameObject CreateVehicleInZone(int zoneID, IdentifierClass id)
    {
        // Passes id.ID as the vehicle type and id.Type as the category.
        return CreateVehicleInZone(zoneID, id.ID, id.Type);
    }

    GameObject CreateVeh(InteractiveCreateZone icz, int type, int category)
    {
        GameObject prefab;
        switch ((CategoryVehicle)category)
        {
            case CategoryVehicle.CAR:
                prefab = StaticDataObjects.Cars.GetPrefab(type, 2);
                break;
            case CategoryVehicle.MOTORCYCLE:
                prefab = StaticDataObjects.Moto.GetPrefab(type, 2);
                break;
            default:
                prefab = null;
                break;
        }
        if (prefab == null)
        {
            return null;
        }
        prefab = Instantiate(prefab);
        Transform tf = prefab.transform;
        tf.position = icz.Position;
        tf.rotation = icz.Qua;
        return prefab;
    }

    GameObject CreateVeh(InteractiveCreateZone icz, IdentifierClass id)
    {
        return CreateVeh(icz, id.ID, id.Type);
    }

    void CheckZone(InteractiveCreateZone icz)
    {
        // Checks all layers and ignores trigger colliders, so the zone triggers created above are
        // not caught.
        int count = Physics.OverlapBoxNonAlloc(icz.Center, icz.HalfSize, arrayCLD, icz.Qua, -1, QueryTriggerInteraction.Ignore);
        if (count == 0)
        {
            return;
        }
        CarInfo c;
        GameObject go;
        CharacterInfo chInfo;
        List<GameObject> deleteObjects = new List<GameObject>();
        for (int i = 0; i < count; i++)
        {
            // A vehicle or character can have several colliders in the buffer; deleteObjects makes
            // each root count only once.
            go = arrayCLD[i].gameObject;
            if (deleteObjects.Contains(go))
                continue;

            c = go.GetComponent<CarInfo>();
            if (c != null)
            {
                // Only vehicles whose AI component is disabled are destroyed. Vehicles with AI
                // running are recorded but left in place.
                if (!c.AI.enabled)
                {
                    Destroy(c.GO);
                }
                deleteObjects.Add(c.GO);
            }
            else
            {
                chInfo = go.GetComponent<CharacterInfo>();
                if (chInfo != null)
                {
                    // Characters are moved 3 units up instead of removed, so they are out of the
                    // way of the new vehicle.
                    chInfo.TF.position += TransUtil.V3Up * 3f;
                    deleteObjects.Add(chInfo.GO);
                }
            }
        }
    }
}
