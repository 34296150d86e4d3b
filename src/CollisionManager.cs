/*
 * Deals ramming damage to a character hit by a ground vehicle while it is being ridden, scaled by
 * the speed of the vehicle's rigidbody. The player takes damage equal to that speed, and other
 * characters take a multiple of it, each with its own minimum speed and cap; armor is ignored, and
 * the character is knocked into a fall-back unless fallBack is false.
 */
using UnityEngine;
using System;

public class CollisionManager
{
    public static void CollisionEnterCharacter(CharacterInfo character, Collision coll, bool fallBack = true)
    {
        GroundVehicle carBody = coll.gameObject.GetComponent<GroundVehicle>();

        if (carBody != null && carBody.linkToController.IsCarRiding())
        {
            bool player = character.GO == Player.Info.GO;

            Vector3 velo = carBody.RB.velocity;

            // The velocity's length in world units per second.
            float speed = (float)Math.Sqrt(velo.x * velo.x + velo.y * velo.y + velo.z * velo.z);


            if (player)
            {
                if (speed >= 3)
                {
                    var dmgInfo = new IncomeDamageInfo();
                    // The player takes damage equal to speed from 3 up, capped at 20: a hit at 8
                    // deals 8 and one at 25 deals 20.
                    dmgInfo.InDmg = Mathf.Clamp(speed, 0, 20);
                    dmgInfo.ReceivedDmg = dmgInfo.InDmg;
                    dmgInfo.IgnoreArmor = true;
                    dmgInfo.Source = carBody.GO;
                    // Source and Owner are taken from the vehicle, so the damage is tied to it and
                    // its owner.
                    dmgInfo.Owner = carBody.Owner;
                    character.LifeControl.SetDamage(dmgInfo);
                    if (fallBack)
                        character.MoveControl.SetFallState(CharacterFallState.FallBack);
                }
            }
            else
            {
                if (speed >= 1.5f)
                {
                    float effectSpeedDriver = 5;
                    // The controller's output speed is a separate reading from the rigidbody's,
                    // and above 50 it doubles the multiplier from 5 to 10.
                    if (carBody.linkToController.GetOutput().speed > 50.0f)
                    {
                        effectSpeedDriver *= 2;
                    }
                    var dmgInfo = new IncomeDamageInfo();
                    // For example, a hit at 4 deals 20, or 40 when the output speed is above 50; a
                    // hit at 12 deals 60, or 120 capped to 100.
                    dmgInfo.InDmg = Mathf.Clamp(speed * effectSpeedDriver, 0, 100);
                    dmgInfo.ReceivedDmg = dmgInfo.InDmg;
                    dmgInfo.IgnoreArmor = true;
                    dmgInfo.Source = carBody.GO;
                    dmgInfo.Owner = carBody.Owner;
                    character.LifeControl.SetDamage(dmgInfo);
                    if (fallBack)
                        character.MoveControl.SetFallState(CharacterFallState.FallBack);
                }
            }

        }
    }
}
