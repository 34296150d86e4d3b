/*
 * Gem pickup: takers pass ConditionsPredicates.ConditionsEnterPlayerOrPlayerVehicle, a positive
 * Count is added to the player's gems, and the pickup is destroyed.
 */
using UnityEngine;

public class GemsCash : DropObject
{
    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.ConditionsEnterPlayerOrPlayerVehicle(sender);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0) MonoSingleton<PlayerController>.I.ControlCurrency.Gems += Count;
        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {
    }
}
