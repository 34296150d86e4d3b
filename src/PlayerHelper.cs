/*
 * Player versions of the character helpers; TeleportForCutscene also takes the player out of any
 * vehicle, copies the target's view onto the free-look camera, then equips or unequips a weapon.
 */
using UnityEngine;

public class PlayerHelper
{
    public static void TakeInHandsPlayerWeapon(WeaponsKinds weapon)
    {
        PlayerController.I.PlayerTarget.CombatControl.EquipWeapon();
    }

    public static void Teleport(Transform target, bool removeFromVehicle = true, bool reactiveChara = true, float valueForRaycast = 20f)
    {
        CharacterHelper.Teleport(PlayerController.I.PlayerTarget, target, removeFromVehicle, reactiveChara, valueForRaycast);
    }

    public static void TeleportForCutscene(Transform target, bool setFists = true, float valueForRaycast = 20f)
    {
        // Always removes the player from a vehicle and reactivates the GameObject around the move.
        Teleport(target, true, true, valueForRaycast);
        FreeLookCam.I.LookAtCopyFromTarget(target);

        if (setFists)
            TakeInHandsPlayerWeapon(WeaponsKinds.Fists);
        else
            PlayerController.I.PlayerTarget.CombatControl.UnequipWeapon();
    }
}
