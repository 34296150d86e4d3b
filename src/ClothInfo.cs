using UnityEngine;

public class ClothInfo : IdentifierClass {

    /// <summary>
    /// A null additionalSlots becomes an empty array, so AdditionalSlots is never null after
    /// construction.
    /// </summary>
    public ClothInfo(ClothesSlotType slotType, int id = int.MinValue, ClothesSlotType[] additionalSlots = null, bool isCap = false): base()
    {
        ID = id;
        Type = int.MinValue;
        SlotType = slotType;
        IsCap = isCap;
        AdditionalSlots = additionalSlots == null ? new ClothesSlotType[0] : additionalSlots;
    }

    /// <summary>
    /// Тип одежды: голова или тело.
    /// </summary>
    public ClothesSlotType SlotType = ClothesSlotType.BODY;
	/// <summary>
	/// Массив слотов: необходи быть им, чтобы надеть одежду. Он может быть пустым.
	/// </summary>
	public ClothesSlotType[] AdditionalSlots;
    /// <summary>
    /// Определяет что одежда - шапка.
    /// </summary>
    public bool IsCap;

    /// <summary>
    /// True when the item needs at least one other slot as well as SlotType.
    /// </summary>
    public bool hasAdditionalSlots() {
        if(AdditionalSlots.Length == 0) return false;
        return true;
    }
}
