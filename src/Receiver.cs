/*
 * Dispatches effects to per-type receivers. An effect's EffectType indexes the effectReceivers
 * array, and types past its end are looked up in uniqueEffectReceivers. Neither collection is
 * assigned here, but CanTakeEffects reads both, so both must be set before any effect arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IEffectTest<T>
    where T : IEffectType
{
    void Set(T item, GameObject target);
}

public abstract class EffectReceiver<T> : MonoBehaviour
    where T : IEffectType
{
    protected const int defUniqueEffects = 1;
    [SerializeField]
    protected bool takeEffects = true;
    protected IEffectTest<T>[] effectReceivers;

    protected Dictionary<int, IEffectTest<T>> uniqueEffectReceivers;

    public bool CanTakeEffects
    {
        get
        {
            // This is true only when the flag is on and at least one receiver exists; the setter
            // changes only the flag.
            return takeEffects && (effectReceivers.Length > 0 || uniqueEffectReceivers.Count > 0);
        }
        set
        {
            takeEffects = value;
        }
    }
    public virtual void SetEffects(T[] effects, GameObject target)
    {
        if (!CanTakeEffects)
        {
            return;
        }

        if (effects == null)
        {
            return;
        }

        for (int i = 0; i < effects.Length; i++)
        {
            InnerSetEffect(effects[i], target);
        }
    }
    public virtual void SetEffect(T effect,GameObject target)
    {
        if (!CanTakeEffects)
        {
            return;
        }

        InnerSetEffect(effect, target);
    }

    private void InnerSetEffect(T effect, GameObject target)
    {
        if (effect == null)
        {
            return;
        }
        int effectType = effect.EffectType;
        // For example, with three array slots, type 2 uses slot 2 and is skipped if that slot is
        // empty, while type 5 goes to the dictionary.
        if (effectReceivers.Length > effectType)
        {
            if (effectReceivers[effectType] == null)
            {
                return;
            }
            effectReceivers[effectType].Set(effect, target);
        }
        else
        {
            // Type 0 reaches this branch only when the array is empty, and it is then ignored.
            if (effectType == 0)
            {
                return;
            }

            IEffectTest<T> effectTest;
            if (uniqueEffectReceivers.TryGetValue(effectType, out effectTest))
            {
                effectTest.Set(effect, target);
            }
            
        }

    }

    public IOwner Owner
    {
        // Owner is always null here.
        get { return null; }
    }
}
