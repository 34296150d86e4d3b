/*
 * Target wrapper around a Transform that reads the target's position and rotation, giving
 * TransUtil defaults when no target is set.
 */
using UnityEngine;

public class TransformTarget : AbstractTarget<Transform>
{
    public override bool CheckTarget(Transform target)
    {
        // A match means the same Transform as the current target.
        return target == _target;
    }

    public Vector3 GetPosition()
    {
        return _target == null ? TransUtil.V3Zero : _target.position;
    }

    public Quaternion GetRotation()
    {
        return _target == null ? TransUtil.RotZero : _target.rotation;
    }

    public bool GetPosition(ref Vector3 pos)
    {
        // Returns true when there is no target and leaves pos untouched, so a false result means
        // pos was filled in.
        bool flag = _target == null;
        if (!flag) pos = _target.position;
        return flag;
    }

    public bool GetPosition(ref Quaternion rot)
    {
        bool flag = _target == null;
        if (!flag) rot = _target.rotation;
        return flag;
    }

    public bool GetPosAndRot(out Vector3 pos, out Quaternion rot)
    {
        // Both outputs are always assigned, and the flag again means the target is missing.
        bool flag = _target == null;
        pos = flag ? TransUtil.V3Zero : _target.position;
        rot = flag ? TransUtil.RotZero : _target.rotation;
        return flag;
    }
}
