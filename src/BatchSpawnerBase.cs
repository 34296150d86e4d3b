/*
 * Instantiates copies of one prefab at a set of marker transforms, parents each copy under this
 * object and runs every configured command on it. Spawning happens in Awake or Start depending on
 * two inspector flags, or whenever Spawn is called. Marker positions and rotations are captured
 * once into m_InnerPositionsAndRotations, which subclasses may fill or replace before spawning.
 */
using System;
using UnityEngine;

public class BatchSpawnerBase : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one spawn point, so later movement of the marker transform does not shift where
    /// copies appear.
    /// </summary>
    [Serializable]
    protected class PositionsAndRotations
    {
        public Vector3 Position;
        public Quaternion Rotation;

        public PositionsAndRotations(Vector3 pos, Quaternion rot)
        {
            Position = pos;
            Rotation = rot;
        }
    }

    [SerializeField]
    protected GameObject m_Object;
    [SerializeField]
    bool m_AwakeSpawn = false;
    [SerializeField]
    bool m_StartSpawn = false;
    [SerializeField]
    protected IICommand[] m_Commands;
    [SerializeField]
    protected Transform[] m_Positions;
    /// <summary>
    /// Holds only the result of the most recent command run; each run overwrites the one before.
    /// </summary>
    protected bool m_CommandExecution;

    protected Transform parent;

    protected PositionsAndRotations[] m_InnerPositionsAndRotations;

    void Awake ()
    {
	    if (m_AwakeSpawn)
        {
            Spawn();
        }
    }

    void Start ()
    {
        // Awake takes precedence: Start spawns only when Awake did not, so setting both flags
        // still spawns once.
        if (!m_AwakeSpawn && m_StartSpawn)
        {
            Spawn();
        }
    }

    public virtual void Spawn()
    {
        parent = transform;
        // An empty marker list falls back to this object's children; three child markers give
        // three spawn points.
        if (m_Positions.Length == 0)
        {
            GetChildPositions();
        }
        CreatePositionsAndRotations();

        for (int i = 0; i < m_InnerPositionsAndRotations.Length; i++)
        {
            GameObject go = Instantiate(m_Object, m_InnerPositionsAndRotations[i].Position, m_InnerPositionsAndRotations[i].Rotation);
            // Spawned copies become children too, so a later GetChildPositions would pick them up
            // as markers.
            go.transform.parent = parent;

            for (int j = 0; j < m_Commands.Length; j++)
            {
                m_CommandExecution = m_Commands[j].GetExecutor().Execute(go);
            }
        }
    }

    /// <summary>
    /// The context menu lets m_Positions be filled from the inspector as well as from Spawn.
    /// </summary>
    [ContextMenu("GetChildPositions")]
    protected void GetChildPositions()
    {
        Transform currentT = transform;
        int count = currentT.childCount;

        m_Positions = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            m_Positions[i] = currentT.GetChild(i);
        }
    }

    protected void CreatePositionsAndRotations()
    {
        // The snapshot is built once; later Spawn calls reuse it, and a snapshot already set by a
        // subclass is kept as is.
        if (m_InnerPositionsAndRotations != null) return;

        m_InnerPositionsAndRotations = new PositionsAndRotations[m_Positions.Length];

        for (int i = 0; i < m_Positions.Length; i++)
        {
            // A null marker slot still yields a spawn point, using the TransUtil defaults instead
            // of a transform.
            m_InnerPositionsAndRotations[i] = new PositionsAndRotations(m_Positions[i] != null ? m_Positions[i].position : TransUtil.V3Zero, m_Positions[i] != null ? m_Positions[i].rotation : TransUtil.RotZero);
        }
    }
}
