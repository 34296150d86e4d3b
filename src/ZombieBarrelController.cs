/*
 * Manages the barrel a zombie carries, taken from a waypoint spawner: on enable a fresh barrel is
 * spawned and hooked up, and losing a limb, dying or the barrel's own death releases it. While
 * held, each McLifeMover attack damages the barrel heavily, and a death caused by a vehicle does
 * so even after release. When the barrel dies, OnExplode is raised, which ZombieAnimatorShell
 * treats like losing an arm.
 */
using UnityEngine;

public class ZombieBarrelController : MonoBehaviour
{
    [SerializeField]
    PrilaVan.IObjectForWaypoint barrelSpawner;

    LimbDetacher detacher;
    LifeControl m_life;
    McLifeMover mover;
    /// <summary>
    /// True between SubscribeBarrel and UnsubscribeBarrel; only attacks check it.
    /// </summary>
    bool weHaveBarrel;
    // Use this for initialization
    void Awake()
    {
        detacher = GetComponent<LimbDetacher>();
        m_life = GetComponent<LifeControl>();
        mover = GetComponent<McLifeMover>();
        detacher.OnArmDetach += OnDetach;
        detacher.OnLegDetach += OnDetach;
        m_life.AfterDeath += M_life_AfterDeath;
    }

    void M_life_AfterDeath(object sender, DeathArgs e)
    {
        OnDetach();
        // Release runs first and clears weHaveBarrel, so the vehicle case uses ExplodeForced,
        // which does not check that flag.
        GameObject sourceGo = e.DeathInfo.Dmg.Source as GameObject;

        // Only a damage source that is a GameObject carrying VehicleInfo triggers the explosion.
        if (sourceGo != null && sourceGo.GetComponent<VehicleInfo>() != null)
        {
            ExplodeForced();
        }
    }

    void OnDetach()
    {
        GameObject barrel = barrelSpawner.Get();
        // The Unity object check also treats a destroyed barrel as missing.
        if (barrel)
        {
            // The released barrel gets physics and moves to the zombie's parent, so it stays
            // behind instead of following the zombie.
            barrel.GetComponent<Rigidbody>().isKinematic = false;
            barrel.transform.parent = transform.parent;
        }
        // Unsubscribing runs even with no barrel, so the attack hook is removed anyway.
        UnsubscribeBarrel(barrel);
    }

    void Reset()
    {
        // Removing hooks before subscribing keeps at most one attack handler across repeated
        // enables.
        UnsubscribeBarrel(barrelSpawner.Get());
        barrelSpawner.Spawn();
        SubscribeBarrel(barrelSpawner.Get());
    }

    void Explode()
    {
        GameObject barrel = barrelSpawner.Get();
        if (weHaveBarrel && barrel)
        {
            // This damage goes through the barrel's LifeControl; its BeforeDeath event is what
            // leads to Exploded.
            barrel.GetComponent<LifeControl>().SetDamage(99999f);
        }
    }

    public event System.Action OnExplode;

    void ExplodeForced()
    {
        GameObject barrel = barrelSpawner.Get();
        if (barrel)
        {
            barrel.GetComponent<LifeControl>().SetDamage(99999f);
        }
    }

    void Exploded(object sender, DeathArgs e)
    {
        // Release comes before OnExplode, so listeners see the barrel already detached.
        OnDetach();
        if (OnExplode != null)
        {
            OnExplode();
        }
    }
    void Attack(LifeControl obj)
    {
        Explode();
    }

    void OnEnable()
    {
        Reset();
    }

    void SubscribeBarrel(GameObject barrelGO)
    {
        if (barrelGO)
        {
            barrelGO.GetComponent<LifeControl>().BeforeDeath += Exploded;
        }
        mover.OnAttack += Attack;
        weHaveBarrel = true;
    }

    void UnsubscribeBarrel(GameObject barrelGO)
    {
        if (barrelGO)
        {
            barrelGO.GetComponent<LifeControl>().BeforeDeath -= Exploded;
        }
        // Removing a handler that is not attached leaves the event unchanged.
        mover.OnAttack -= Attack;
        weHaveBarrel = false;
    }
}
