/*
 * Runs the Ent boss with an Angry or Rage state chosen from health and four behaviours chosen by
 * sight and distance. Each enable resets the fields and starts BrainLife. Every 0.2 seconds
 * BrainLife checks line of sight, moves between Idle, Follow, DistantAttack and CloseAttack using
 * closeCombatRange and farCombatRange, and triggers the punch, shoot or special attack components
 * on the same object. Update measures speed, turn rate and distance to the target each frame and
 * turns the body by hand when needManualLook is set. Attack steps disable the NavMeshAgent, and
 * FollowTarget and GoToTarget turn it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MonsterEntBossBrain : MonoBehaviour, IMonster {
    private enum EntBossBehaviour { Idle, Follow, DistantAttack, CloseAttack }
    private enum EntBossState { Angry, Rage }

    /// <summary>
    /// When this is null, Update sets it to Player.CurrentObjectPlayerControl.
    /// </summary>
    [Header("цель")]
    public Transform target;
    /// <summary>
    /// Distance to the target falls into bands: up to closeCombatRange means CloseAttack, up to
    /// farCombatRange means DistantAttack, and beyond that means Follow. With 5 and 50, a target at
    /// 30 gets ranged attacks.
    /// </summary>
    [Header("области")]
    [SerializeField]
    private float closeCombatRange = 5;

    [SerializeField]
    private float farCombatRange = 50;

    [SerializeField]
    private float lookingRange = 80;

    /// <summary>
    /// SetDefault copies these values onto the agent, with stopDistance divided by 5 for its
    /// stopping distance, so 4 gives 0.8. Update also uses maxAngularVelocity as its manual turn
    /// limit in degrees per second.
    /// </summary>
    [Header("агент")]
    [SerializeField]
    private float speed = 1.5f;

    [SerializeField]
    private float stopDistance = 4;

    [SerializeField]
    private float maxAngularVelocity = 25;

    /// <summary>
    /// idleWaitTime is the pause before each wander step, and areaOfWalkingArround is the wander
    /// radius around lastTargetPos. With m_UseRageState on, rageMark is compared with
    /// HealthPoints.Value / HealthPoints.Max.
    /// </summary>
    [Header("поведение")]
    [SerializeField]
    private float idleWaitTime = 5;

    [SerializeField]
    private float areaOfWalkingArround = 20;

    [SerializeField]
    private float rageMark = 0.5f;

    [SerializeField]
    private bool m_UseRageState;

    [SerializeField]
    private LifeControl curLifeControl;

    [SerializeField]
    private EntBossState currentEntBossState;

    [SerializeField]
    private EntBossBehaviour currentEntBossBehaviour;

    /// <summary>
    /// The eye point is the origin of the sight ray; clodPointTR is the origin of the throw sphere
    /// cast.
    /// </summary>
    [SerializeField]
    private Transform eyesPointTR;

    [SerializeField]
    private Transform clodPointTR;

    /// <summary>
    /// walk tracks whether the agent was last told to move. wait is true while a WalkArround pause
    /// runs, so Idle never starts a second one.
    /// </summary>
    private bool walk;
    private bool wait;
    private YieldInstruction idleWaitTimeYield;
    /// <summary>
    /// Set by an external SetDestination call, it stops SetDefault from replacing lastTargetPos
    /// with the start position.
    /// </summary>
    private bool manualDestination;

    private Vector3 startPos;
    private Vector3 movePos;
    /// <summary>
    /// The point the boss heads for or wanders around when it cannot see the target: the last seen
    /// position, a damage reaction point or an external destination.
    /// </summary>
    private Vector3 lastTargetPos;

    private NavMeshAgent agent;
    private McLifeInfo mc_inf;
    private GameMaps.MappedObject mo;

    /// <summary>
    /// The previous frame's position and rotation, used to derive speed and turn rate for the walk
    /// animation.
    /// </summary>
    private float velocity; private Vector3 posTemp;
    private float angularVelocity; private Quaternion rotTemp;

    private float distance;
    private Vector3 targetDirection;
    /// <summary>
    /// When true, Update rotates the body toward the target by hand; it is set while the boss
    /// stands close or is lining up an attack.
    /// </summary>
    private bool needManualLook;
    /// <summary>
    /// Sight result from the last brain tick; the damage handler does nothing while it is true.
    /// </summary>
    private bool hereHeIs;

    private IPunchAttack punchAttackInterface;
    private IShootAttack shootAttackInterface;
    private ISpecialAttack specialAttackInterface;

    /// <summary>
    /// FollowTarget starts the agent only if the last measured distance to the target exceeds
    /// closeCombatRange; otherwise the boss stays put and turns.
    /// </summary>
    void IMonster.SetDestination(Vector3 destinationPoint) {
        lastTargetPos = destinationPoint;
        FollowTarget(lastTargetPos);
        manualDestination = true;
    }
    void IMonster.SetTarget(Transform newTarget) {
        target = newTarget;
    }

    /// <summary>
    /// Returns the brain to Angry and Idle, applies the agent settings and starts BrainLife. It
    /// runs from OnEnable, so every re-enable restarts the brain, and OnDisable stops the old
    /// coroutine first.
    /// </summary>
    void SetDefault()
    {
        if (mo != null && !mo.enabled)
        {
            mo.enabled = true;
        }

        startPos = transform.position;

        currentEntBossState = EntBossState.Angry;

        currentEntBossBehaviour = EntBossBehaviour.Idle;

        agent.speed = speed;
        agent.stoppingDistance = stopDistance / 5;
        agent.angularSpeed = maxAngularVelocity;

        if (!manualDestination)
        {
            lastTargetPos = startPos;
        }

        // Rebuilt here, so a changed idleWaitTime takes effect on the next enable.
        idleWaitTimeYield = new WaitForSeconds(idleWaitTime);

        // Using the current pose as the previous one makes the first frame's speed and turn rate
        // zero.
        posTemp = transform.position;
        rotTemp = transform.rotation;

        StartCoroutine(BrainLife());
    }

    void OnEnable()
    {
        SetDefault();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// Caches the components of this object; Awake runs before the first OnEnable, so SetDefault
    /// can use the agent. The damage handler is subscribed once here, not on each enable.
    /// </summary>
    void Awake()
    {
        if (mo == null)
        {
            mo = GetComponent<GameMaps.MappedObject>();
        }

        if (punchAttackInterface == null)
        {
            punchAttackInterface = GetComponent<IPunchAttack>();
        }

        if (shootAttackInterface == null)
        {
            shootAttackInterface = GetComponent<IShootAttack>();
        }

        if (specialAttackInterface == null)
        {
            specialAttackInterface = GetComponent<ISpecialAttack>();
        }

        if (!agent) { agent = this.GetComponent<NavMeshAgent>(); }
        if (!mc_inf) { mc_inf = this.GetComponent<McLifeInfo>(); }
        if (curLifeControl == null) { curLifeControl = this.GetComponent<LifeControl>(); }
        if (curLifeControl) { curLifeControl.TakenDamage += PsstItsPlayerBro; }
    }

    /// <summary>
    /// Responds only when no special attack is running, the target is out of sight, and the damage
    /// owner's GameObject is the target itself; the boss then heads for the target's current
    /// position.
    /// </summary>
    private void PsstItsPlayerBro(GameObject sender, DamageArgs args)
    {
        // The special attack component may be absent.
        if (specialAttackInterface != null && specialAttackInterface.IsAttacked)
        {
            return;
        }

        if (hereHeIs)
        {
            return;
        }

        if (target && args.Dmg.Owner != null && args.Dmg.Owner.GameObj == target.gameObject)
        {
            GoToTarget(target.position);
        }
    }

    void Update()
    {
        // A missing or dead LifeControl stops all per-frame work.
        if (curLifeControl == null || !curLifeControl.Lived)
        {
            return;
        }

        if (!target)
        {
            target = Player.CurrentObjectPlayerControl;
        }
        movePos = target.position;
        // Speed in units per second; for example, 0.05 units moved in a 0.02 s frame gives 2.5,
        // well above the 0.1 walk threshold.
        velocity = ((transform.position - posTemp).magnitude / TimeManager.TimeDeltaTime);
        posTemp = transform.position;
        // Turn rate in degrees per second, which WalkAnimation compares with 10.
        angularVelocity = (Quaternion.Angle(rotTemp, transform.rotation) / TimeManager.TimeDeltaTime);
        rotTemp = transform.rotation;
        targetDirection = (movePos - transform.position).normalized;
        // The vertical part is dropped so the body only yaws, while distance below still uses the
        // full 3D offset.
        targetDirection.y = 0f;
        distance = (movePos - transform.position).magnitude;

        if (needManualLook)
        {
            // If the facing is more than maxAngularVelocity degrees off, the body turns at that
            // rate. Closer in, the step is the remaining angle times delta time, so turning slows
            // as it lines up; 10° off with 0.02 s frames gives 0.2° this frame.
            if (Vector3.Angle(transform.forward, targetDirection) > maxAngularVelocity)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation,
                   Quaternion.LookRotation(targetDirection, Vector3.up),
                   maxAngularVelocity * TimeManager.TimeDeltaTime);
            }
            else
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation,
                   Quaternion.LookRotation(targetDirection, Vector3.up),
                   Vector3.Angle(transform.forward, targetDirection) * TimeManager.TimeDeltaTime);
            }
        }
    }

    /// <summary>
    /// Lets other code switch the health-based Rage check on or off at run time.
    /// </summary>
    public bool UseRageState
    {
        get { return m_UseRageState; }
        set { m_UseRageState = value; }
    }

    /// <summary>
    /// функция, реализующая жизнь мозга. Ключевой метод. Здесь запускаются все другие функции, определяющие поведение мозга.
    /// </summary>
    IEnumerator BrainLife()
    {
        //создадим объект для интервальной задержки
        YieldInstruction interval = new WaitForSeconds(0.2f);
        //основной цикл. Работает, пока не умерший
        while (curLifeControl != null && curLifeControl.Lived)
        {
            //задержка в 0.2с. Мозг не обязан работать непрерывно и дерзко! Можно и притормозить.
            yield return interval;

            //меняем состояние в зависимости от уровня здоровья
            currentEntBossState = EntBossState.Angry;
            // Rage is chosen only with m_UseRageState on, when HealthPoints.Value /
            // HealthPoints.Max is at or below rageMark.
            if (m_UseRageState)
            {
                if (curLifeControl.HealthPoints.Value / curLifeControl.HealthPoints.Max <= rageMark)
                {
                    if (currentEntBossState == EntBossState.Angry)
                    {
                        currentEntBossState = EntBossState.Rage;
                    }
                }
                else
                {
                    if (currentEntBossState == EntBossState.Rage)
                    {
                        currentEntBossState = EntBossState.Angry;
                    }
                }
            }
            else
            {
                currentEntBossState = EntBossState.Angry;
            }
            // Sight is checked once per tick, and a successful check also refreshes lastTargetPos.
            hereHeIs = WeSeeTarget;
            //Поведения мозга, в зависимости от ситуации. атака близкого радиуса, далекого радиуса
            switch (currentEntBossBehaviour)
            {
                // Idle jumps straight to the band for the current distance when the target is
                // seen. When unseen and not close, the boss wanders once its agent is within
                // stopDistance of its destination and no wander pause is pending.
                case EntBossBehaviour.Idle:
                    #region Idle;
                    //Не атакует, цели на видно, ходит
                    //переход в дальнюю атаку, если цель попала в радиус действий стрелкового оружия
                    if (hereHeIs)
                    {
                        if (distance > farCombatRange)
                        {
                            currentEntBossBehaviour = EntBossBehaviour.Follow;
                        }
                        else
                        {
                            if (distance > closeCombatRange)
                            {
                                currentEntBossBehaviour = EntBossBehaviour.DistantAttack;
                            }
                            else
                            {
                                currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                            }
                        }
                    }
                    else
                    {
                        if (distance > closeCombatRange)
                        {
                            if ((agent.destination - transform.position).magnitude < stopDistance && !wait)
                            {
                                StartCoroutine(WalkArround());
                            }
                        }
                        else
                        {
                            // Even unseen, a target inside closeCombatRange triggers CloseAttack.
                            currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                        }
                    }
                    break;
                #endregion Idle
                case EntBossBehaviour.Follow:
                    #region Follow
                    //Не атакует, цели на виду, бежит за игроком
                    //переход в дальнюю атаку, если цель попала в радиус действия стрелкового оружия
                    if (hereHeIs)
                    {
                        if (distance > farCombatRange)
                        {
                            // Follow re-aims the agent at the target on every tick while the
                            // target stays beyond farCombatRange.
                            FollowTarget(movePos);
                        }
                        else
                        {
                            if (distance > closeCombatRange)
                            {
                                currentEntBossBehaviour = EntBossBehaviour.DistantAttack;
                            }
                            else
                            {
                                currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                            }
                        }
                    }
                    else
                    {
                        if (distance > closeCombatRange)
                        {
                            // Losing sight sends the boss toward the last known position and drops
                            // it back to Idle.
                            FollowTarget(lastTargetPos);
                            currentEntBossBehaviour = EntBossBehaviour.Idle;
                        }
                        else
                        {
                            currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                        }
                    }
                    break;
                #endregion Follow
                case EntBossBehaviour.DistantAttack:
                    #region DistantAttack
                    //атакует на средней дистанции, может преследовать цель
                    //переход в ближнюю атаку, если цель вошла в радиус ближней атаки
                    //переход в преследование, если цель за периметром стрелковой атаки
                    if (hereHeIs)
                    {
                        if (distance > farCombatRange)
                        {
                            currentEntBossBehaviour = EntBossBehaviour.Follow;
                        }
                        else if (distance > closeCombatRange)
                        {
                            switch (currentEntBossState)
                            {
                                case EntBossState.Angry:
                                    // A throw needs a clear path for a 0.75-radius sphere to the
                                    // target; if the path is blocked, the boss moves toward the
                                    // target instead.
                                    if (CanThrow)
                                    {
                                        // The agent is stopped and disabled so that Update can
                                        // turn the body, and the shot fires only once the facing
                                        // is within 20° of the target.
                                        StopAgent();

                                        needManualLook = true;

                                        if (Vector3.Angle(transform.forward,
                                            targetDirection) < 20f)
                                        {
                                            if (shootAttackInterface != null && shootAttackInterface.Attack(target, 0))
                                            {
                                                // A successful attack holds this coroutine for the
                                                // attack's duration, so no behaviour changes happen
                                                // until it ends.
                                                yield return new WaitForSeconds(shootAttackInterface.AttackTime);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        FollowTarget(movePos);
                                    }
                                    break;
                                case EntBossState.Rage:
                                    // In Rage the special attack fires without waiting to face the
                                    // target, and the body is not turned by hand.
                                    StopAgent();

                                    needManualLook = false;

                                    if (specialAttackInterface != null && specialAttackInterface.Attack(target, 0))
                                    {
                                        yield return new WaitForSeconds(specialAttackInterface.AttackTime);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                        }
                    }
                    else
                    {
                        if (distance > closeCombatRange)
                        {
                            FollowTarget(lastTargetPos);
                            currentEntBossBehaviour = EntBossBehaviour.Idle;
                        }
                        else
                        {
                            currentEntBossBehaviour = EntBossBehaviour.CloseAttack;
                        }
                    }
                    break;
                #endregion DistantAttack
                case EntBossBehaviour.CloseAttack:
                    #region CloseAttack
                    //атакует на короткой дистанции, может преследовать цель
                    //переход в дальнюю атаку, если цель за периметром ближней атаки
                    if (hereHeIs)
                    {
                        if (distance > farCombatRange)
                        {
                            //если игрок дальше, чем на расстоянии дальней атаки
                            currentEntBossBehaviour = EntBossBehaviour.Follow;
                        }
                        else if (distance > closeCombatRange)
                        {
                            //если игрок в промежутке, то идем на дальнюю атаку
                            currentEntBossBehaviour = EntBossBehaviour.DistantAttack;
                        }
                        else
                        {
                            //если игрок рядом, то атакуем
                            StopAgent();

                            needManualLook = true;

                            if (Vector3.Angle(transform.forward,
                                targetDirection) < 45f)
                            {

                                // The punch gets no target and fires only once the facing is
                                // within 45° of the target.
                                if (punchAttackInterface != null && punchAttackInterface.Attack(null, 0))
                                {
                                    yield return new WaitForSeconds(punchAttackInterface.AttackTime);
                                }
                            }
                        }
                    }
                    else
                    {
                        //если игрока нет на виду
                        if (distance > closeCombatRange)
                        {
                            //если игрок не рядом
                            FollowTarget(lastTargetPos);
                            // An unseen target still within closeCombatRange keeps the boss in
                            // CloseAttack without attacking, since every attack branch needs
                            // sight.
                            currentEntBossBehaviour = EntBossBehaviour.Idle;
                        }
                    }
                    break;
                #endregion CloseAttack
            }
            // The animation flag is updated once per tick, after any attack wait.
            WalkAnimation();
        }

        // This is reached only after the loop ends on death; SetDefault enables the GameObject's
        // MappedObject again on the next enable.
        if (mo != null && mo.enabled)
        {
            mo.enabled = false;
        }
    }

    /// <summary>
    /// Waits idleWaitTime and, if the boss is still Idle, walks to a random point around
    /// lastTargetPos. The vertical part is dropped, so the offset is at most areaOfWalkingArround
    /// horizontally.
    /// </summary>
    private IEnumerator WalkArround()
    {
        wait = true;
        yield return idleWaitTimeYield;
        wait = false;
        if (currentEntBossBehaviour == EntBossBehaviour.Idle)
        {
            Vector3 walkDirection = Random.insideUnitSphere * areaOfWalkingArround;
            walkDirection.y = 0;

            FollowTarget(lastTargetPos + walkDirection);
        }

        yield break;
    }

    /// <summary>
    /// Moves only when the distance Update measured to the target exceeds closeCombatRange;
    /// otherwise it stops the agent and turns by hand. That distance is to the target, not to
    /// v3Target, so a wander or return point is not used while the target is near.
    /// </summary>
    private void FollowTarget(Vector3 v3Target)
    {
        //если агент не назначен, то назначим
        if (!agent) { agent = this.GetComponent<NavMeshAgent>(); }
        //если до игрока больше, чем ближний радиус действия агрессии
        if (distance > closeCombatRange)
        {
            //если до игрока далеко, стартуем, если не стартовали
            if (!walk)
            {
                walk = true;
                if (agent.isOnNavMesh)
                {
                    agent.isStopped = false;
                }
            }

            // Re-enables the agent in case an attack step disabled it, before a destination is
            // set.
            ResumeAgent();

            //назначим агенту цель
            agent.SetDestination(v3Target);

            needManualLook = false;
        }
        else
        {
            //иначе, если до игрока близко, поворачиваемся в сторону игрока
            if (walk)
            {
                walk = false;
                if (agent.isOnNavMesh)
                {
                    agent.isStopped = true;
                }
            }

            needManualLook = true;
        }
    }

    /// <summary>
    /// Within this class, only ResumeAgent enables the agent again, reached through FollowTarget or
    /// GoToTarget.
    /// </summary>
    private void StopAgent()
    {
        walk = false;
        if (agent.isOnNavMesh)
        {
            agent.isStopped = true;
        }
        agent.enabled = false;
    }

    /// <summary>
    /// The agent is enabled before the navmesh check, so the check and isStopped act on the active
    /// agent.
    /// </summary>
    void ResumeAgent()
    {
        walk = true;
        agent.enabled = true;
        if (agent.isOnNavMesh)
        {
            agent.isStopped = false;
        }
    }

    /// <summary>
    /// Speed above 0.1 units per second or a turn rate above 10 degrees per second sets mc_move on
    /// McLifeInfo's animator.
    /// </summary>
    void WalkAnimation()
    {
        //если монстр куда-то идет(или просто поворачивается), то ходит, если стоит — то ходить прекращает
        if (((velocity > 0.1f) || (angularVelocity > 10f)))
        {
            mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, true);
        }
        else
        {
            mc_inf.anim.SetBool(McLifeInfo.McAnim.mc_move, false);
        }
    }

    /// <summary>
    /// Casts an unlimited-length ray from the eyes toward a point 1 unit above the target's
    /// position. Only a hit whose transform is the target counts as sight, and such a hit also
    /// saves the target position as lastTargetPos.
    /// </summary>
    bool WeSeeTarget
    {
        get
        {
            //задаем вектор от глаз монстра к цели
            RaycastHit seqHit;
            //если стрельнул луч, вышел на препятствие
            if (Physics.Raycast(eyesPointTR.position,
         (target.position) + new Vector3(0, 1, 0) - eyesPointTR.position, out seqHit))
            {
                //если столкнулись с целью, то цель обнаружена
                if (seqHit.transform == target)
                {
                    //запоминаем последнюю позицию игрока
                    lastTargetPos = target.position;
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Works like the sight test but casts a 0.75-radius sphere from the throw point, so a gap wide
    /// enough for a ray can still block a throw.
    /// </summary>
    bool CanThrow
    {
        get
        {
            //задаем вектор от точки броска к цели
            RaycastHit seqHit;
            //если стрельнул луч, вышел на препятствие
            if (Physics.SphereCast(clodPointTR.position, 0.75f, (target.position) + new Vector3(0, 1, 0) - clodPointTR.position, out seqHit))
            {
                //если столкнулись с целью, то цель обнаружена
                if (seqHit.transform == target)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// While any attack is running, the move goes through FollowTarget, which stays still when the
    /// target is close. Otherwise the agent is forced on and given a navmesh path to newTarget,
    /// whatever the distance.
    /// </summary>
    public void GoToTarget(Vector3 newTarget)
    {
        lastTargetPos = newTarget;
        if (punchAttackInterface != null && punchAttackInterface.IsAttacked ||
            shootAttackInterface != null && shootAttackInterface.IsAttacked ||
            specialAttackInterface != null && specialAttackInterface.IsAttacked)
        {
            FollowTarget(newTarget);
        }
        else
        {
            ResumeAgent();

            NavMeshPath path = new NavMeshPath();
            agent.SetDestination(newTarget);
            // The path is computed explicitly and overrides the SetDestination request; both run
            // after ResumeAgent enables the agent.
            NavMesh.CalculatePath(transform.position, newTarget, NavMesh.AllAreas, path);
            agent.SetPath(path);
        }
    }
}
