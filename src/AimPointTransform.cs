using UnityEngine;

/// <summary>
/// The position and rotation of a transform (a weapon's muzzle) as an aim point; with no transform
/// it is the world origin, facing forward.
/// </summary>
public class AimPointTransform : ITransform
{
    private readonly Transform m_TF;

    public AimPointTransform(Transform tf)
    {
        m_TF = tf;
    }

    public void GetInfo(out Vector3 pos, out Quaternion rot)
    {
        if (m_TF == null)
        {
            pos = TransUtil.V3Zero;
            rot = TransUtil.RotZero;
            return;
        }
        pos = m_TF.position;
        rot = m_TF.rotation;
    }

    public Transform GetPoint()
    {
        return m_TF;
    }
}
