namespace MasterAI
{
    /// <summary>
    /// The mission brain of a character, as its mission drives it: the pace the waypoints want
    /// (with priority it holds in combat as well) and the group behaviour.
    /// </summary>
    public interface IMyMasterAI
    {
        void SetDesireSpeed(TypeLinearMove speed, bool priority);
        GroupBehavior GetBehavior();
        void SetBehaviour(GroupBehavior behavior);
    }
}
