/*
 * Stores a list of transforms and applies one per Execute call to a GameObject, cycling back to
 * the first after the last. GetData copies the children of a transform into the list and deletes
 * them. SetData does the reverse, recreating one child per entry and clearing the list, so data
 * moves between the serialized array and editable child objects. m_IsLocal decides whether
 * positions and rotations are read and written in local or world space.
 */
using UnityEngine;

[System.Serializable]
public class RePositionRotationScale : ICommand<GameObject>
{
    [SerializeField]
    bool m_IsLocal = false;
    [SerializeField, HideInInspector]
    PosRotScale[] m_PosRotScaleData;

    /// <summary>
    /// Index of the next entry to apply. It is not serialized, so it starts at 0.
    /// </summary>
    int m_Counter;

    [System.Serializable]
    struct PosRotScale
    {
        public Vector3 Position;
        public Vector3 Scale;
        public Quaternion Rotation;
    }

    public bool Execute(GameObject go)
    {
        if (m_PosRotScaleData == null || m_PosRotScaleData.Length == 0)
        {
            return false;
        }

        // Wrapping before use cycles 3 entries as 0, 1, 2, 0, 1 and also covers an array shortened
        // later.
        if (m_Counter >= m_PosRotScaleData.Length)
        {
            m_Counter = 0;
        }

        if (m_IsLocal)
        {
            go.transform.localPosition = m_PosRotScaleData[m_Counter].Position;
            go.transform.localRotation = m_PosRotScaleData[m_Counter].Rotation;
            go.transform.localScale = m_PosRotScaleData[m_Counter].Scale;
        }
        else
        {
            go.transform.position = m_PosRotScaleData[m_Counter].Position;
            go.transform.rotation = m_PosRotScaleData[m_Counter].Rotation;
            // Scale is written as localScale in world mode too, since Transform has no settable
            // world scale.
            go.transform.localScale = m_PosRotScaleData[m_Counter].Scale;
        }

        ++m_Counter;
        return true;
    }

    public void GetData(Transform tf)
    {
        int childCount = tf.childCount;
        if (childCount == 0)
        {
            // With no children, any stored data is left untouched.
            return;
        }
        
        m_PosRotScaleData = new PosRotScale[childCount];

        Transform child;
        if (m_IsLocal)
        {
            // Walks backwards so that each DestroyImmediate does not shift the indexes still to be
            // read.
            for (int i = childCount - 1; i >= 0; --i)
            {
                child = tf.GetChild(i);
                m_PosRotScaleData[i].Position = child.localPosition;
                m_PosRotScaleData[i].Rotation = child.localRotation;
                m_PosRotScaleData[i].Scale = child.localScale;
                Object.DestroyImmediate(child.gameObject);
            }
        }
        else
        {
            for (int i = childCount - 1; i >= 0; --i)
            {
                child = tf.GetChild(i);
                m_PosRotScaleData[i].Position = child.position;
                m_PosRotScaleData[i].Rotation = child.rotation;
                m_PosRotScaleData[i].Scale = child.localScale;
                Object.DestroyImmediate(child.gameObject);
            }
        }
        
        Debug.Log("Сериализация. Количество позиций - " + m_PosRotScaleData.Length);
    }

    public void SetData(Transform tf)
    {
        if (m_PosRotScaleData == null || m_PosRotScaleData.Length == 0)
        {
            return;
        }

        Transform child;
        if (m_IsLocal)
        {
            for (int i = 0; i < m_PosRotScaleData.Length; ++i)
            {
                child = (new GameObject("pos_" + i)).transform;
                child.parent = tf;
                child.localPosition = m_PosRotScaleData[i].Position;
                child.localRotation = m_PosRotScaleData[i].Rotation;
                child.localScale = m_PosRotScaleData[i].Scale;
            }
        }
        else
        {
            for (int i = 0; i < m_PosRotScaleData.Length; ++i)
            {
                child = (new GameObject("pos_" + i)).transform;
                child.parent = tf;
                child.position = m_PosRotScaleData[i].Position;
                child.rotation = m_PosRotScaleData[i].Rotation;
                child.localScale = m_PosRotScaleData[i].Scale;
            }
        }

        // After clearing, the created children are the only copy of the data until GetData runs
        // again.
        m_PosRotScaleData = null;
        Debug.Log("Десериализация. Количество позиций - " + tf.childCount);
    }
}
