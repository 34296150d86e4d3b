/*
 * Runs a boss spike attack. ForceInit, called from Start, fills a pool of inactive spike
 * instances, and Attack starts the StartSpikes coroutine. In each wave that coroutine casts a ray
 * down near the target for each spike, moves the spike to the hit point and may restart it.
 * isAttacked blocks overlapping attacks until the coroutine finishes, and the rigidbody stays
 * kinematic for that whole time. Death and OnDestroy call ClearPool, which deactivates the spikes
 * and empties the pool, so later Attack calls return false.
 */
using UnityEngine;
using System.Collections;

public class MonsterEntBossSpikesAttack : MonoBehaviour, ISpecialAttack
{
    private McLifeInfo mc_inf;
    private bool isAttacked;
    private Transform currentTarget;
    [SerializeField] private GameObject spikePrefab;
    [SerializeField] private LayerMask layer;
    [SerializeField] private int spikesCount = 10;
    [SerializeField] private float areaRadius = 5f;
    [SerializeField] private float startAttackDelay = 1f; // Задержка сразу после начала атаки
    [SerializeField] private float endAttackDelay = 1f; // Задержка перед выходом из атаки
    [SerializeField] private float preStartSpikeDelay = 3f; //Время появления сигнала на землёе
    [SerializeField] private float startSpikeDelay = 5f; //Время когда шип готовится к прыжку
    [SerializeField] private float waitSpikeDelay = 2f; //Время когда шип ждёт перед тем как снова спрятаться
    [SerializeField] private float endSpikeDelay = 3f;
    [SerializeField] private string spikesOnKey = "SpikesOn";
    [SerializeField] private string spikesOffKey = "SpikesOff";
    private YieldInstruction startAttackDelayYield;
    private YieldInstruction waitAttackDelayYield;
    private YieldInstruction endAttackDelayYield;

    private MonsterEntBossSpikeController[] spikeControllersPool = new MonsterEntBossSpikeController[0];
    private Rigidbody thisRB;
    private LifeControl lifeControl;
    [SerializeField] private int attackWavesCount = 1;

    int ISpecialAttack.AttacksCount => 1;
    bool ISpecialAttack.IsAttacked => isAttacked;
    /// <summary>
    /// With the defaults and one wave this is 1 + (3 + 5 + 2) * 1 + 1 = 12 seconds.
    /// </summary>
    float ISpecialAttack.AttackTime => startAttackDelay + (preStartSpikeDelay + startSpikeDelay + waitSpikeDelay) * attackWavesCount + endAttackDelay;
    bool ISpecialAttack.Attack(Transform target, int attackIndex)
    {
        // All of these must hold: a live target, an McLifeInfo whose animator is not in a
        // transition on layer 0, no attack already running, and a non-empty pool.
        if (target && mc_inf && !mc_inf.anim.IsInTransition(0) && !isAttacked && spikeControllersPool.Length > 0)
        {
            currentTarget = target;
            StartCoroutine(StartSpikes());
            return true;
        }

        return false;
    }

    bool ISpecialAttack.CanAttack(Transform target, int attackIndex)
    {
        return true;
    }

    [ContextMenu("Инициализировать!")]
    public void ForceInit()
    {
        if (!thisRB)
        {
            thisRB = GetComponent<Rigidbody>();
        }

        if (!mc_inf)
        {
            mc_inf = GetComponent<McLifeInfo>();
        }

        // WaitForSeconds keeps its duration from construction, so changed delay fields only take
        // effect after ForceInit runs again.
        startAttackDelayYield = new WaitForSeconds(startAttackDelay);
        // One wave waits for a spike's full cycle, which is 3 + 5 + 2 + 3 = 13 seconds with the
        // defaults.
        waitAttackDelayYield = new WaitForSeconds(preStartSpikeDelay + startSpikeDelay + waitSpikeDelay + endSpikeDelay);
        endAttackDelayYield = new WaitForSeconds(endAttackDelay);
        // Any spikes from an earlier init are deactivated, not destroyed, before a new pool
        // replaces them.
        ClearPool();

        if (spikePrefab && spikesCount > 0)
        {
            spikeControllersPool = new MonsterEntBossSpikeController[spikesCount];

            for (int i = 0; i < spikeControllersPool.Length; i++)
            {
                // Spikes are siblings of the boss under its parent, so the boss's own transform
                // does not carry them along.
                spikeControllersPool[i] = Instantiate(spikePrefab, Vector3.zero, Quaternion.identity, transform.parent).GetComponent<MonsterEntBossSpikeController>();
                spikeControllersPool[i].gameObject.SetActive(false);
            }
        }
    }

    void Start()
    {
        lifeControl = GetComponent<LifeControl>();
        // Start assumes a LifeControl on the same object; the subscription makes death empty the
        // pool.
        lifeControl.AfterDeath += ForDead;

        ForceInit();
    }

    private void OnDestroy()
    {
        ClearPool();
    }

    private void ForDead(object sender, DeathArgs e)
    {
        ClearPool();
    }

    /// <summary>
    /// With destroy set, each spike object is destroyed after 5 seconds; otherwise it is only
    /// deactivated. In both cases the pool becomes an empty array.
    /// </summary>
    void ClearPool(bool destroy = false)
    {
        if (spikeControllersPool != null && spikeControllersPool.Length > 0)
        {
            for (int i = 0; i < spikeControllersPool.Length; i++)
            {
                if (spikeControllersPool[i])
                {
                    if (destroy)
                    {
                        Destroy(spikeControllersPool[i].gameObject, 5f);
                    }
                    else
                    {
                        spikeControllersPool[i].gameObject.SetActive(false);
                    }
                }
            }
        }

        spikeControllersPool = new MonsterEntBossSpikeController[0];
    }

    //Отладка
    [ContextMenu("Атаковать шипами!")]
    public void Attackkkkkk()
    {
        // Starts an attack at the current player object without the checks that Attack performs.
        currentTarget = Player.CurrentObjectPlayerControl;
        StartCoroutine(StartSpikes());
    }

    IEnumerator StartSpikes()
    {
        // isAttacked stays true until the last step, so Attack refuses new attacks for the whole
        // sequence.
        isAttacked = true;
        if (thisRB)
        {
            thisRB.isKinematic = true;
        }

        // The waves loop also stops early once currentTarget becomes null.
        mc_inf.anim.SetTrigger(spikesOnKey);

        //Ждём немного перед тем как непосредственно атаковать
        yield return startAttackDelayYield;

        //Атакуем несколько раз, сколько нам нужно (в соответствии с AttackWavesCount)
        for (int j = 0; j < attackWavesCount && currentTarget; j++)
        {
            for (int i = 0; i < spikeControllersPool.Length; i++)
            {
                // The delays are copied into every spike on every wave, so current field values
                // always apply.
                spikeControllersPool[i].preStartSpikeDelay = preStartSpikeDelay;
                spikeControllersPool[i].startSpikeDelay = startSpikeDelay;
                spikeControllersPool[i].waitDelay = waitSpikeDelay;
                spikeControllersPool[i].endSpikeDelay = endSpikeDelay;
                // The offset lies within areaRadius horizontally. Its y is forced to 1, so each
                // ray starts 1 unit above the target's height.
                Vector3 randomPos = Random.insideUnitSphere * areaRadius;
                randomPos.y = 1f;

                // Spike 0 is always cast from straight above the target; the others use the random
                // offsets. A ray that hits nothing on the layer within 50 units leaves that spike
                // where it was.
                if (Physics.Raycast(currentTarget.position + (i == 0 ? Vector3.up : randomPos), Vector3.down, out RaycastHit hitInfo, 50f, layer))
                {
                    spikeControllersPool[i].transform.position = hitInfo.point;

                    //Для аватаров (шипы из-под земли появляются сразу в месте заспавна)
                    if ((hitInfo.point - transform.position).magnitude > 5f)
                    {
                        // Stopping its coroutines and toggling the object off and on re-runs the
                        // spike's disable and enable handling at the new point.
                        spikeControllersPool[i].StopAllCoroutines();
                        spikeControllersPool[i].gameObject.SetActive(false);
                        spikeControllersPool[i].gameObject.SetActive(true);
                    }
                }
            }

            //Ждём, пока закончится текущая атака
            yield return waitAttackDelayYield;
        }
        // The animator switches the spikes off only after every wave, or after the target is lost.
        mc_inf.anim.SetTrigger(spikesOffKey);

        //Ждём немного перед тем как вернуться к старым делам
        yield return endAttackDelayYield;

        if (thisRB)
        {
            // The rigidbody returns to physics only after the end delay, just before the attack is
            // marked finished.
            thisRB.isKinematic = false;
        }

        isAttacked = false;
    }
}
