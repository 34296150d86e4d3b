using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The objects a character carries by slot (ClothesSlotType values: head, neck, hands), shared by
/// its weapons and clothes. An object in a slot is shown while equipped and hidden while
/// unequipped. OnAddObjectInSlots reports an object put in or shown in a slot,
/// OnRemoveObjectInSlots one taken out or hidden.
/// </summary>
public class CharacterSlots
{
    public event Action<GameObject> OnAddObjectInSlots;
    public event Action OnRemoveObjectInSlots;

    private readonly Dictionary<int, GameObject> slots = new Dictionary<int, GameObject>();

    /// <summary>
    /// Replaces what the slot held without destroying it; callers empty the slot first.
    /// </summary>
    public void AddObjectToSlot(int slot, GameObject go)
    {
        slots[slot] = go;
        if (go != null)
        {
            go.SetActive(true);
        }
        if (OnAddObjectInSlots != null)
        {
            OnAddObjectInSlots(go);
        }
    }

    /// <summary>
    /// Takes the object out of the slot and hands it to the caller; false when the slot is empty.
    /// </summary>
    public bool RemoveSlot(int slot, out GameObject go)
    {
        if (!slots.TryGetValue(slot, out go))
        {
            return false;
        }
        slots.Remove(slot);
        if (OnRemoveObjectInSlots != null)
        {
            OnRemoveObjectInSlots();
        }
        return true;
    }

    public bool GetSlot(int slot, out GameObject go)
    {
        return slots.TryGetValue(slot, out go);
    }

    public void EquipSlot(int slot)
    {
        GameObject go;
        if (slots.TryGetValue(slot, out go) && go != null)
        {
            go.SetActive(true);
            if (OnAddObjectInSlots != null)
            {
                OnAddObjectInSlots(go);
            }
        }
    }

    public void UnequipSlot(int slot)
    {
        GameObject go;
        if (slots.TryGetValue(slot, out go) && go != null)
        {
            go.SetActive(false);
            if (OnRemoveObjectInSlots != null)
            {
                OnRemoveObjectInSlots();
            }
        }
    }
}
