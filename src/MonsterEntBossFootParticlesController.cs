/*
 * Detects one foot touching down and, once per step, plays dust, shakes the camera when the player
 * is near and triggers a footstep sound.
 */
using UnityEngine;

public class MonsterEntBossFootParticlesController : MonoBehaviour {
   [SerializeField]
   MonsterEntBossFXSoundController FXSoundController;

   [SerializeField]
   float shakeRadius = 10f;

   [SerializeField]
   float maxShakeAmmount = .2f;

   [SerializeField]
   ParticleSystem footImpact;

   [SerializeField]
   Transform groundPoint;

   [SerializeField]
   Transform papa;

   bool isGrounded;

   void Update () {
      if (footImpact && groundPoint && papa) {
         // Touchdown is when the foot's height in papa's local space drops below groundPoint's
         // local height. isGrounded lets this fire only on the crossing frame.
         if(papa.InverseTransformPoint(transform.position).y<groundPoint.localPosition.y){
            if (isGrounded == false) {
               footImpact.Play();

               isGrounded = true;

               float distance = (Player.CurrentObjectPlayerControl.position - transform.position).magnitude;
               if (distance < shakeRadius) {
                  // Shake falls off linearly: with radius 10 and max 0.2 it is 0.1 at distance 5
                  // and near 0 at the edge.
                  CameraUtillity.MainShake(.4f, (maxShakeAmmount - distance / shakeRadius * maxShakeAmmount));
               }

               if(FXSoundController){
                FXSoundController.FootStep();
               }
            }
         }
         else{
            if (isGrounded) {
               isGrounded = false;
            }
         }
      }
   }   
}
