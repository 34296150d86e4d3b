/*
 * Watches the ZombieMainSpawner on the same GameObject and disables the McLifeMover on every
 * object it spawns. Objects without a McLifeMover are left as they are. The handler is removed on
 * destroy.
 */
using PrilaVan;
using UnityEngine;
using ZombieSpawner;

public class DisableZombiesBrainsInBoxSpawner : MonoBehaviour
{
    private ZombieMainSpawner zombieMainSpawner;

    void Awake()
    {
        zombieMainSpawner = GetComponent<ZombieMainSpawner>();
        if(zombieMainSpawner != null)
            zombieMainSpawner.THISISSPAAAAAAAAWN += ZombieMainSpawner_THISISSPAAAAAAAAWN;
    }

    void ZombieMainSpawner_THISISSPAAAAAAAAWN(GameObject obj)
    {
        var lifeMover = obj.GetComponent<McLifeMover>();
        if(lifeMover != null)
        {
            lifeMover.enabled = false;
        }
    }
    void OnDestroy()
    {
        if(zombieMainSpawner != null)
            zombieMainSpawner.THISISSPAAAAAAAAWN -= ZombieMainSpawner_THISISSPAAAAAAAAWN;
    }

}
