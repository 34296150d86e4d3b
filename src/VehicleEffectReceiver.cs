/*
 * Awake builds the vehicle's receiver tables. It makes an array with one slot per effect type, of
 * which only the damage slot is filled, and an empty dictionary for unique receivers. The damage
 * receiver gives a DamageEffect the VehicleLifeControl found on the same object; any other effect
 * passed to it does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes effects that hit a vehicle; damage effects go to its VehicleLifeControl.
/// </summary>
public class VehicleEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    private void Awake()
    {
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        effectReceivers[(int)TypeDefaultEffect.Damage] = new VehicleDamageReceiver(GetComponent<VehicleLifeControl>());
        uniqueEffectReceivers = new Dictionary<int, IEffectTest<MyEffect>>(1);
    }

    private class VehicleDamageReceiver : IEffectTest<MyEffect>
    {
        private readonly IDamageReceiver dmgReceiver;

        public VehicleDamageReceiver(IDamageReceiver receiver)
        {
            dmgReceiver = receiver;
        }

        public void Set(MyEffect effect, GameObject target)
        {
            var dmgEff = effect as DamageEffect;
            if (dmgEff != null)
                dmgEff.SetDamage(dmgReceiver);
        }
    }
}
