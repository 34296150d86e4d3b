/*
 * Spawns, steers and removes police cars around a main target, following the crime level. Each
 * Update, unless this instance or all instances are stopped, a timed pass first despawns cars
 * beyond the despawn radius and then tries to spawn one car on a free lane point inside the spawn
 * ring. The busted check runs every frame, and a second timed pass switches cars between chase,
 * block, stop and traffic modes. Spawned cars are written straight into the traffic system's lane,
 * reservation and navigation data, and their passengers come from the FMPoliceController. A static
 * list lets StopSpawn halt every instance at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan
{
    public class FMPoliceTraffic : MonoBehaviour
    {
        /// <summary>
        /// Registry of live instances, added in Awake and removed in OnDestroy, so StopSpawn can
        /// reach each one.
        /// </summary>
        private static List<FMPoliceTraffic> traffics = new List<FMPoliceTraffic>();
        /// <summary>
        /// Shared stop flag; Update checks it together with the per-instance SpawnStop.
        /// </summary>
        private static bool GlobalStopSpawn = false;
        public bool SpawnStop = false;

        [SerializeField] List<GameObject> m_PolicePrefabs;
        [SerializeField] Transform m_MainTarget; // Главный

        /// <summary>
        /// Lane array from TSMainManager, fetched in Start; the lane indices stored in
        /// possiblePoints refer to it.
        /// </summary>
        private TSLaneInfo[] lanes;

        [SerializeField] private ControllerMiscPolice m_PoliceController;

        /// <summary>
        /// Crime level bounds for the raised police limit and for the chase behaviour; CheckLimit
        /// excludes the upper bound while PoolBehaviourTimer includes it.
        /// </summary>
        [SerializeField] int m_ActionStar = 0;
        [SerializeField] int m_EndActionStar = 0;

        [SerializeField] FMPoliceController m_Passangers;

        [SerializeField] int m_MaxPolicemansNumber = 3;
        [SerializeField] float m_DeviderByStars = 1;

        [SerializeField] bool m_ForceKick = false;

        [SerializeField] int m_PassCount = 1;

        /// <summary>
        /// Current cap on active police cars, recomputed by CheckLimit before each spawn attempt.
        /// </summary>
        int m_PoliceCount = 50;

        [SerializeField] float m_MinRadiusSpawn = 30; // Минимальный радиус спавна
        [SerializeField] float m_MaxRadiusSpawn = 40; // Максимальный радиус спавна
        [SerializeField] float m_RadiusDespawn = 85; // Радиус исчезновения

        [SerializeField] float m_BustedSpeed = 0.01f;
        [SerializeField] float m_PoliceSpeedChill = 0.1f;
        [SerializeField] float m_PoliceSpeedUnChill = 0.1f;

        /// <summary>
        /// Each timer is re-armed with SetTimerToMax after a Tick that returns true, so each pass
        /// runs once per timer cycle.
        /// </summary>
        MasterTimer mtCheckStar = new MasterTimer(1, 1, 1);
        MasterTimer mtSpawnDespawn = new MasterTimer(1, 1, 1);

        private PoliceCrimeRating m_Crime;
        private TSTrafficAI AI;
        private TSNavigation nav;

        ObjectPoolGeneric<GroundVehicle> m_Pool;

        /// <summary>
        /// Candidate spawn points rebuilt by NewCheckNearLanes; AddCar removes the one it uses.
        /// </summary>
        List<TSTrafficSpawner.PointsIndex> possiblePoints =
            new List<TSTrafficSpawner.PointsIndex>();

        /// <summary>
        /// Nullable, so the first in-range PoolBehaviourTimer pass always resolves a chase target.
        /// </summary>
        private bool? m_LastInCar;
        GameObject m_ChaseTarget;
        /// <summary>
        /// The player's vehicle, set only by PoolBehaviourTimer while the player drives;
        /// PoolBehaviourBusted skips it and reads its speed.
        /// </summary>
        GroundVehicle m_CI_MaintTarget;

        int m_LastStars = 0;

        public int m_SpeedPoliceStar = 5;

        /// <summary>
        /// Sets the shared flag and each registered instance's own flag, so calling it with false
        /// also clears instances that were stopped on their own.
        /// </summary>
        public static void StopSpawn(bool state = true)
        {
            GlobalStopSpawn = state;
            if (traffics == null)
            {
                return;
            }
            for (int i = traffics.Count - 1; i >= 0; i--)
            {
                traffics[i].SpawnStop = state;
            }
        }

        public void DespawnAll()
        {
            m_Pool.DespawnAll();
        }

        public ControllerMiscPolice PoliceCntrl { set { m_PoliceController = value; } get { return m_PoliceController; } }


        public Transform MainTarget { set { m_MainTarget = value; } get { return m_MainTarget; } }
        public FMPoliceController Passangers { set { m_Passangers = value; } get { return m_Passangers; } }

        private void OnDestroy() { traffics.Remove(this); }

        /// <summary>
        /// Registers the instance and creates a separate GameObject to host the vehicle pool; the
        /// pool gets its prefabs only in Start.
        /// </summary>
        private void Awake()
        {
            traffics.Add(this);
            GameObject poolObject = new GameObject(GetType() + " pool");
            m_Pool = poolObject.AddComponent<ObjectPoolGeneric<GroundVehicle>>();
        }

        /// <summary>
        /// m_PoliceController must be assigned by now, through the inspector or PoliceCntrl,
        /// because its crime rating and Change event are read here.
        /// </summary>
        void Start()
        {
            m_Pool.Init(m_PolicePrefabs);

            m_Crime = m_PoliceController.CrimeRating;
            m_PoliceController.Change += Busted;

            lanes = TSMainManager.Instance.lanes;
        }

        void Update()
        {
            if (SpawnStop || GlobalStopSpawn)
            {
                return;
            }
            // Despawning first frees pool slots before Spawner compares the active count with the
            // limit.
            if (mtSpawnDespawn.Tick())
            {
                Despawner(m_Pool);
                Spawner(m_Pool);
                mtSpawnDespawn.SetTimerToMax();
            }
            // Runs every frame, outside both timers.
            PoolBehaviourBusted(m_Pool);
            if (mtCheckStar.Tick())
            {
                mtCheckStar.SetTimerToMax();
                PoolBehaviourTimer(m_Pool, m_ActionStar);
            }
        }

        /// <summary>
        /// Rebuilds possiblePoints with unreserved lane points whose squared distance from the main
        /// target lies strictly between the squared spawn radii, 900 and 1600 with the defaults of
        /// 30 and 40. Lanes with fewer than four points, or whose occupation exceeds their traffic
        /// density, are skipped.
        /// </summary>
        void NewCheckNearLanes()
        {
            possiblePoints.Clear();

            TSLaneInfo lane;
            TSPoints cur;
            for (int i = lanes.Length - 1; i >= 0; i--)
            {
                lane = lanes[i];

                Vector3 MTPos = m_MainTarget.position;
                float minSqrRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
                float maxSqrRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;

                if (lane.CountPoints < 4 || lane.totalOcupation > lane.trafficDensity)
                {
                    continue;
                }
                // Scans points 1 to CountPoints - 4, so ip + 3 stays in range. If one of the next
                // three points is reserved, ip jumps to the furthest reserved one and the loop
                // resumes after it; at ip 5 with point 7 reserved, the next point checked is 8.
                // The point at ip is still considered either way.
                for (int ip = 1; ip < lane.CountPoints - 3; ip++)
                {
                    cur = lane.points[ip];
                    int curIndex = ip;

                    bool curReserved = cur.reservationID != 0;

                    int min = ip;

                    if (lane.points[ip + 3].reservationID != 0)
                    {
                        min = ip + 3;
                    }
                    else if (lane.points[ip + 2].reservationID != 0)
                    {
                        min = ip + 2;
                    }
                    else if (lane.points[ip + 1].reservationID != 0)
                    {
                        min = ip + 1;
                    }
                    // Moving ip here also moves the loop variable; curIndex keeps the index of the
                    // point in cur.
                    ip = min;

                    if (curReserved) { continue; }

                    // Squared distance, compared with the squared radii, so no square root is
                    // needed.
                    float distance = (MTPos.x - cur.point.x) * (MTPos.x - cur.point.x) + (MTPos.y - cur.point.y) * (MTPos.y - cur.point.y) + (MTPos.z - cur.point.z) * (MTPos.z - cur.point.z);
                    if (distance > minSqrRadius && distance < maxSqrRadius)
                    {
                        TSTrafficSpawner.PointsIndex indexPoint;

                        indexPoint.lane2 = lane;
                        indexPoint.point2 = cur;

                        indexPoint.lane = i;
                        indexPoint.point = curIndex;

                        possiblePoints.Add(indexPoint);
                    }
                }
            }
        }


        /// <summary>
        /// Inside [m_ActionStar, m_EndActionStar) the limit grows with the level: a base of 3,
        /// level 4 and a divider of 1.5 give 3 + (int)2.67 = 5. Outside that range, which covers
        /// every level when both bounds are 0, the limit is the base m_MaxPolicemansNumber.
        /// </summary>
        void CheckLimit()
        {
            if (m_Crime.Level >= m_ActionStar && m_Crime.Level < m_EndActionStar)
            {
                m_PoliceCount = m_MaxPolicemansNumber + (int)(m_Crime.Level / m_DeviderByStars);
            }
            else
            {
                m_PoliceCount = m_MaxPolicemansNumber;
            }
        }

        /// <summary>
        /// Adds at most one car per call, and only when a candidate point exists; a car that AddCar
        /// cannot place goes straight back to the pool.
        /// </summary>
        void Spawner(ObjectPoolGeneric<GroundVehicle> pool)
        {
            CheckLimit();

            if (pool.ActiveCount < m_PoliceCount)
            {
                NewCheckNearLanes();
                if (possiblePoints.Count == 0)
                {
                    return;
                }
                GroundVehicle cur = pool.Spawn(true);

                if (!AddCar(cur))
                {
                    pool.Despawn(cur);
                }
            }
        }

        /// <summary>
        /// Returns to the pool each active car farther than m_RadiusDespawn from the main target,
        /// compared squared (85 gives 7225). Cars flagged forcedRespawn are left alone. Before a
        /// despawn, the car's point reservations are released, its AI is disabled, its controller
        /// is reset and its passengers are put out.
        /// </summary>
        void Despawner(ObjectPoolGeneric<GroundVehicle> pool)
        {
            Vector3 MTPos = m_MainTarget.position;
            float sqrRadius = m_RadiusDespawn * m_RadiusDespawn;

            for (int i = pool.ActiveCount - 1; i >= 0; i--)
            {
                GroundVehicle cur = pool.Index(i);

                Vector3 Pos = cur.TF.position;

                if (cur.AI.forcedRespawn)
                    continue;
                if ((Pos.x - MTPos.x) * (Pos.x - MTPos.x) +
                    (Pos.y - MTPos.y) * (Pos.y - MTPos.y) +
                    (Pos.z - MTPos.z) * (Pos.z - MTPos.z) > sqrRadius)
                {
                    cur.AI.NavigateToWaypoints.UnreserveAll(true);
                    cur.AI.Enable(false);
                    cur.AI.forcedRespawn = false;
                    cur.linkToController.Reset1(cur.linkToController.GetOutput().canControl, false);

                    cur.Details.KickAllPassengers();
                    pool.Despawn(cur);
                }
            }
        }

        /// <summary>
        /// Places a pooled car on a random candidate point and links it into the lane, reservation
        /// and navigation state. Returns false, leaving the car unplaced, when the lane is too
        /// short, a point the car would cover is reserved, the lane ends before the car fits, or a
        /// collider is near the spot.
        /// </summary>
        bool AddCar(GroundVehicle vehicle)
        {
            // Spawner has just rebuilt the list, so this rebuild only matters when AddCar is
            // reached with the list empty.
            if (possiblePoints.Count <= 0)
            {
                NewCheckNearLanes();
                if (possiblePoints.Count <= 0)
                {
                    return false;
                }
            }
            int candidate = UnityEngine.Random.Range(0, possiblePoints.Count);
            TSTrafficSpawner.PointsIndex info = possiblePoints[candidate];
            int startPoint = info.point;
            int laneIndex = info.lane;

            TSLaneInfo spawnLane = info.lane2;

            // Do some checking / Don't spawn on an empty lane / This will cause error when called at spawnVehicle
            if (spawnLane.points.Length < 2)
            {
                return false;
            }

            // Starts from the difference between the previous point's distanceToNextPoint and the
            // start point's when a previous point exists, otherwise from 0.
            float distanceBack = startPoint > 0 ? spawnLane.points[startPoint - 1].distanceToNextPoint - spawnLane.points[startPoint].distanceToNextPoint : 0;

            int coveredPoints = 0;
            AI = vehicle.AI;
            nav = vehicle.Navigation;

            float carDepth = AI.carDepth;


            // Walks forward, summing segment lengths until the car depth fits; coveredPoints counts
            // the points the car will cover.
            while (distanceBack < carDepth)
            {
                // Example: carDepth 4, distanceBack 0 and 2.5 between points give distanceBack 5
                // and coveredPoints 2 after two steps. Reaching the lane's last point before the
                // depth fits cancels the spawn.
                if (startPoint + coveredPoints >= spawnLane.CountPoints - 1)
                {
                    return false;
                }

                TSPoints cur = spawnLane.points[startPoint + coveredPoints];
                if (cur.reservationID != 0)
                {
                    return false;
                }

                distanceBack += cur.distanceToNextPoint;

                coveredPoints++;
            }


            // Rotation
            int idxNext = startPoint + coveredPoints / 2 + 1;
            int idxCurr = startPoint + coveredPoints / 2;

            // The car sits on the middle covered point and faces the next one; with coveredPoints
            // 2 that is start + 1 facing start + 2. Both indices are clamped into the points
            // array.
            if (idxNext >= spawnLane.points.Length)
            {
                idxNext = spawnLane.points.Length - 1;
            }
            else if (idxNext < 0)
            {
                idxNext = 0;
            }

            if (idxCurr >= spawnLane.points.Length)
            {
                idxCurr = spawnLane.points.Length - 1;
            }
            else if (idxCurr < 0)
            {
                idxCurr = 0;
            }

            Quaternion rot;
            Vector3 position;

            if (spawnLane.points.Length == 0)
            {
                rot = TransUtil.RotZero;
                position = TransUtil.V3Zero;
            }
            else
            {
                rot = Quaternion.LookRotation
                    (spawnLane.points[idxNext].point - spawnLane.points[idxCurr].point);

                // lanes[laneIndex] is the same lane as spawnLane, since both come from one
                // NewCheckNearLanes entry. The spot is lowered by 0.1 and pulled back one unit
                // against the facing direction.
                position = lanes[laneIndex].points[idxCurr].point -
                    TransUtil.V3Up * 0.1f -
                    rot * TransUtil.V3Forward;
            }

            // Cancels the spawn if any collider on layer 29 overlaps a 16-unit box, half extents
            // 8, around the spot.
            Collider[] hitColliders = Physics.OverlapBox(position, new Vector3(8f, 8f, 8f), TransUtil.RotZero, 1 << 29);
            if (hitColliders.Length > 0)
            {
                return false;
            }

            // Move car
            AI.Rigid.velocity = TransUtil.V3Zero;
            AI.Rigid.angularVelocity = TransUtil.V3Zero;
            // Motion is zeroed before the move, so the pooled car starts at rest in its new pose.
            vehicle.TF.position = position;
            vehicle.TF.rotation = rot;

            AI.enabled = true;
            nav.enabled = true;
            vehicle.AI.CarIOData.reverseGear = false;
            vehicle.AI.CarIOData.repairNow = true;
            vehicle.linkToController.SetInput(vehicle.AI.CarIOData);

            // Reserves every covered point, inclusive of startPoint + coveredPoints, for this car's
            // navigation ID and queues them so they can be released later.
            for (int i = 0; i <= coveredPoints; i++)
            {
                TSPoints lanePoint = spawnLane.points[startPoint + i];
                lanePoint.reservationID = nav.myID;
                TSNavigation.TSReservedPoints reserved =
                    new TSNavigation.TSReservedPoints
                    {
                        point = lanePoint,
                        connector = null
                    };
                nav.reservedPoints.Enqueue(reserved);
            }
            // Navigation aims at the first point past the covered span, while the on-car and
            // steering indices start at startPoint; start 10 with 2 covered points gives waypoint
            // 12.
            nav.currentWaypoint = startPoint + coveredPoints;
            nav.currentLane = laneIndex;
            nav.currentWaypointOnCar = startPoint;
            nav.previousWaypointSteer = startPoint;
            nav.waypoints = spawnLane.points;
            nav.lastWaypoints = nav.waypoints;
            nav.currentMaxSpeed = lanes[laneIndex].maxSpeed;
            AI.brakeSpeeds.Clear();
            AI.currentConnector = null;
            AI.lane = 0;
            AI.previousWaypointCurve = startPoint + coveredPoints;
            AI.currenPoint = nav.lastWaypoints[AI.previousWaypointCurve];
            AI.nextPathIndex = 0;
            AI.segDistance = 0f;
            AI.SetMode(TSTrafficAI.AIMode.Traffic);
            nav.lanes = TSMainManager.Instance.lanes;
            nav.SetDefault();


            // Adds the car's share of the lane length to totalOcupation: depth 4 on a 70-unit lane
            // adds 7 / 70 = 0.1. NewCheckNearLanes skips the lane once this exceeds
            // trafficDensity, and a zero-length lane adds nothing.
            TSLaneInfo lane = nav.lanes[nav.currentLane];
            float totalDist = nav.lanes[nav.currentLane].totalDistance;
            lane.totalOcupation += totalDist != 0 ? (AI.carDepth + 3) / totalDist : 0;

            AI.Enable(true);

            vehicle.Details.ChangeRandomColor();

            // Removing the candidate keeps it from being picked again before the list is rebuilt.
            possiblePoints.RemoveAt(candidate);

            if (vehicle.VehicleType == CategoryVehicle.MOTORCYCLE)
            {
                // Replaces any other constraints with only a frozen Z rotation.
                vehicle.RB.constraints = RigidbodyConstraints.FreezeRotationZ;
            }

            // Each passenger comes from m_Passangers.CheckSpawn, has its WalkerController disabled
            // so lane walking does not drive it, and is seated in the car.
            for (int i = 0; i < m_PassCount; i++)
            {
                GameObject pass = m_Passangers.CheckSpawn();
                pass.GetComponent<WalkerController>().enabled = false;
                pass.GetComponent<VisualGetInCar>().ForceSeatInVehicle(vehicle.GetComponent<VehicleInfo>());
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes once a busted change arrives, so later changes no longer reach this
        /// handler.
        /// </summary>
        private void Busted(object sender, PoliceMiscEventArgs e)
        {
            if (e.Busted)
            {
                Debug.LogError("GG + отписка");
                m_PoliceController.Change -= Busted;
            }
        }

        /// <summary>
        /// Runs only while the player drives and the crime level is above 0. For each police car
        /// other than the player's car, being within 10 units (squared 100) of the main target
        /// while the player's car moves slower than 5 raises OnBustedRating by m_BustedSpeed, once
        /// per such car each frame. Cars at even pool indices within 25 units (squared 625) switch
        /// from Chaser to PoliceBlock.
        /// </summary>
        void PoolBehaviourBusted(ObjectPoolGeneric<GroundVehicle> pool)
        {
            if (MonoSingleton<PlayerController>.I.VehicleControl.IsPlayerControlled() && m_Crime.Level > 0)
            {
                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle cur = pool.Index(i);

                    if (cur == null)
                    {
                        continue;
                    }

                    if (m_CI_MaintTarget != cur)
                    {
                        float dist = Vector3.SqrMagnitude(m_MainTarget.position - cur.TF.position);

                        if (dist < 100)
                        {
                            // m_CI_MaintTarget is set only by PoolBehaviourTimer, so nothing is
                            // raised before that pass has seen the player in a car.
                            if (m_CI_MaintTarget != null)
                            {
                                if (m_CI_MaintTarget.linkToController.GetOutput().speed < 5f)
                                {
                                    m_PoliceController.OnBustedRating(m_BustedSpeed);
                                }
                            }
                        }

                        if (i % 2 == 0 && dist < 625 && cur.AI.GetMode() == TSTrafficAI.AIMode.Chaser)
                        {
                            cur.AI.SetMode(TSTrafficAI.AIMode.PoliceBlock);
                        }
                    }
                }
            }
        }

        void PoolBehaviourTimer(ObjectPoolGeneric<GroundVehicle> pool, int action)
        {
            // Inside [action, m_EndActionStar] cars chase or stop based on distance. Outside it,
            // the else branch resets cars to Traffic once per level change, because m_LastStars
            // follows the level only inside the range and in that reset.
            if (m_Crime.Level >= action && m_Crime.Level <= m_EndActionStar)
            {
                m_LastStars = m_Crime.Level;

                bool InCar = MonoSingleton<PlayerController>.I.VehicleControl.IsPlayerControlled();
                // Re-resolves the chase target only on the first pass or when the player gets in
                // or out of a car: on foot it is the main target, in a car it is that vehicle.
                if (m_LastInCar != InCar || m_LastInCar == null)
                {
                    if (!InCar)
                    {
                        m_ChaseTarget = m_MainTarget.gameObject;
                    }
                    else
                    {
                        m_CI_MaintTarget = MonoSingleton<PlayerController>.I.PlayerTarget.GetCarControl.GetCurrentVehicle() as GroundVehicle;
                        m_ChaseTarget = m_CI_MaintTarget.gameObject;
                    }
                    m_LastInCar = InCar;
                }

                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle cur = pool.Index(i);

                    if (cur == null)
                    {
                        continue;
                    }

                    cur.Details.PoliceFlasher.ActiveFlasher(m_Crime.Level > 0);

                    // Returns from the whole method, so cars later in the pool get no update in
                    // this pass.
                    if (cur.AI.GetMode() == TSTrafficAI.AIMode.PoliceBlock && InCar)
                    {
                        return;
                    }

                    cur.AI.SetChaseTarget(m_ChaseTarget);
                    float dist = Vector3.Distance(m_MainTarget.position, cur.transform.position);

                    // A None car under 250 becomes Chaser. Within 25, a car in any other mode is
                    // set to None, stopped and emptied when the player is on foot, or always when
                    // m_ForceKick is set. Every other car beyond 25 becomes Chaser, including None
                    // cars at 250 or more.
                    if (dist < 250 && cur.AI.GetMode() == TSTrafficAI.AIMode.None)
                    {
                        cur.AI.SetMode(TSTrafficAI.AIMode.Chaser);
                    }
                    else if (dist <= 25)
                    {
                        // Evaluates as (mode != None && !InCar) || m_ForceKick.
                        if (cur.AI.GetMode() != TSTrafficAI.AIMode.None && !InCar || m_ForceKick)
                        {
                            cur.AI.SetMode(TSTrafficAI.AIMode.None);
                            cur.GetComponent<GtaStyleCarController>().StopCar();
                            if (cur.Details.IsAnyPassenger())
                            {
                                cur.Details.KickAllPassengers(false);
                            }
                        }
                    }
                    else if (dist > 25)
                    {
                        cur.AI.SetMode(TSTrafficAI.AIMode.Chaser);
                    }
                }
            }
            else if (m_LastStars != m_Crime.Level)
            {
                m_LastStars = m_Crime.Level;
                // Flashers follow the new level, the steering lock is released and each car
                // returns to Traffic mode.
                for (int i = 0; i < pool.ActiveCount; i++)
                {
                    GroundVehicle cur = pool.Index(i);

                    if (cur == null)
                    {
                        continue;
                    }
                    cur.Details.PoliceFlasher.ActiveFlasher(m_Crime.Level > 0);
                    cur.GetComponent<GtaStyleCarController>().DontTouchCurSteerAngle = false; //НЕ ТРОГАТЬ УГОЛ ПОВОРОТА
                    cur.AI.SetMode(TSTrafficAI.AIMode.Traffic);
                }
            }
        }
    }
}
