/*
 * Serializable command that adds the SomeoneWillDead handler of the spawn group named GroupName to
 * an object's LifeControl.AfterDeath event. It returns false, subscribing nothing, when the
 * controller, the LifeControl or the named group is missing.
 */
using System;
using UnityEngine;

[Serializable]
public class SubscribeAfterDeath : ICommand<GameObject>
{
    [SerializeField]
    private DailyMissionSpawnController m_SpawnController;
    [SerializeField]
    private string GroupName;
    
    public bool Execute(GameObject go)
    {
        if (m_SpawnController == null)
        {
            return false;
        }

        LifeControl life = go.GetComponent<LifeControl>();
        if (life == null)
        {
            return false;
        }

        var spawnControllerParametrsAndSpawner =  m_SpawnController.FindOfName(GroupName);
        
        if (spawnControllerParametrsAndSpawner == null)
        {
            return false;
        }

        // Each successful call adds another handler, so running it twice on one object subscribes
        // twice.
        life.AfterDeath += spawnControllerParametrsAndSpawner.SomeoneWillDead;
        return true;
    }
}
