/*
 * Exposes one static GameObject shared by all instances; assigning Target discards the value.
 */
using UnityEngine;

public class SimpleGameObjectBeacon : MonoBehaviour
{
    static GameObject m_Target = null;
    public static GameObject Target { get { return m_Target; } set { } }
}
