using System;
using UnityEngine;

/// <summary>
/// Settings of a physics query: a sphere of Radius at Position1, cast along Direction for up to
/// Distance (CastHitsInfo), or overlapped where it stands (ExplosionDamage).
/// </summary>
[Serializable]
public struct PhysicsCastData
{
    public PhysicsCast PhysicsCast;
    public TypePhysicsCheck PhysicsCheck;
    public Vector3 Position1;
    public Vector3 Direction;
    public float Radius;
    public float Distance;
    public QueryTriggerInteraction QueryTrigger;
}
