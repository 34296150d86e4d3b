using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals Damage once to every LifeControl within CastData.Radius, on the first Update after each
/// enable (so a component added in code can be set up first, and a re-enabled one hits again).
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
