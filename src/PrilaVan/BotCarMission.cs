using UnityEngine;

namespace PrilaVan
{
    /// <summary>
    /// Drives a spawned car along Destination tasks through its traffic AI and brakes when the task
    /// list runs out.
    /// </summary>
    public class BotCarMission : IMission
    {
        [SerializeField] SpawnerForWaypoint m_Prefab;
        VehicleInfo m_Veh;

        GtaStyleCarController gta;

        protected void Start()
        {
            // берём из префаба тачку
            m_Veh = m_Prefab.Get().GetComponent<VehicleInfo>();

            // регистрируем в задачах события
            for (int i = 0; i < m_Tasks.Count; i++)
            {
                // вешаем событие на остановку
                m_Tasks[i].OnActivation += Stop;
            }

            // получаем car controller
            gta = m_Veh.GetComponent<GtaStyleCarController>();

            // Called only after the Stop handlers are attached so the first task's activation can
            // stop the car.
            StartMission();
        }

        private void Stop()
        {
            gta.StopCar();
        }

        private void Update()
        {
            // получения текущей задачи (по индексу m_Current)
            SimpleWaypoint task = GetCurrentTarget();

            // если текущая задача типа маршруты для машин
            // (если класс Destination)
            if (task as Destination)
            {
                // берём их traffic ai (который ездит по траффик системе)
                TSTrafficAI tsai = m_Veh.GetComponent<TSTrafficAI>();
                // проверяем на предмет срабатывания тригера
                task.Check(new DestinationData(m_Veh.TF.position));

                // Target is set only when the AI is not already heading to a target or following a
                // path, so it is not reset every frame.
                if (tsai.behaviorSelector != TSTrafficAI.AIMode.GoTarget &&
                    tsai.behaviorSelector != TSTrafficAI.AIMode.FollowPath)
                {
                    tsai.NextTarget = task.Target().position;

                    tsai.SetChaseTarget(task.Target());
                    tsai.SetTarget(task.Target());

                    tsai.behaviorSelector = TSTrafficAI.AIMode.GoTarget;
                }
            }

            // если текущая задача конец мисии то останавливаем тачку
            if (task == null)
            {
                // A huge brake value forces the car to stop once there is no current task.
                gta.accelarationBrake = 999999f; // чтобы остановелась всмысле
            }
        }
    }
}
