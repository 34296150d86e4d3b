using System;
using UnityEngine;

/// <summary>
/// Health and armour of a unit. Damage takes armour first, then health; when health reaches zero
/// the unit dies (unless Immortal) and raises BeforeDeath, AfterDeath, EmptyDeath and
/// UnitStaticEvents.Death, in that order. Setting health above zero on a dead unit resurrects it.
/// </summary>
public class LifeControl : MonoBehaviour, ILifeControl
{
    [SerializeField]
    protected FloatValue _health = new FloatValue { Min = 0f, Max = 100f, Value = 100f };
    [SerializeField]
    protected FloatValue _armor = new FloatValue { Min = 0f, Max = 0f, Value = 0f };
    [SerializeField]
    private bool m_Immortal;
    [SerializeField]
    private bool m_Invulnerable;

    private bool m_Lived = true;
    private readonly LifeArgs m_LifeArgs = new LifeArgs();

    /// <summary>
    /// Raised after every damage taken; the sender is this unit's GameObject.
    /// </summary>
    public event Action<GameObject, DamageArgs> TakenDamage;
    public event EventHandler<DeathArgs> BeforeDeath;
    public event EventHandler<DeathArgs> AfterDeath;
    public event Action EmptyDeath;
    public event EventHandler<ResurrectionArgs> AfterResurrection;
    public event Action EmptyResurrection;
    /// <summary>
    /// Raised with this component and which of health and armour changed.
    /// </summary>
    public event Action<MonoBehaviour, LifeArgs> Change;
    public event Action<FloatValue> ChangeHealth;
    public event Action<FloatValue> ChangeArmor;

    /// <summary>
    /// A copy of the current health: holding it keeps the value of that moment, and changing it
    /// changes nothing here (use SetHealth).
    /// </summary>
    public FloatValue HealthPoints { get { return Snapshot(_health); } }
    /// <summary>
    /// A copy of the current armour (see HealthPoints).
    /// </summary>
    public FloatValue ArmorPoints { get { return Snapshot(_armor); } }
    public float CurrentHealth { get { return _health.Value; } }
    public float MaxHealth { get { return _health.Max; } }
    public bool Lived { get { return m_Lived; } }

    /// <summary>
    /// An immortal unit takes damage but its health never falls to zero, so it cannot die.
    /// </summary>
    public bool Immortal
    {
        get { return m_Immortal; }
        set { m_Immortal = value; }
    }

    /// <summary>
    /// An invulnerable unit ignores damage altogether.
    /// </summary>
    public bool Invulnerable
    {
        get { return m_Invulnerable; }
        set { m_Invulnerable = value; }
    }

    public bool CanDamage { get { return m_Lived && !m_Invulnerable; } }

    private void Awake()
    {
        OnAwake();
    }

    private void OnEnable()
    {
        Enable();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void Enable()
    {
    }

    public void SetDamage(float dmg)
    {
        SetDamage(new IncomeDamageInfo { InDmg = dmg, ReceivedDmg = dmg });
    }

    /// <summary>
    /// ReceivedDmg is taken from armour first (unless IgnoreArmor) and the rest from health. Does
    /// nothing to a dead or invulnerable unit. For example 30 damage on 20 armour and 100 health
    /// leaves 0 and 90.
    /// </summary>
    public void SetDamage(IncomeDamageInfo info)
    {
        if (!CanDamage)
            return;

        float armor = _armor.Value;
        float health = _health.Value;
        float toArmor = info.IgnoreArmor ? 0f : Mathf.Clamp(info.ReceivedDmg, 0f, armor);
        float newHealth = health - (info.ReceivedDmg - toArmor);
        if (m_Immortal && newHealth <= 0f)
            newHealth = Mathf.Min(health, 1f);
        _armor.Set(armor - toArmor);
        _health.Set(newHealth);

        var args = new DamageArgs();
        args.Dmg = new OutDamageInfo
        {
            InDmg = info.InDmg,
            ReceivedDmg = info.ReceivedDmg,
            Source = info.Source,
            Owner = info.Owner
        };
        bool dies = !m_Immortal && _health.Value <= 0f;
        if (dies)
            m_Lived = false;

        // Lived is already false here, so change listeners see the death.
        RaiseChange(_health.Value != health, _armor.Value != armor);
        TakenDamage?.Invoke(gameObject, args);
        UnitStaticEvents.RaiseTakenDamage(this, args);
        if (dies)
            Death(args);
    }

    /// <summary>
    /// Kills at once, crediting killer. An immortal or invulnerable unit survives unless
    /// ignoreProtection is set.
    /// </summary>
    public void Kill(IOwner killer, bool ignoreProtection)
    {
        if (!m_Lived || (!ignoreProtection && (m_Immortal || m_Invulnerable)))
            return;

        var args = new DamageArgs();
        args.Dmg = new OutDamageInfo
        {
            InDmg = _health.Value,
            ReceivedDmg = _health.Value,
            Source = killer == null ? null : killer.GameObj,
            Owner = killer
        };
        _health.Set(0f);
        m_Lived = false;
        RaiseChange(true, false);
        Death(args);
    }

    /// <summary>
    /// A minimum or maximum below zero (as -1) keeps the current one. Health above zero
    /// resurrects a dead unit; setting zero does not kill.
    /// </summary>
    public void SetHealth(float value, float minHealth = -1f, float maxHealth = -1f)
    {
        if (maxHealth >= 0f)
            _health.Max = maxHealth;
        if (minHealth >= 0f)
            _health.Min = minHealth;
        _health.Set(value);

        bool resurrect = !m_Lived && _health.Value > 0f;
        if (resurrect)
            m_Lived = true;
        RaiseChange(true, false);
        if (resurrect)
        {
            AfterResurrection?.Invoke(this, new ResurrectionArgs());
            EmptyResurrection?.Invoke();
        }
    }

    /// <summary>
    /// A minimum or maximum below zero (as -1) keeps the current one.
    /// </summary>
    public void SetArmor(float value, float minArmor = -1f, float maxArmor = -1f)
    {
        if (maxArmor >= 0f)
            _armor.Max = maxArmor;
        if (minArmor >= 0f)
            _armor.Min = minArmor;
        _armor.Set(value);
        RaiseChange(false, true);
    }

    /// <summary>
    /// Fills health up to its maximum (resurrecting a dead unit); a full one stays as it is, with
    /// no change raised.
    /// </summary>
    public void SetMaxHealth()
    {
        if (_health.Value != _health.Max)
            SetHealth(_health.Max);
    }

    public void SetMaxArmor()
    {
        if (_armor.Value != _armor.Max)
            SetArmor(_armor.Max);
    }

    private static FloatValue Snapshot(FloatValue value)
    {
        return new FloatValue { Min = value.Min, Max = value.Max, Value = value.Value };
    }

    private void RaiseChange(bool health, bool armor)
    {
        if (!health && !armor)
            return;

        m_LifeArgs.ChangeHealth = health;
        m_LifeArgs.ChangeArmor = armor;
        m_LifeArgs.Health = _health;
        m_LifeArgs.Armor = _armor;
        Change?.Invoke(this, m_LifeArgs);
        if (health)
            ChangeHealth?.Invoke(_health);
        if (armor)
            ChangeArmor?.Invoke(_armor);
    }

    private void Death(DamageArgs args)
    {
        var deathArgs = new DeathArgs { DeathInfo = args };
        BeforeDeath?.Invoke(this, deathArgs);
        AfterDeath?.Invoke(this, deathArgs);
        EmptyDeath?.Invoke();
        UnitStaticEvents.RaiseDeath(this, args);
    }
}
