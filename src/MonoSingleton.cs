using UnityEngine;

/// <summary>
/// A component of which the scene holds one: I is the instance awakened last (found in the scene
/// when none has awakened yet), Can tells whether one is there. Subclasses hook Awake, OnValidate
/// and OnDestroy through OnAwake, Validate and Destroy.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T m_I;

    public static T I
    {
        get
        {
            if (m_I == null)
            {
                m_I = FindObjectOfType<T>();
            }
            return m_I;
        }
    }

    public static bool Can
    {
        get { return m_I != null; }
    }

    private void Awake()
    {
        m_I = this as T;
        OnAwake();
    }

    private void OnValidate()
    {
        Validate();
    }

    private void OnDestroy()
    {
        if (m_I == this)
        {
            m_I = null;
        }
        Destroy();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void Validate()
    {
    }

    protected virtual void Destroy()
    {
    }
}
