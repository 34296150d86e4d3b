/*
 * Starts the car cutscene. It teleports the player, makes the spawned car ignore damage and keep
 * its steer angle, adds a MissionAI to the player and activates Submission; EndSettings later
 * destroys that MissionAI. GogoInCar reports the flag that SetGogoInCar sets.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
  public class Scene4 : AbstractCutscene
  {
    [SerializeField]
    private Transform PlayerPosition;
    [SerializeField]
    private GameObject Submission;
    [SerializeField]
    private SpawnerForWaypoint m_CarSpawner;
    private bool IsGogoInCar;

    private MissionAI m_ToDestroy;

    public void SetGogoInCar()
    {
      IsGogoInCar = true;
    }

    protected override void EndSettings()
    {
      Destroy(m_ToDestroy);
    }

    protected override void OnStart()
    {
      PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20f);

      GameObject car = m_CarSpawner.Get();

      // Without a car or its GtaStyleCarController, OnStart returns before MissionAI is added or
      // Submission activated.
      if (car == null)
        return;
      GtaStyleCarController mci = car.GetComponent<GtaStyleCarController>();
      if (mci == null)
        return;

      mci.useDamage = false;
      mci.DontTouchCurSteerAngle = true;

      m_ToDestroy = MonoSingleton<PlayerController>.I.PlayerTarget.gameObject.AddComponent<MissionAI>();

      Submission.SetActive(true);
    }

    public void EndScene4()
    {
      
    }

    public bool GogoInCar()
    {
      return IsGogoInCar;
    }
  }
}
