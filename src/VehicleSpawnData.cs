/*
 * Serializable record of a vehicle spawn position, a facing direction and a byte isActive flag.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleSpawnData
{
    public Vector3 position;
    public Vector3 forward;
    public byte isActive;
}
