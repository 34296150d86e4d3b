/*
 * Cutscene before mission 2_5 that seats the player in the vehicle from motoSpawner at the start
 * and forces them out at their current pose at the end. Two callbacks act on grandmaSpawner's
 * object: one hides it, the other sets Move on its IAnimatorShell.
 */
using UnityEngine;
using PrilaVan;

public class PreSceneMission_2_5 : AbstractCutscene
{
    [SerializeField]
    private SpawnerForWaypoint motoSpawner, grandmaSpawner;

    protected override void OnStart()
    {
        m_PrepareOrStart = false;
        Player.Info.GetCarControl.ForceSeatInVehicle(motoSpawner.Get().GetComponent<VehicleInfo>());
    }

    protected override void EndSettings()
    {
        Player.Info.GetCarControl.VehicleForceOut(Player.CurrentObjectPlayerControl.position, Player.CurrentObjectPlayerControl.rotation);
    }

    public void EndCutScene()
    {

    }

    public void DisableGrandmaKostyl()
    {
        grandmaSpawner.Get().SetActive(false);
    }

    public void GrandmaAnimationKostyl()
    {
        grandmaSpawner.Get().GetComponent<IAnimatorShell>().Move = true;
    }
}
