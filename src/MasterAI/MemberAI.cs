using UnityEngine;

namespace MasterAI
{
    /// <summary>
    /// Marks a character as a member of a mission group, whose behaviour its master (an
    /// IMyMasterAI) keeps.
    /// </summary>
    public class MemberAI : MonoBehaviour
    {
    }
}
