/*
 * Static helpers for characters: play a clip through the animator override, teleport a character
 * onto terrain, and give it a weapon with unlimited ammo.
 */
using UnityEngine;

public class CharacterHelper
{
    public static void PlayAnim(AnimatorWrapper aw, AnimationInfo clip)
    {
        // The clip is added and the override applied before the crossfade, so the transition plays
        // the new clip.
        aw.AddOverrideAnim(clip);
        aw.OverrideAnim();
        // Gives layer 1 full weight, then crossfades on that layer into the AnyAction state over
        // 0.5 seconds.
        aw.Anim.SetLayerWeight(1, 1f);
        aw.Anim.CrossFadeInFixedTime(CharAnimHashes.AnyAction, 0.5f, 1);
    }

    public static void Teleport(CharacterInfo chara, Transform target, bool removeFromVehicle = true, bool reactiveChara = true, float valueForRaycast = 20f)
    {
        if (chara == null)
        {
            Debug.LogError("" + typeof(CharacterHelper) + " error: Character is null in teleport");
            return;
        }
        if (target == null)
        {
            Debug.LogError("" + typeof(CharacterHelper) + " error: Target is null in teleport");
            return;
        }

        // A character in a vehicle is forced out before the move.
        if (removeFromVehicle && chara.GetCarControl.CharInVehicle)
        {
            chara.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Force, true);
        }

        chara.TeleportOnSurface(target, reactiveChara, valueForRaycast);
        // Clears velocity so momentum from before the teleport does not carry over.
        chara.RB.velocity = Vector3.zero;
    }

    public static void GiveCharacterWeapon(CharacterInventory inv, WeaponsKinds gun, bool setCurrent = true)
    {
        if (inv != null)
        {
            inv.Weapons.AddWeapon(gun);
            inv.Weapons.SetUnlimitedAmmo(gun, true);
            inv.Weapons.AddWeaponAmmo(gun, 0, true);
            if (setCurrent)
            {
                inv.Weapons.SetCurrentWeapon(gun);
            }
        }
    }

    public static void GiveCharacterWeapon(GameObject man, WeaponsKinds gun, bool setCurrent = true)
    {
        if (man != null)
        {
            // Searches children, inactive ones included; a missing GameObject or inventory does
            // nothing.
            GiveCharacterWeapon(man.GetComponentInChildren<CharacterInventory>(true), gun, setCurrent);
        }
    }
}
