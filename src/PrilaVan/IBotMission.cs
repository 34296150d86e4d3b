/*
 * Drives a bot character through a mission's waypoint tasks. Start finds the character, from the
 * spawner field if it is set, and waits frame by frame until it has spawned. It then caches the
 * character's AI, hooks vehicle enter and exit events to the current task, and starts the mission
 * after m_Delay seconds. IsMissionEnd stays true until then, which keeps Update idle. After that,
 * each time m_CheckTimer ticks while the bot is alive and not in combat, Update sets the speed of
 * the bot and its car from the task and runs the task's action.
 */
using UnityEngine;
using System.Collections;

namespace PrilaVan
{
    public class IBotMission : IMission
    {
        /// <summary>
        /// When assigned, the spawned object's CharacterInfo replaces m_Character.
        /// </summary>
        [SerializeField] protected IObjectForWaypoint m_PrefabCharacter;
        [SerializeField] protected CharacterInfo m_Character;
        [SerializeField] protected float m_Delay;

        // сохраняем их здесь в качестве кеширование 
        // , для наилучшей производительности
        MasterAI.IMyMasterAI m_BotAI;
        TSTrafficAI m_CarAI;
        MasterAI.MemberAI m_MemberAI;

        /// <summary>
        /// Update and CheckSpeed call the cached IMyMasterAI directly, so the character needs one.
        /// </summary>
        protected void SetCharacter(CharacterInfo character)
        {
            m_Character = character;
            m_BotAI = m_Character.GetComponent<MasterAI.IMyMasterAI>();
        }

        /// <summary>
        /// IsMissionEnd is cleared only after StartMission, so Update does nothing during the
        /// delay.
        /// </summary>
        IEnumerator StartMission(float delay)
        {
            yield return new WaitForSeconds(delay);
            StartMission();
            IsMissionEnd = false;
        }

        /// <summary>
        /// Polls once per frame until the spawner returns an object, then runs Start again from the
        /// top.
        /// </summary>
        private IEnumerator WaitForSpawn()
        {
            while (m_PrefabCharacter.Get() == null) yield return null;
            Start();
        }

        protected void Start()
        {
            IsMissionEnd = true;

            if (m_PrefabCharacter != null)
            {
                var spawned = m_PrefabCharacter.Get();
                if (spawned == null)
                {
                    // Returning here means events are hooked and the mission is started only by
                    // the retried Start.
                    StartCoroutine(WaitForSpawn());
                    return;
                }
                m_Character = spawned.GetComponent<CharacterInfo>();
            }

            if (m_Character != null)
            {
                SetCharacter(m_Character);

                // Entering or leaving a vehicle is passed to the current task as GetInData or
                // GetOutData checks.
                m_Character.GetCarControl.InVehicle += OnSeatTarget;
                m_Character.GetCarControl.OutVehicle += OnSeatOutTarget;
            }

            StartCoroutine(StartMission(m_Delay));
        }

        public void OnSeatOutTarget(VehicleInfo veh)
        {
            // получения текущей задачи (по индексу m_Current)
            SimpleWaypoint task = GetCurrentTarget();

            if (task != null) task.Check(new GetOutData(veh));
        }

        public void OnSeatTarget(VehicleInfo veh)
        {
            // получения текущей задачи (по индексу m_Current)
            SimpleWaypoint task = GetCurrentTarget();

            if (task != null) task.Check(new GetInData(veh));
        }

        /// <summary>
        /// The car AI is cached on the first check made in a vehicle and cleared by any check made
        /// on foot. Task speed None, Half or Full maps to idle, walk or run for the bot and to a
        /// car max speed of 0, 30 or 160.
        /// </summary>
        private void CheckSpeed(SimpleWaypoint task)
        {
            if (task != null)
            {
                // проверяем сидит ли кто-либо в тачке
                if (m_Character.GetCarControl.CharInVehicle == false) m_CarAI = null;
                else
                {
                    VehicleInfo veh = m_Character.GetCarControl.GetCurrentVehicle();
                    if (m_CarAI == null) m_CarAI = veh.GetComponent<TSTrafficAI>();
                }

                switch (task.Speed())
                {
                    case WaypointSpeed.None:
                        m_BotAI.SetDesireSpeed(TypeLinearMove.Idle, task.SpeedPiority());
                        if (m_CarAI != null)
                        {
                            m_CarAI.SetMaxSpeed(0);
                        }
                        break;
                    case WaypointSpeed.Half:
                        m_BotAI.SetDesireSpeed(TypeLinearMove.Walk, task.SpeedPiority());
                        if (m_CarAI != null)
                        {
                            m_CarAI.SetMaxSpeed(30);
                        }
                        break;
                    case WaypointSpeed.Full:
                        m_BotAI.SetDesireSpeed(TypeLinearMove.Run, task.SpeedPiority());
                        if (m_CarAI != null)
                        {
                            m_CarAI.SetMaxSpeed(160);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The timer is reset after every tick even in combat, so combat skips only the task work,
        /// not the timing.
        /// </summary>
        protected void Update()
        {
            // если мисия закончена то сразу выйти
            if (IsMissionEnd)
                return;

            // чтобы персонаж не оживал по неатице)
            if (!m_Character.LifeControl.Lived)
                return;

            // проверяем таймер чтобы не срабатывать каждый кадр
            if (m_CheckTimer != null
                && m_CheckTimer.Tick())
            {
                // если я не в бою
                if (m_BotAI.GetBehavior() != MasterAI.GroupBehavior.Combat)
                {
                    // получения текущей задачи (по индексу m_Current)
                    SimpleWaypoint task = GetCurrentTarget();

                    // проверка скорости персонажа
                    CheckSpeed(task);

                    // работа самой задачи
                    WrapperWaipointToBehaviour.DoAction(m_Character, task);
                }

                // установка счётчику состояние готовности к новой проверке
                m_CheckTimer.SetTimerToMax();
            }
        }
    }
}
