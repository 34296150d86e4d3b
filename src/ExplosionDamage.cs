using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals Damage once to every LifeControl within CastData.Radius after each enable, on its Start and
/// then on the first Update (so a component added in code can be set up first, and a re-enabled one
/// hits again). Start comes before that of anything made after the explosion in the same frame, as a
/// vehicle that a restart spawns where the burnt one blew up.
/// </summary>
public class ExplosionDamage : MonoBehaviour
{
    public PhysicsCastData CastData;
    /// <summary>
    /// Radius that VisualEffectController.AddExplosion copies into CastData.
    /// </summary>
    public float RadiusDamage = 5f;
    public float Damage = 100f;

    private bool m_Pending;

    private void OnEnable()
    {
        m_Pending = true;
    }

    private void Start()
    {
        Update();
    }

    private void Update()
    {
        if (!m_Pending)
            return;

        m_Pending = false;
        DamageInRadius(transform.position, CastData.Radius, CastData.QueryTrigger,
            new IncomeDamageInfo { InDmg = Damage, ReceivedDmg = Damage, Source = gameObject });
    }

    /// <summary>
    /// Each LifeControl whose colliders overlap the sphere takes info once, however many of its
    /// colliders are inside. Returns how many were hit.
    /// </summary>
    public static int DamageInRadius(Vector3 center, float radius, QueryTriggerInteraction queryTrigger, IncomeDamageInfo info)
    {
        Collider[] cols = Physics.OverlapSphere(center, radius, Physics.AllLayers, queryTrigger);
        var hit = new HashSet<LifeControl>();
        for (int i = 0; i < cols.Length; i++)
        {
            LifeControl life = cols[i].GetComponentInParent<LifeControl>();
            if (life != null && hit.Add(life))
                life.SetDamage(info);
        }
        return hit.Count;
    }
}
