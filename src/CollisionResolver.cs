/*
 * Reacts to contact between two objects; the only case handled is a vehicle touching a zombie,
 * which spawns a blood effect above the zombie.
 */
using UnityEngine;

public class CollisionResolver {

    /// <summary>
    /// Null on either side does nothing, and sender must carry VehicleInfo for anything to happen.
    /// </summary>
    public static void Resolve(GameObject sender, GameObject subject) {
        if(sender == null || subject == null)
            return;

        if (DeadUnitVsVehicle.Set(sender.GetComponent<VehicleInfo>(), subject))
            return;
    }


    private class DeadUnitVsVehicle {
        /// <summary>
        /// Returns true only when the blood effect was spawned; the unit also needs an ILifeControl
        /// on itself or on a parent.
        /// </summary>
        public static bool Set(VehicleInfo veh, GameObject unit) {
            if (veh == null)
                return false;

            ILifeControl ilife = unit.GetComponentInParent<ILifeControl>();

            if (ilife == null)
                return false;

            //  trampling zombie
            if (Zombie(unit))
                return true;

            return false;
        }

        private static bool Zombie(GameObject unit) {
            // McLifeInfo is looked up on the unit itself only. The effect appears 1.5 units above
            // the unit with zero rotation.
            McLifeInfo mcUnit = unit.GetComponent<McLifeInfo>();
            if (mcUnit == null || mcUnit.lifeform != McLife.Zombie)
                return false;

            Transform thisTF = unit.transform;
            BulletHitPoolController.I.CreateProjectileHitEffect(bulletName.BLOOD,
                thisTF.position + TransUtil.V3Up * 1.5f,
                TransUtil.RotZero);

            return true;
        }
    }
}
