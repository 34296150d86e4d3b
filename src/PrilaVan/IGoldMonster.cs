namespace PrilaVan
{
    /// <summary>
    /// Gold monster rule: whether gold monsters may spawn, registering one (recoloured, paid for
    /// on death) and the reward it pays.
    /// </summary>
    public interface IGoldMonster
    {
        bool CanSpawnGold();
        void RegisterGold(LifeControl life);
        int GetGoldReward();
    }
}
