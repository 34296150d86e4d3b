using MasterAI;
using UnityEngine;

/// <summary>
/// Mission brain of a character (the player on a scripted run, the grandma, a mob): keeps the
/// group behaviour its mission waits on and passes the waypoints' pace to the character's AI.
/// Combat lasts m_CombatTime seconds after it was last reported, then the group is Calm again.
/// </summary>
public class MissionAI : MonoBehaviour, IMyMasterAI
{
    [SerializeField]
    private float m_CombatTime = 5f;

    private GroupBehavior m_Behavior = GroupBehavior.Calm;
    private float m_CombatLeft;

    private TypeLinearMove m_DesireSpeed;
    private bool m_SpeedWaiting;
    private ImprovedAICharacterControl m_AI;

    /// <summary>
    /// Out of combat, or with priority, the pace goes to the AI at once; otherwise it waits for
    /// the combat to end.
    /// </summary>
    public void SetDesireSpeed(TypeLinearMove speed, bool priority)
    {
        m_DesireSpeed = speed;
        m_SpeedWaiting = !priority && m_Behavior == GroupBehavior.Combat;
        if (!m_SpeedWaiting)
            ApplySpeed();
    }

    public GroupBehavior GetBehavior()
    {
        return m_Behavior;
    }

    /// <summary>
    /// Combat again while in combat only restarts its timer.
    /// </summary>
    public void SetBehaviour(GroupBehavior behavior)
    {
        if (behavior == GroupBehavior.Combat)
            m_CombatLeft = m_CombatTime;

        if (m_Behavior == behavior)
            return;

        m_Behavior = behavior;
        if (behavior != GroupBehavior.Combat && m_SpeedWaiting)
        {
            m_SpeedWaiting = false;
            ApplySpeed();
        }
    }

    private void ApplySpeed()
    {
        if (m_AI == null)
            m_AI = GetComponent<ImprovedAICharacterControl>();
        if (m_AI != null)
            m_AI.TypeMove = m_DesireSpeed;
    }

    private void Update()
    {
        if (m_Behavior != GroupBehavior.Combat)
            return;

        m_CombatLeft -= TimeManager.TimeDeltaTime;
        if (m_CombatLeft <= 0f)
            SetBehaviour(GroupBehavior.Calm);
    }
}
