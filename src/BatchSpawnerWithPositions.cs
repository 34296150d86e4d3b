/*
 * Lets callers supply spawn points directly as world positions, each with TransUtil.RotZero
 * rotation, instead of marker transforms.
 */
using UnityEngine;

public class BatchSpawnerWithPositions : BatchSpawnerIterative
{
    public void SetPosition(Vector3 pos)
    {
        // An existing one-slot array is reused; any other size is replaced.
        if (m_InnerPositionsAndRotations == null || ((m_InnerPositionsAndRotations.Length > 1 || m_InnerPositionsAndRotations.Length == 0)))
        {
            m_InnerPositionsAndRotations = new PositionsAndRotations[1];
        }
        m_InnerPositionsAndRotations[0] = new PositionsAndRotations(pos, TransUtil.RotZero);
    }

    public void SetPositions(Vector3[] pos)
    {
        // Call before Spawn: the base builds its snapshot only when none exists, so these points
        // are used as given, and an empty array spawns nothing.
        m_InnerPositionsAndRotations = new PositionsAndRotations[pos.Length];
        for (int i = 0; i < pos.Length; i++)
        {
            m_InnerPositionsAndRotations[i] = new PositionsAndRotations(pos[i], TransUtil.RotZero);
        }
    }
}
