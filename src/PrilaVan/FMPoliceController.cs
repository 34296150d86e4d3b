/*
 * Spawns, despawns and steers pooled police walkers around MainTarget according to the crime level
 * of the ControllerMiscPolice in PoliceCntrl. Update drives two timers. One removes walkers beyond
 * the despawn radius and spawns new ones on lane points in a ring around the target, up to a cap
 * derived from the level. The other, while the level lies in the action range, makes nearby cops
 * aggressive and tells the controller whether any cop is within 50 units; once the level leaves
 * the range, it releases all cops a single time.
 */
namespace PrilaVan
{
    using UnityEngine;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    // used to control police npcs in the whole game

    public class FMPoliceController : MonoBehaviour
    {
        [SerializeField] private List<GameObject> m_PolicePrefabs; // -- list with possible npc prefabs
        [SerializeField] private int m_SpeedPoliceStar = 5; // -- speed depends from star level
        [SerializeField] private int m_MaxPolicemansNumber = 3; // -- maximum possible npcs cop
        [SerializeField] private float m_DevideByStarts = 1f;
        [SerializeField] private ControllerMiscPolice m_PoliceController;
        [SerializeField] private Transform m_MainTarget; // -- target the police chase
        [SerializeField] private bool m_IsSpawningOnDistance = true;
        [SerializeField] private bool m_IsDespawningOnDistance = true;
        [SerializeField] private float m_MinRadiusSpawn = 30f;
        [SerializeField] private float m_MaxRadiusSpawn = 40f;
        [SerializeField] private float m_RadiusDespawn = 85f;
        /// <summary>
        /// m_ActionStar and m_EndActionStar bound the crime levels, both inclusive, during which
        /// cops actively chase.
        /// </summary>
        [SerializeField] private int m_ActionStar;
        [SerializeField] private int m_EndActionStar;
        private WalkerController m_WalkerController;
        private PoliceCrimeRating m_Crime;
        private ObjectPoolGeneric<WalkerController> m_Pool;
        private MetaLanesController mlc;
        private MasterTimer mtCheckStar = new MasterTimer(0f, 1f, 1f);
        private MasterTimer mtSpawnDespawn = new MasterTimer(0f, 1f, 1f);
        /// <summary>
        /// Overwritten by CheckLimit on every spawn check before it is compared, so the initial 50
        /// is never used as the cap.
        /// </summary>
        private int m_PoliceCount = 50;
        /// <summary>
        /// Cached ring points; CheckSpawn consumes them one per spawn, and NearPointRing only
        /// rebuilds the cache once it is empty.
        /// </summary>
        private List<WalkerDirectionInfo> m_PossiblePoints;
        /// <summary>
        /// Starts at -1, which no crime level equals, so the first check outside the action range
        /// always resets the cops.
        /// </summary>
        private int m_LastStars = -1;

        public Transform MainTarget { get { return m_MainTarget; } set { m_MainTarget = value; } }
        public ControllerMiscPolice PoliceCntrl { get { return m_PoliceController; } set { m_PoliceController = value; } }
        #region Helpers
        /// <summary>
        /// Returns a new list holding the active walkers in pool index order, so callers can keep
        /// it while the pool changes.
        /// </summary>
        public List<WalkerController> GetWalkerPolice()
        {
            List<WalkerController> l = new List<WalkerController>(m_Pool.ActiveCount);
            for (int i = 0; i < m_Pool.ActiveCount; i++)
                l.Add(m_Pool.Index(i));
            return l;
        }
        #endregion
        #region MonoBehaviour
        void Awake()
        {
            m_Pool = new ObjectPoolGeneric<WalkerController>(m_PolicePrefabs, 15);
        }

        void Start()
        {
            // Reads the crime rating from PoliceCntrl, so PoliceCntrl must already be assigned
            // here, as FMPoliceInit does in Awake.
            m_Crime = m_PoliceController.CrimeRating;
            mlc = MetaLanesController.I;
        }

        void Update()
        {
            if (mtSpawnDespawn.Tick())
            {
                if (m_IsDespawningOnDistance)
                    CheckDespawn();
                if (m_IsSpawningOnDistance)
                    CheckSpawn();

                // The spawn/despawn timer is reset only after it fires, so both checks run once
                // per period rather than every frame.
                mtSpawnDespawn.SetTimerToMax();
            }

            if (mtCheckStar.ImprovedTick())
            {
                if (m_Crime.Level >= m_ActionStar && m_Crime.Level <= m_EndActionStar)
                {
                    m_LastStars = m_Crime.Level;
                    Vector3 target = m_MainTarget.position; float sqrDistance;
                    WalkerController wc;
                    Vector3 wcPosition;
                    bool see = false;
                    for (int i = 0; i < m_Pool.ActiveCount; i++)
                    {
                    wc = m_Pool.Index(i);
                    if (wc == null || !wc.gameObject.activeSelf)
                            continue;

                        wcPosition = wc.Character.TF.position;
                        sqrDistance = (target - wcPosition).sqrMagnitude;

                        var ch = wc.Character;

                        // Cops within 150 units get their agro points raised; farther ones are
                        // ordered back to FreedomState.
                        if (sqrDistance < (150f * 150f))
                        {
                            ch.NPC_AI.fightHandler.points.agroSomething = 300;
                            ch.NPC_AI.fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_Something);
                        }
                        else
                        {
                            ch.NPC_AI.NPC_Order(AI_NPC_States.FreedomState, 1, true);
                        }

                        if (sqrDistance < 50f*50f)
                        {
                            see = true;
                        }
                    }
                    // Set to true only when at least one active cop is within 50 units of the
                    // target.
                    PoliceCntrl.YOU_SEE = see;
                }
                else
                {
                    // Outside the action range, the reset runs only when the level differs from
                    // the last one seen, so it happens once per change and not on every tick.
                    if (m_LastStars != m_Crime.Level)
                    {
                        m_LastStars = m_Crime.Level;
                        for (int j = 0; j < m_Pool.ActiveCount; j++)
                        {
                            WalkerController wc = m_Pool.Index(j);
                            if (wc == null)
                                continue;

                            var ch = wc.Character;
                            ch.CombatControl.Target = null;
                            ch.NPC_AI.NPC_Order(AI_NPC_States.FreedomState, 1, true);
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// gives start signal that will spawn police in the game in different difficulty conditions
        /// </summary>
        /// <returns></returns>
        public GameObject CheckSpawn(bool force = false)
        {
            // The cap is recalculated from the current level before it is compared. With force
            // set, the cap check, the point check and lane placement are all skipped, and the
            // walker is only spawned and armed.
            CheckLimit();
            if (!force && m_Pool.ActiveCount >= m_PoliceCount) return null;

            int pointCount = NearPointRing(m_MainTarget.position, ref m_PossiblePoints);
            if (!force && pointCount == 0) return null;

            WalkerController p = m_Pool.Spawn(true);

            if (!force)
            {
                int rand = UnityEngine.Random.Range(0, pointCount);
                if (rand >= 0 && rand < m_PossiblePoints.Count)
                {
                    WalkerDirectionInfo pp = m_PossiblePoints[rand];
                    p.SetOnLane(pp);
                    // The used point is removed so two cops never take the same point from one
                    // cached ring.
                    m_PossiblePoints.RemoveAt(rand);
                }
            }
            WeaponsKinds kind; 
            // The weapon follows the crime level: above level 2, a fair coin picks one of two
            // weapon kinds; otherwise every cop gets G_17.
            if (m_Crime.Level > 2) // pistol and rifle
            {
                if (MasterScript.rand.Next(2) == 0) kind = WeaponsKinds.M_2004; else kind = WeaponsKinds.Stack_1798;
            } else // only pistol
            {
                kind = WeaponsKinds.G_17;
            }


            CharacterHelper.GiveCharacterWeapon(p.Character.Inventory, kind, true);

            return p.gameObject;
        }
        /// <summary>
        /// generates walkers
        /// </summary>
        /// <returns></returns>
        private IEnumerator GenerateWalkers()
        {
            // Coroutine that spawns m_MaxPolicemansNumber walkers, each on a random lane and one
            // per frame, adding the instance ID to each name so they can be told apart.
            for (int i = 0; i < m_MaxPolicemansNumber; i++)
            {
                WalkerController policeman = m_Pool.Spawn(false);
                policeman.gameObject.name += policeman.GetInstanceID();
                int rand = UnityEngine.Random.Range(0, MetaLanesController.I.lanes.Length);
                WalkerDirectionInfo pp = new WalkerDirectionInfo();
                pp.lane = MetaLanesController.I.lanes[rand];
                policeman.GetComponent<WalkerController>().SetOnLane(pp);
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// used to detect poit that will spawn an npc
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="possiblePoints"></param>
        /// <returns></returns>
        private int NearPointRing(Vector3 pos, ref List<WalkerDirectionInfo> possiblePoints)
        {
            // A non-empty cache is returned as is, so the ring is only recomputed after earlier
            // points have been used up.
            if (possiblePoints == null || possiblePoints.Count <= 0)
            {
                possiblePoints = new List<WalkerDirectionInfo>();
            }
            else
            {
                return possiblePoints.Count;
            }

            float sqrDistance; 
            const int maxNumber = 20;
            Vector3 neighbour;
            LaneController laneController;
            Vector3 point;

            int laneCount = mlc.CountLanes;

            float minRadius = m_MinRadiusSpawn * m_MinRadiusSpawn;
            float maxRadius = m_MaxRadiusSpawn * m_MaxRadiusSpawn;

            // Lanes and points are walked from the last index down, and the scan stops at 20
            // points, so later lanes fill the cache first.
            for (int i = laneCount - 1; i >= 0; i--)
            {
                laneController = mlc.lanes[i];
                int pointCount = laneController.CountPoints;
                for (int j = pointCount - 1; j >= 0; j--)
                {
                    point = laneController.points[j];
                    sqrDistance = (pos.x - point.x) * (pos.x - point.x) + (pos.y - point.y) * (pos.y - point.y) + (pos.z - point.z) * (pos.z - point.z);
   
                    // The bounds are squared radii, strict on both ends: with 30 and 40, a point
                    // qualifies when its squared distance lies between 900 and 1600.
                    if (sqrDistance > minRadius && sqrDistance < maxRadius)
                    {
                        WalkerDirectionInfo pp;
                        pp.lane = laneController;
                        pp.curPoint = j;


                        // The neighbour is the previous point, or the next one at index 0. The
                        // direction starts as inverse except at the first point, and it flips when
                        // the dot product of point-minus-pos and neighbour-minus-pos is negative,
                        // which happens when the target lies between the two points.
                        neighbour = j == 0 ? laneController.points[j + 1] : laneController.points[j - 1];
                        pp.inverseDirection = j != 0;

                        if ((point.x - pos.x) * (neighbour.x - pos.x) + (point.y - pos.y) * (neighbour.y - pos.y) + (point.z - pos.z) * (neighbour.z - pos.z) < 0f)
                            pp.inverseDirection = !pp.inverseDirection;
                        possiblePoints.Add(pp);
                    }

                    if (possiblePoints.Count == maxNumber) return maxNumber;
                }
            }


            return possiblePoints.Count;
        }

        void CheckLimit()
        {
            // The int product is divided by a float and then truncated. For example, 3 cops at
            // level 2 with divisor 1 give 3*3/1 = 9, and with divisor 2 they give 4.5, which
            // becomes 4.
            m_PoliceCount = (int)(m_MaxPolicemansNumber * (m_Crime.Level+1) / m_DevideByStarts);
        }

        public void DespawnAll()
        {
            m_Pool.DespawnAll();
        }

        void CheckDespawn()
        {
            float radius = m_RadiusDespawn * m_RadiusDespawn; 
            Vector3 tPos = m_MainTarget.position;;

            // The loop runs backwards so despawning by distance does not skip entries as the
            // active list shrinks.
            for (int i = m_Pool.ActiveCount - 1; i >= 0; i--)
            {
                WalkerController p = m_Pool.Index(i);
                // A missing or dead walker is despawned and the scan ends for this tick, so at
                // most one such walker is removed per pass; the rest wait for later ticks.
                if (p==null || !p.Character.LifeControl.Lived)
                {
                    m_Pool.Despawn(p);
                    return;
                }
                var pTF = p.Character.transform.position;

                float sqrDistance = (pTF.x - tPos.x) * (pTF.x - tPos.x) + (pTF.y - tPos.y) * (pTF.y - tPos.y) + (pTF.z - tPos.z) * (pTF.z - tPos.z);

                if (sqrDistance > radius)
                {
                    m_Pool.Despawn(p);
                }
            }
        }
    }
}
