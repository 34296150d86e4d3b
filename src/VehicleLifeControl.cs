/*
 * Tracks a vehicle's health on top of LifeControl and drives its damage visuals. Collisions turn
 * impact into damage, and each health change picks smoke, fire or an explosion. Once health falls
 * to burnHP, a coroutine keeps draining it each second. OnAwake caches the GroundVehicle and
 * subscribes the handlers, and SetDefault, run on enable and by Repair, stops the burn and clears
 * the effect flags so the effects can start again.
 */
using System;
using System.Collections;
using UnityEngine;
using VEHICLES.VisualEffects;

public class VehicleLifeControl : LifeControl
{
    public static YieldInstruction waitASecond = new WaitForSeconds(1);
    /// <summary>
    /// burnHP and burnTick are static, so changing them affects every vehicle at once.
    /// </summary>
    public static float burnHP = 50;
    public static int burnTick = 5;
    private Coroutine burnCoroutine;

    /// <summary>
    /// Event on burn initialization
    /// </summary>
    public event Action Burning;

    /// <summary>
    /// These are latched flags that let fire and smoke start only once, and only SetDefault clears
    /// them.
    /// </summary>
    private bool fire;
    private bool smoke;
    [SerializeField]
    private Transform VisualEngineEffect;
    private GameObject tmpVisualEffect;
    private GroundVehicle veh;

    [SerializeField]
    private bool logging;

    [SerializeField]
    private float MinDamageByHit = 0.5f;
    [SerializeField]
    private float MaxDamageByHit = 15f;

    [SerializeField]
    private float VisualParticleDamageByHit = 3f;
    private GameObject selfGO;

    /// <summary>
    /// HP Control for transport(cars, boats and others)
    /// </summary>
    public VehicleLifeControl() { }

    /// <summary>
    /// True if transport in fire. 
    /// If harm level is greater then <see cref="burnHP"/> 
    /// <see cref="Burning"/> event will be invoke
    /// </summary>
    public bool IsFire { get { return fire; } }

    /// <summary>
    /// Repair machine. 
    /// Set current lifes value if it is positive, if not - set <see cref="MaxHealth"/>
    /// </summary>
    public void Repair(float curLifes = -1)
    {
        SetDefault();
        // Zero or a negative value, including the default -1, restores full health.
        if (curLifes > 0)
        {
            _health.Set(curLifes);
        }
        else
        {
            _health.Set(_health.Max);
        }
    }

    IEnumerator Burn()
    {
        yield return waitASecond;
        // It waits one second first, then deals burnTick each second: with the defaults, health 50
        // drops to 45, then 40, until death or until health rises above burnHP.
        while (HealthPoints.Value <= burnHP && Lived)
        {
            SetDamage(burnTick);
            yield return waitASecond;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        veh = GetComponent<GroundVehicle>();
        selfGO = gameObject;
        AfterDeath += OnAfterDeath;
        ChangeHealth += OnChangeHealth;
    }

    protected override void Enable()
    {
        base.Enable();
        SetDefault();
    }

    public void SetDefault()
    {
        StopAllCoroutines();
        fire = false;
        smoke = false;
        if (tmpVisualEffect != null)
            VisualEffectController.DestroyGO(tmpVisualEffect);
    }

    void OnCollisionEnter(Collision c)
    {
        // Impulse divided by mass is the hit's velocity change. For example, an impulse of 12000
        // on a mass of 1000 gives 12, which is under the cap of 15, so it deals 12 damage and also
        // spawns sparks.
        var calcReceivedDmg = Mathf.Clamp((c.impulse / veh.RB.mass).magnitude, 0, MaxDamageByHit);
        if (logging)
            Debug.Log("Received dmg " + calcReceivedDmg + "from " + c.collider.gameObject);
        if (calcReceivedDmg > MinDamageByHit)
        {
            var dmgInfo = new IncomeDamageInfo
            {
                InDmg = calcReceivedDmg,
                ReceivedDmg = calcReceivedDmg,
                Source = c.gameObject
            };
            var villain = c.gameObject.GetComponent<GroundVehicle>();
            // The damage is credited to the other object's owner when it is a GroundVehicle, and
            // left unowned otherwise.
            dmgInfo.Owner = villain == null ? null : villain.Owner;
            SetDamage(dmgInfo);
        }

        if (calcReceivedDmg > VisualParticleDamageByHit)
        {
            VisualEffectController.AddSparks(new DefaultParameters(c.contacts[0].point, Quaternion.identity));
        }
    }

    void OnChangeHealth(FloatValue info)
    {
        // Death takes precedence over the fire and smoke thresholds.
        if (!Lived)
        {
            Explode();
            return;
        }
        if (info.Value <= burnHP)
        {
            if (!fire)
            {
                // Устанавливаем флаг активности огня, повторные запуски анимации огня запрещены
                fire = true;
                if (Burning != null)
                    Burning();

                VisualEffectController.DestroyGO(tmpVisualEffect);
                tmpVisualEffect = VEHICLES.VisualEffects.CarVisualEffectController.AddFire(new DefaultParameters(VisualEngineEffect), false);
                StartCoroutine("Burn");
            }
        }
        else if (info.Value <= burnHP + 30)
        {
            // Health between burnHP and burnHP + 30, for example 51 to 80 with the default of 50,
            // only smokes.
            if (!smoke)
            {
                // Устанавливаем флаг активности дыма, повторные запуски анимации дыма запрещены
                smoke = true;
                VisualEffectController.DestroyGO(tmpVisualEffect);
                tmpVisualEffect = VEHICLES.VisualEffects.CarVisualEffectController.AddSmoke(new DefaultParameters(VisualEngineEffect));
            }
        }
        else
            VisualEffectController.DestroyGO(tmpVisualEffect);
    }

    void OnAfterDeath(object sender, DeathArgs args)
    {
        selfGO.SetActive(false);
    }

    void Explode()
    {
        StopAllCoroutines();
        VisualEffectController.DestroyGO(tmpVisualEffect);
        VisualEffectController.AddExplosion(new DefaultParameters(veh.TF.position, veh.TF.rotation), true, true, 10f);
        // A wreck is placed for this vehicle using its deformable mesh filter.
        WreckedVehiclesController.PutWreckAtPos(veh,veh.linkToController.GetDeformableMeshFilter());
    }
}
