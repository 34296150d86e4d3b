/*
 * Static predicates that test whether a GameObject is the player or the player's vehicle while the
 * player is alive. Each returns false unless MonoSingleton<PlayerController>.Can is true.
 */
using UnityEngine;

// Official name: ConditionsPredicates
public class ConditionsPredicates : MonoBehaviour
{
    public static bool ConditionsEnterPlayerVehicle(GameObject sender)
    {
        PlayerController i = MonoSingleton<PlayerController>.I;
        return MonoSingleton<PlayerController>.Can && i.VehicleControl.IsPlayerVehicle(sender) && i.PlayerTarget.LifeControl.Lived;
    }

    public static bool ConditionsEnterPlayer(GameObject sender)
    {
        PlayerController i = MonoSingleton<PlayerController>.I;
        // The player's own GameObject counts only while the character is not in a vehicle.
        return MonoSingleton<PlayerController>.Can && i.PlayerTarget.GO == sender && !i.PlayerTarget.GetCarControl.CharInVehicle && i.PlayerTarget.LifeControl.Lived;
    }

    public static bool ConditionsEnterPlayerOrPlayerVehicle(GameObject sender)
    {
        PlayerController i = MonoSingleton<PlayerController>.I;
        // Accepts either the player or the player's vehicle, with no in-vehicle check.
        return MonoSingleton<PlayerController>.Can && (i.PlayerTarget.GO == sender || i.VehicleControl.IsPlayerVehicle(sender)) && i.PlayerTarget.LifeControl.Lived;
    }
}
