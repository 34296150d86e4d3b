/*
 * Builds a HitInfo for a projectile hit from the projectile's object, direction and impulse.
 */
using UnityEngine;

public class ProjectileUtility
{
    public static HitInfo GetProjectileHitInfo(Projectile Proj, ref RaycastHit hit)
    {
        return new HitInfo(Proj.GO, ref hit, ref Proj.direction, Proj.Data.Impulse);
    }
}
