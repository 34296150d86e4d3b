/*
 * Dispatches effects on a character to per-type handlers. Awake builds the handler array, sized by
 * MyEffect.CountTypeEffects, and puts a damage handler in slot 0, bound to the character's
 * LifeControl. It also creates an empty dictionary of unique receivers. SetEffect and SetEffects
 * only defer to the base class, and the damage handler scales damage by the hit limb.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterEffectReceiver : EffectReceiver<MyEffect>, IEffectReceiver
{
    private CharacterInfo character;

    private void Awake()
    {
        character = GetComponent<CharacterInfo>();
        InitReceivers();
    }

    public override void SetEffects(MyEffect[] effects, GameObject target)
    {
        base.SetEffects(effects, target);
    }

    public override void SetEffect(MyEffect effect, GameObject target)
    {
        base.SetEffect(effect, target);
    }

    private void InitReceivers()
    {
        effectReceivers = new IEffectTest<MyEffect>[MyEffect.CountTypeEffects];
        // LifeControl is passed as the IDamageReceiver that takes the final damage.
        effectReceivers[0] = new CharacterDamageReceiver(character, character.LifeControl);

        uniqueEffectReceivers = new Dictionary<int, IEffectTest<MyEffect>>(1);
    }

    private class CharacterDamageReceiver : IEffectTest<MyEffect>
    {
        private IDamageReceiver dmgReceiver;
        private CharacterInfo character;

        public CharacterDamageReceiver()
        {
        }

        public CharacterDamageReceiver(CharacterInfo _character, IDamageReceiver receiver)
        {
            character = _character;
            SetReceiver(receiver);
        }

        public void SetReceiver(IDamageReceiver receiver)
        {
            dmgReceiver = receiver;
        }

        public void Set(MyEffect effect, GameObject target)
        {
            // Ignores the effect when there is no receiver, damage is currently disabled, or the
            // effect is not a DamageEffect.
            if (dmgReceiver == null || !dmgReceiver.CanDamage)
                return;

            var dmgEff = effect as DamageEffect;
            if (dmgEff == null)
                return;

            var dmg = dmgEff.GetInfo();
            // Example: a Damage of 20 hitting a limb with PercentDamage 1.5 arrives as 30.
            dmg.ReceivedDmg = dmgEff.Damage*GetMultiplier(target);
            dmgReceiver.SetDamage(dmg);
        }

        /// <summary>
        /// A null target or an object without CharacterLimb gives 1. A limb's OnHit callback is
        /// invoked with a zero vector before its multiplier is returned.
        /// </summary>
        private float GetMultiplier(GameObject target)
        {
            if (target == null)
                return 1;
            var limb = target.GetComponent<CharacterLimb>();
            if (limb != null && limb.OnHit != null)
            {
                limb.OnHit(Vector3.zero);
            }

            return limb == null ? 1f : limb.PercentDamage;
        }
    }

    private class CharacterPhysicsForceReceiver : IEffectTest<MyEffect>
    {
        public void Set(MyEffect effect, GameObject target)
        {
        }
    }
}
