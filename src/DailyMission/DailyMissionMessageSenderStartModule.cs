/*
 * A MonoBehaviour in the DailyMission namespace with empty Start and OnDestroy callbacks.
 */
using UnityEngine;

namespace DailyMission
{
    
    public class DailyMissionMessageSenderStartModule : MonoBehaviour
    {
        void Start()
        {
            
        }

        void OnDestroy()
        {
            
        }
    }
}
