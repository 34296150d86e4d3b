/*
 * Bundles one raycast hit with its direction, impulse and the GameObjects involved; the
 * constructor fills Position, Target and PartTarget from the hit itself.
 */
using UnityEngine;

public struct HitInfo
{
    public RaycastHit Hit;

    public Vector3 Direction;
    public Vector3 Position;

    public float LogicImpulse;

    public GameObject Target;
    public GameObject Subject;
    public GameObject PartTarget;

    public HitInfo(GameObject subject, ref RaycastHit hit, ref Vector3 dir, float impulse)
    {
        Hit = hit;
        Direction = dir;
        LogicImpulse = impulse;
        Position = hit.point;
        // Target comes from hit.transform, which is the attached Rigidbody's object when there is
        // one, while PartTarget is the exact collider hit.
        Target = hit.transform.gameObject;
        Subject = subject;
        PartTarget = hit.collider.gameObject;
    }
}
