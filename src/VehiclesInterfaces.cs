/*
 * DefaultParameters bundles a prefab name, pose, coordinate space and parent for spawning.
 * VisualEffectController instantiates prefabs looked up by name in VehiclesMiscStaticData, parents
 * them and places them. For explosions it can also add damage and physics-force components.
 * Constructors that take a parent use local space; the others use world space.
 */
using System;

using UnityEngine;

public struct DefaultParameters
{
    public string namePrefab;
    public Vector3 position;
    public Quaternion rotation;
    public Space space;
    public Transform parent;

    public DefaultParameters(string s, Vector3 p, Quaternion r, Space sp, Transform par)
    {
        namePrefab = s;

        position = p;
        rotation = r;
        space = sp;

        parent = par;
    }

    public DefaultParameters(string s, Vector3 p, Quaternion r)
    {
        namePrefab = s;
        position = p;
        rotation = r;
        space = Space.World;
        parent = null;
    }

    public DefaultParameters(Vector3 p, Quaternion r)
    {
        namePrefab = string.Empty;
        position = p;
        rotation = r;
        space = Space.World;
        parent = null;
    }

    /// <summary>
    /// Puts the object at its parent's local origin with no rotation.
    /// </summary>
    public DefaultParameters(Transform par)
    {
        namePrefab = string.Empty;
        position = TransUtil.V3Zero;
        rotation = Quaternion.identity;

        space = Space.Self;
        parent = par;
    }

    public DefaultParameters(string s, Transform par, Vector3 p, Quaternion r)
    {
        namePrefab = s;
        position = p;
        rotation = r;

        space = Space.Self;
        parent = par;
    }
}

public class VisualEffectController
{
    public const string explosionForce = "Explosion";

    public const string sparks = "Sparks";

    public static GameObject AddExplosion(DefaultParameters dp, bool useDmg = false, bool useForce = false, float force = 0)
    {
        // dp is a struct copy, so overriding the name here leaves the caller's value unchanged.
        dp.namePrefab = explosionForce;

        var go = AddGO(dp);

        if (useDmg)
        {
            var ed = go.AddComponent<ExplosionDamage>();

            // RadiusDamage is read right after AddComponent, so the cast radius is the component's
            // initial value.
            ed.CastData = new PhysicsCastData
            {
                PhysicsCast = PhysicsCast.Sphere,
                Radius = ed.RadiusDamage,
                QueryTrigger = QueryTriggerInteraction.UseGlobal,
                PhysicsCheck = TypePhysicsCheck.Overlap
            };
        }
        
        if(useForce)
        {
            var f = go.AddComponent<ExplosionPhysicsForce>();

            f.explosionForce = force;
        }

        return go;
    }

    public static GameObject AddSparks(DefaultParameters dp)
    {
        dp.namePrefab = sparks;

        var go = AddGO(dp);
        return go;
    }

    public static GameObject AddGO(DefaultParameters dp)
    {
        var go = UnityEngine.Object.Instantiate(VehiclesMiscStaticData.Get(dp.namePrefab));

        var tr = go.transform;

        // SetParent keeps the world pose, but the pose is set again below, so the final pose comes
        // from dp.
        if(dp.parent != null)
            tr.SetParent(dp.parent);

        // In local space without a parent, the local pose equals the world pose.
        if (dp.space == Space.Self)
        {
            tr.localPosition = dp.position;
            tr.localRotation = dp.rotation;
        }
        else
        {
            tr.position = dp.position;
            tr.rotation = dp.rotation;
        }

        return go;
    }

    public static void DestroyGO(GameObject go)
    {
        // Unity's overloaded null check also skips objects that were already destroyed.
        if (go != null)
        {
            GameObject.Destroy(go);
        }
    }
}
