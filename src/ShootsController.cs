/*
 * Relays shots and deaths to subscribers through the Shoots and Death events and offers them two
 * hearing tests: a distance check whose range scales with the strength of the last shot, and a
 * fixed-radius check for deaths. The strength is stored in s before Shoots is raised, so
 * CheckDistance called from a handler uses that shot's strength.
 */
using System;
using UnityEngine;

public class ShootsController : MonoBehaviour 
    {
        public static ShootsController Instance;
        
        private float ShootSoundRadius = 350f;
        private float FightingSoundRadius = 100f;
        public float sqrShootSoundRadius;
        public float sqrFightSoundRadius;

        public event Action<GameObject> Shoots;
        public event Action<GameObject> Death;


        private float k = 110224f;
        private float p = 1f;
        private float s = 1f;

        private void Awake()
        {
            Instance = this;
            sqrShootSoundRadius = ShootSoundRadius * ShootSoundRadius;
            sqrFightSoundRadius = FightingSoundRadius * FightingSoundRadius;
        }

        public bool CheckDistance(Transform tform1, Transform tform2)
        {            
            float sqrDistance = (tform1.position - tform2.position).sqrMagnitude;

            // With d² the squared distance, d² below k·s always passes; beyond it the chance falls
            // linearly, so s = 1 and d² = 1.5k gives p = -0.5 and a 50% pass.
            p = 1 - sqrDistance/(k*s);
            if (p > 0 || UnityEngine.Random.Range(0f, 1f) >= Mathf.Abs(p))
            {
                return true;
            }

            return false;
        }

        public bool CheckDistanceAfterDeath(Transform tform1, Transform tform2)
        {
            float sqrDistance = (tform1.position - tform2.position).sqrMagnitude;
            // Compares squared values, so a distance of 80 (6400) is inside the 100 radius
            // (10000).
            if (sqrDistance <= sqrFightSoundRadius)
            {
                return true;
            }
            return false;
        }

        public void CheckPedestriansAfterShooting(Transform tform, float strength = 1f)
        {
            s = strength;
            if (Shoots != null)
            {
                Shoots(tform.gameObject);
            }
        }

        public void CheckPedestriansAfterShooting(GameObject tform, float strength = 1f)
        {
            CheckPedestriansAfterShooting(tform.transform, strength);
        }

        public void CheckPedestriansAfterDeath(GameObject sender)
        {
            if (Death != null)
            {
                Death(sender);
            }
        }
    }
