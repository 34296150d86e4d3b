using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals Damage once to every LifeControl within CastData.Radius each time it is enabled, at once:
/// added by VisualEffectController.AddExplosion, it hits what stands there as the vehicle blows up,
/// not a vehicle that a restart spawns there after; the Ent's punch, switched on again, hits again.
/// </summary>
public class ExplosionDamage : MonoBehaviour
{
    public PhysicsCastData CastData;
    /// <summary>
    /// Radius that VisualEffectController.AddExplosion copies into CastData.
    /// </summary>
    public float RadiusDamage = 5f;
    public float Damage = 100f;

    private void OnEnable()
    {
        // AddExplosion enables the component before it copies RadiusDamage into CastData.
        float radius = CastData.Radius > 0f ? CastData.Radius : RadiusDamage;
        DamageInRadius(transform.position, radius, CastData.QueryTrigger,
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
