/*
 * Cutscene steps for the Ent boss arrival. Each dialog step shows one of two strings, picked by
 * StaticData.RUL, for 2 seconds. BossSpawn activates the spawner, takes one boss from it and sends
 * the boss's IMonster to a fixed first point with its target cleared.
 */
using UnityEngine;
using UnityEngine.AI;
using PrilaVan;

public class EntBossArrivalScene : AbstractCutscene {
    [SerializeField]
    private SpawnerForWaypoint m_BossSpawner;
    [SerializeField]
    private Transform m_MonsterFirstDestination;

    private LifeControl m_BossLifeControl;

    public void Dialog00() {
        ShowDialog(StaticData.RUL ? "Ого, что это?" : "Wow! What is it?", 2f, "PlayerSay00");
    }

    public void Dialog01() {
        ShowDialog(StaticData.RUL ? "Ну ок." : "Well, ok.", 2f, "PlayerSay01");
    }

    public void BossSpawn() {
        m_BossSpawner.gameObject.SetActive(true);
        GameObject temp = m_BossSpawner.Get();

        // If the boss lacks a LifeControl or an IMonster, it stays spawned but gets no new
        // destination.
        m_BossLifeControl = temp.GetComponent<LifeControl>();
        if (m_BossLifeControl == null) {
            return;
        }

        IMonster tempMonsterBrain = temp.GetComponent<IMonster>();
        if (tempMonsterBrain == null) {
            return;
        }

        tempMonsterBrain.SetTarget(null);
        tempMonsterBrain.SetDestination(m_MonsterFirstDestination.position);
    }

    public void EndCutScene() {
        
    }
}
