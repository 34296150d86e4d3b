using UnityEngine;

/// <summary>
/// Explosions of mobs, barrels and grenades: shows the effect prefab of the type and damages every
/// LifeControl within m_Radius, with the given damage or else m_DefaultDamage.
/// </summary>
public class McEffectCtrl : MonoSingleton<McEffectCtrl>
{
    public enum ExplosionType
    {
        Creeper,
        Barrel,
        Grenade
    }

    /// <summary>
    /// Effect prefab per ExplosionType, by its value; a missing one shows nothing.
    /// </summary>
    [SerializeField]
    private GameObject[] m_Explosions = new GameObject[0];
    [SerializeField]
    private float m_Radius = 5f;
    [SerializeField]
    private float m_DefaultDamage = 25f;

    public void InitExlosion(Transform point, ExplosionType type)
    {
        InitExlosion(point.position, type);
    }

    public void InitExlosion(Transform point, ExplosionType type, IncomeDamageInfo damage)
    {
        InitExlosion(point.position, type, damage);
    }

    public void InitExlosion(Vector3 pos, ExplosionType type)
    {
        InitExlosion(pos, type, new IncomeDamageInfo { InDmg = m_DefaultDamage, ReceivedDmg = m_DefaultDamage });
    }

    public void InitExlosion(Vector3 pos, ExplosionType type, IncomeDamageInfo damage)
    {
        int id = (int)type;
        if (id < m_Explosions.Length && m_Explosions[id] != null)
            Instantiate(m_Explosions[id], pos, Quaternion.identity);

        ExplosionDamage.DamageInRadius(pos, m_Radius, QueryTriggerInteraction.Ignore, damage);
    }
}
