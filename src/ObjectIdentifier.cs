using UnityEngine;

/// <summary>
/// Names an object for code that must tell spawned objects apart (for example the ent kinds).
/// </summary>
public class ObjectIdentifier : MonoBehaviour
{
    [SerializeField]
    private string m_Name;

    public string GetName()
    {
        return m_Name;
    }
}
