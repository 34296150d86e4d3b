/*
 * Cutscene before mission 2_3 that switches the player to the G_17 weapon and turns each zombie
 * the spawner reports toward grandmaPoint. It subscribes to THISISSPAAAAAAAAWN in OnStart and
 * unsubscribes in OnDestroy.
 */
using UnityEngine;

public class PreSceneMission_2_3 : AbstractCutscene
{
    [SerializeField]
    private ZombieSpawner.ZombieMainSpawner zombieMainSpawner;

    [SerializeField]
    private Transform grandmaPoint = null;

    protected override void OnStart()
    {
        MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.G_17);

        if (zombieMainSpawner != null)
            zombieMainSpawner.THISISSPAAAAAAAAWN += AddZombie;
    }

    public void PLAYER_OnEnd(string bubblename)
    {
        ShowDialog("AAAA @#$%^ %@#&@! @#$%^!", 3f, bubblename);
    }

    public void EndCutScene()
    {
    }

    private void AddZombie(GameObject zombieGO)
    {
        Vector3 direc = grandmaPoint.position - zombieGO.transform.position;
        // The Y component is zeroed so the turn stays flat.
        direc.y = 0f;

        // Example: a zombie at (0,5,0) and grandmaPoint at (3,0,4) give the direction (3,0,4), a
        // level turn toward her.
        zombieGO.transform.rotation = Quaternion.LookRotation(direc, zombieGO.transform.up);
    }

    private void OnDestroy()
    {
        if (zombieMainSpawner != null)
            zombieMainSpawner.THISISSPAAAAAAAAWN -= AddZombie;
    }
}
