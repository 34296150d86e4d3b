/*
 * Runs the seat-in-vehicle tutorial step. Start makes the player immortal, places them at
 * StartPlayer, blocks seating in both cars and starts the mission. On each timer tick, Update
 * passes the player's position to the current waypoint. ShowTutor pauses the game behind the
 * tutorial panel, and OnCLICKS resumes it, sets skipUI (which Trigger exposes) and reports the end
 * event. EndMission removes immortality when the mission completes, whatever the result.
 */
using System.Collections;
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
  public class GameScene3 : IMission
  {
    private const int EVENT_TutorialSeatVehicle = 100;
    private const int EVENT_TutorialSeatVehicleEnd = 200;

    [SerializeField]
    private Transform StartPlayer;
    [SerializeField]
    private IObjectForWaypoint spawnCar;
    [SerializeField]
    private IObjectForWaypoint copCar;
    private TutorialPanel tutorPanel;
    private bool skipUI;
    private DestinationData dest = new DestinationData(new Vector3(0, 0, 0));

    [SerializeField]
    private float TimeForClickableActive = 2f;

    /// <summary>
    /// Maps an event code to its analytics label; any code other than the two constants passes null
    /// to SetSimpleEvent.
    /// </summary>
    void SendEvent(int _event)
    {
      string inEvent = null;
      switch (_event)
      {
        case EVENT_TutorialSeatVehicle: inEvent = "Обучение: посадка в транспорт"; break;
        case EVENT_TutorialSeatVehicleEnd: inEvent = "Обучение: сел в транспорт"; break;
      }

      SetSimpleEvent(inEvent);
    }

    private void OnDisable()
    {
      if (tutorPanel != null)
      {
        tutorPanel.Button.Callback -= OnCLICKS;
      }
    }

    private void Start()
    {
      tutorPanel = TutorialPanel.I;
      // Subscribed here and removed in OnDisable, so the handler stays attached only while the
      // component is enabled after Start.
      tutorPanel.Button.Callback += OnCLICKS;

      OnCompleteMission += EndMission;

      MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.Immortal = true;
      MonoSingleton<PlayerController>.I.PlayerTarget.TF.position = StartPlayer.position;
      MonoSingleton<PlayerController>.I.PlayerTarget.TF.rotation = StartPlayer.rotation;

      MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

      spawnCar.Get().GetComponent<CarDetails>().BlockSeat = true;
      // The cop car's CarDetails is looked up in its children on the next frame rather than in
      // Start.
      StartCoroutine(FrameDelay());

      StartMission();
    }

    IEnumerator FrameDelay()
    {
      yield return null;
      CarDetails cd = copCar.Get().GetComponentInChildren<CarDetails>();
      cd.Marker = false;
      cd.BlockSeat = true;
    }

    public void ShowTutor()
    {
      // A time scale of 0 freezes scaled time until OnCLICKS restores it to 1.
      Time.timeScale = 0f;
      MonoSingleton<CutsceneControl>.I.PrepareTutorPanel(TypeTutorPanel.SeatVehicle, true, TimeForClickableActive);
      SendEvent(EVENT_TutorialSeatVehicle);
    }

    private void OnCLICKS(int p, bool state)
    {
      // Only a callback with state false dismisses the panel; a true state is ignored.
      if (state)
        return;
      Time.timeScale = 1f;
      MonoSingleton<CutsceneControl>.I.PrepareTutorPanel(TypeTutorPanel.SeatVehicle, false, 0f);
      SendEvent(EVENT_TutorialSeatVehicleEnd);
      skipUI = true;
    }

    // обработчик возрождения игрока
    private void onDeathPlayer(GameObject go)
    {
      go.transform.position = StartPlayer.position;
    }

    private void EndMission(bool yes)
    {
      MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.Immortal = false;
      if (yes)
      {
        
      }
    }

    public bool Trigger()
    {
      return skipUI;
    }

    private void Update()
    {
      if (IsMissionEnd)
        return;
      if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
      {
        SimpleWaypoint current = GetCurrentTarget();
        if (current != null)
          current.Check(dest.Set(MonoSingleton<PlayerController>.I.PlayerTarget.TF.position));
      }
    }
  }
}
