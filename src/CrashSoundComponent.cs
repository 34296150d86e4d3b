/*
 * Exposes the crash object type set in the inspector through ICrashSoundComponent.
 */
using UnityEngine;

public class CrashSoundComponent : MonoBehaviour, ICrashSoundComponent
{
    [SerializeField]
    private CrashObjectType m_Type;
    
    public CrashObjectType GetCrashObjectType() => m_Type;
}
