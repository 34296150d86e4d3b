/*
 * Plays zombie animations from a small state machine: the normal, crawling and barrel states each
 * map to their own hold, move, attack and death clips by hashed state name. Limb loss, barrel
 * explosion and death events from sibling components change the state or play death, and the Move
 * flag chooses between walking and holding. Delayed refreshes share one coroutine slot, so a newer
 * delayed action cancels a pending one. Once death plays, every later clip request is ignored
 * until Reset, which OnEnable calls before a Refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZombieAnimatorShell : MonoBehaviour, IAnimatorShell
{
    enum ZombieState
    {
        Normal,
        Crowl,

        Barrel,
    }

    Animator m_thisAnim;
    LimbDetacher m_detacher;
    LifeControl m_life;
    ZombieBarrelController barrelCtrlr;

    bool m_death;

    [SerializeField]
    ZombieState m_startState = ZombieState.Normal;

    /// <summary>
    /// Actual state; m_State wraps it so that changes trigger animation.
    /// </summary>
    ZombieState m_state = ZombieState.Normal;

    ZombieState m_State
    {
        get
        {
            return m_state;
        }
        set
        {
            // Setting the same state does nothing. Entering Crowl plays the fall clip and switches
            // to crawling clips 0.8 s later; entering Normal refreshes at once; entering Barrel
            // plays nothing until the next refresh.
            if (value != m_state)
            {
                m_state = value;
                if (m_state == ZombieState.Crowl)
                {
                    Fall();
                    DoIt(Refresh, 0.8f);
                }
                else if (m_state == ZombieState.Normal)
                {
                    Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Each dictionary needs a key for every ZombieState, since lookups use the indexer.
    /// </summary>
    readonly Dictionary<ZombieState, int> m_holdHashDic = new Dictionary<ZombieState, int>()
    {
        { ZombieState.Normal, Animator.StringToHash("HoldNormal") },
        { ZombieState.Crowl, Animator.StringToHash("HoldCrowl") },

        { ZombieState.Barrel, Animator.StringToHash("HoldBarrel") },
    };
    readonly Dictionary<ZombieState, int> m_moveHashDic = new Dictionary<ZombieState, int>()
    {
        { ZombieState.Normal, Animator.StringToHash("WalkNormal") },
        { ZombieState.Crowl, Animator.StringToHash("MoveCrowl") },

        { ZombieState.Barrel, Animator.StringToHash("RunBarrel") },
    };

    readonly Dictionary<ZombieState, int> m_attackHashDic = new Dictionary<ZombieState, int>()
    {
        { ZombieState.Normal, Animator.StringToHash("AttackNormal") },
        { ZombieState.Crowl, Animator.StringToHash("AttackCrowl") },

        { ZombieState.Barrel, Animator.StringToHash("AttackBarrel") },
    };

    /// <summary>
    /// Barrel death reuses the DeathNormal clip.
    /// </summary>
    readonly Dictionary<ZombieState, int> m_deathHashDic = new Dictionary<ZombieState, int>()
    {
        { ZombieState.Normal, Animator.StringToHash("DeathNormal") },
        { ZombieState.Crowl, Animator.StringToHash("DeathCrowl") },

        { ZombieState.Barrel, Animator.StringToHash("DeathNormal") },
    };

    readonly int m_fallHash = Animator.StringToHash("FallCrowl");
    bool m_move;
    IEnumerator corutine;

    public bool Move
    {
        get
        {
            return m_move;
        }
        set
        {
            // Only a real change refreshes, so repeated sets leave the current clip running.
            if (value != m_move)
            {
                m_move = value;
                Refresh();
            }
        }
    }

    /// <summary>
    /// Acceleration and Prepare always read false and ignore writes.
    /// </summary>
    public bool Acceleration { get { return false; } set { } }

    public bool Prepare { get { return false; } set { } }

    void Awake()
    {
        m_thisAnim = GetComponent<Animator>();
        m_detacher = GetComponent<LimbDetacher>();
        m_life = GetComponent<LifeControl>();
        barrelCtrlr = GetComponent<ZombieBarrelController>();
        // LimbDetacher and LifeControl are used without a null check; the barrel controller is
        // optional.
        m_detacher.OnArmDetach += Detacher_OnArmDetach;
        m_detacher.OnLegDetach += Detacher_OnLegDetach;
        m_life.AfterDeath += M_life_AfterDeath;

        if (barrelCtrlr != null)
        {
            // A barrel explosion is handled like losing an arm.
            barrelCtrlr.OnExplode += BarrelCtrlr_OnExplode;
        }
    }

    private void BarrelCtrlr_OnExplode()
    {
        Detacher_OnArmDetach();
    }

    void M_life_AfterDeath(object sender, DeathArgs e)
    {
        Death();
    }

    void Detacher_OnLegDetach()
    {
        // Leg loss always ends in crawling, from any state.
        m_State = ZombieState.Crowl;
    }

    void Detacher_OnArmDetach()
    {
        // Arm loss drops a barrel carrier back to Normal but never lifts a crawler back up.
        if (m_State != ZombieState.Crowl)
        {
            m_State = ZombieState.Normal;
        }
    }

    void Walk()
    {
        if (!m_death && m_thisAnim)
        {
            // Play restarts the clip from its beginning on the default layer each time.
            m_thisAnim.Play(m_moveHashDic[m_state], -1, 0f);
        }
    }

    void Hold()
    {
        if (!m_death && m_thisAnim)
        {
            m_thisAnim.Play(m_holdHashDic[m_state], -1, 0f);
        }
    }
    void Fall()
    {
        if (!m_death && m_thisAnim)
        {
            m_thisAnim.Play(m_fallHash, -1, 0f);
        }
    }

    public void Death()
    {
        if (!m_death && m_thisAnim)
        {
            m_thisAnim.Play(m_deathHashDic[m_state], -1, 0f);
            // The flag latches, so a second death call plays nothing.
            m_death = true;
        }
    }

    public void Attack()
    {
        if (!m_death && m_thisAnim)
        {
            m_thisAnim.Play(m_attackHashDic[m_state], -1, 0f);
            // Returns to walk or hold 1.5 s after the attack starts.
            DoIt(Refresh, 1.5f);
        }
    }

    public void Reset()
    {
        m_death = false;
        m_State = m_startState;
        // If Move was already true no refresh happens here, which is why OnEnable refreshes again
        // afterwards.
        Move = true;
    }

    public void Jump() { }
    public void Special(int ActionId) { }

    void OnEnable()
    {
        Reset();
        Refresh();
    }

    void Refresh()
    {
        if (m_move)
        {
            Walk();
        }
        else
        {
            Hold();
        }
    }

    void DoIt(System.Action action, float delay)
    {
        // An attack at 0 s queues a refresh for 1.5 s; a leg loss at 1 s cancels it, and the crawl
        // refresh runs at 1.8 s instead.
        if (corutine != null)
        {
            StopCoroutine(corutine);
        }
        corutine = DoItCorutine(action, delay);
        StartCoroutine(corutine);
    }

    IEnumerator DoItCorutine(System.Action action, float delay)
    {
        // WaitForSeconds uses scaled time, so these delays stretch with Time.timeScale.
        yield return new WaitForSeconds(delay);
        if (action != null)
        {
            action();
        }
    }
}
