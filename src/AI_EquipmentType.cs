/// <summary>
/// Kind of an NPC's weapon entry: melee entries set the melee stats of the fight controller.
/// </summary>
public enum AI_EquipmentType
{
    MeleeWeap = 0,
    RangeWeap = 1,
}
