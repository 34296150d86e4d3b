namespace PrilaVan
{
    /// <summary>
    /// Passes on the state changes of every whole mission that registers here, so that
    /// controllers which don't spawn missions (the story controller) can follow them.
    /// </summary>
    public sealed class MissionEventActions
    {
        public static readonly MissionEventActions I = new MissionEventActions();

        public event MonoBehaviourEventHandler<WholeMissionInfo> MissionChange = delegate { };

        public void Set(WholeMissionControllerSpawner spawner)
        {
            // Removing first keeps a spawner registered twice from being relayed twice.
            spawner.MissionChange -= OnMissionChange;
            spawner.MissionChange += OnMissionChange;
        }

        private void OnMissionChange(UnityEngine.MonoBehaviour sender, WholeMissionInfo info)
        {
            MissionChange(sender, info);
        }
    }
}
