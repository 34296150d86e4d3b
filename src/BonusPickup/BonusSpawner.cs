/*
 * Places bonus pickups on a fixed set of spawn points. freePoints holds the indices of unoccupied
 * points. Start fills the level up to basePickups, and Update adds one pickup each spawnInterval
 * seconds while canSpawnByTime is set and the cap allows. Pickups call ClearBonus to give their
 * point back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BonusPickup
{
    public class BonusSpawner : MonoBehaviour
    {
        #region Fields

        public static BonusSpawner I;

        [System.NonSerialized, HideInInspector]
        public int currentPickups;

        [HideInInspector, SerializeField]
        Vector3[] spawnpoints;

        List<int> freePoints;

        float curTime;

        [SerializeField]
        GameObject[] prefabPickups;

        [SerializeField]
        int basePickups = 3;

        [SerializeField]
        int capPickups = 15;

        [SerializeField]
        int spawnInterval = 45;

        public bool canSpawnByTime = true;

        #endregion


        void Awake()
        {
            // Only the first instance becomes I; any later one removes itself.
            if (I != null)
            {
                Destroy(this);
                return;
            }
            I = this;

            if(prefabPickups.Length == 0)
            {
                Destroy(this, 0);
                return;
            }

            if(spawnpoints.Length == 0)
            {
                Destroy(this, 0);
                return;
            }
        }

        void Start()
        {
            // The cap cannot exceed the number of points, and the base cannot exceed the cap: with
            // 10 points, cap 15 becomes 10 and base 3 stays 3.
            capPickups = Mathf.Clamp(capPickups, 0, spawnpoints.Length);
            basePickups = Mathf.Clamp(basePickups, 0, capPickups);

            freePoints = new List<int>(spawnpoints.Length);
            for (int i = 0; i < spawnpoints.Length; i++)
                freePoints.Add(i);
            
            // Ends because each call adds one pickup while below the cap, and the base is at most
            // the cap.
            while (currentPickups < basePickups)
                GeneratePickup();

            // The first timed spawn comes one full interval after Start.
            curTime = Time.time + spawnInterval;
        }

        void GeneratePickup()
        {
            if (currentPickups < capPickups)
            {
                int id = Random.Range(0, freePoints.Count);
                int pos = freePoints[id];
                int prefab = Random.Range(0, prefabPickups.Length);
                Vector3 point = spawnpoints[pos];
                // Places the pickup one unit above the terrain height found at that point.
                point.y = ControllerTerrain.GetMeshHeightByRaycast(point) + 1f;
                GameObject obj = prefabPickups[prefab].Spawn(point, TransUtil.RotZero);
                obj.GetComponent<BonusPickup>().Set(pos);

                // Taking the index out of the free list keeps two pickups from sharing a point
                // until ClearBonus returns it.
                freePoints.RemoveAt(id);
                currentPickups++;
            }
        }

        public void ClearBonus(int ID)
        {
            if (ID < 0 || ID > spawnpoints.Length)
                return;

            freePoints.Add(ID);
            currentPickups--;
        }

        void Update()
        {
            float time = Time.time;
            if (curTime < time)
            {
                curTime = time + spawnInterval;
                if(canSpawnByTime)
                    GeneratePickup();
            }
        }
    }
}
