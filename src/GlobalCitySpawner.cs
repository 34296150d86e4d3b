/*
 * Keeps a changing crowd of spawned objects around a target transform, which defaults to the
 * free-look camera. While spawning is on, Update runs Action every spawnDelay seconds. Each run
 * tries oneSpawnCount random points and keeps those that hit ground, lie in the forward cone
 * beyond minDistance and have free space. For each kept point it instantiates the next entry of a
 * scripted round-robin queue as a child. The CleanUp coroutine checks the children every half
 * second and destroys those that are too far away or behind the target. The static Instance holds
 * the spawner that woke last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using ZombieSpawner;

public class GlobalCitySpawner : MonoBehaviour
{
    /// <summary>
    /// Prefab entry found by name; iterCount is set at run time by SetIterCount and gives how many
    /// of it to spawn in a row.
    /// </summary>
    [Serializable]
    private struct NameAndRef
    {
        public string name;
        public GameObject reference;
        [HideInInspector]
        public int iterCount;
    }
    /// <summary>
    /// One named parameter set; settId picks the set that both spawning and cleanup read.
    /// </summary>
    [Serializable]
    private class SpawnSettings
    {
        public string settingsName;
        public float spawnDelay = 0.1f;
        public int oneSpawnCount = 10;
        public float minDistance = 30f;
        public float maxDistance = 50f;
        public float spawnConeAngle = 90f;
        public int maxSpawnedCount = 50;
    }

    private static GlobalCitySpawner instance = null;

    [SerializeField]
    private NameAndRef[] references;
    [SerializeField]
    private SpawnSettings[] spawnSettings;

    /// <summary>
    /// Queue that Spawn cycles through, in the order SetIterCount added entries. NameAndRef is a
    /// struct, so these are copies, and later edits to references do not reach them.
    /// </summary>
    private List<NameAndRef> referencesForSpawning = new List<NameAndRef>();

    /// <summary>
    /// Starts at 0 and changes only when SetSettingsId finds a matching name.
    /// </summary>
    private int settId;

    private Transform aroundTargetTR;

    private bool needSpawn;
    private float timer;

    public Action<GameObject> OnSpawn;
    public static GlobalCitySpawner Instance { get { return instance; } }

    [SerializeField]
    private LayerMask groundLayer;
    private RaycastHit hit;
    private GameObject spawnedObject;
    /// <summary>
    /// Round-robin cursor kept between Spawn calls: curRefId is the current queue entry and
    /// countSpwnedOneType is how many of it were spawned in a row.
    /// </summary>
    private int countSpwnedOneType;
    private int curRefId;
    private bool secondPass;

    /// <summary>
    /// An unknown name leaves the current set in use; with duplicate names, the first one wins.
    /// </summary>
    public void SetSettingsId(string settName)
    {
        for (int i = 0; i < spawnSettings.Length; i++)
        {
            if (spawnSettings[i].settingsName == settName)
            {
                settId = i;
                break;
            }
        }
    }

    public Transform AroundTargetTR
    {
        get { return aroundTargetTR; }
        // A null value is ignored, so the target can be replaced but not cleared.
        set
        {
            if (value != null)
            {
                aroundTargetTR = value;
            }
        }
    }

    public void StartSpawning()
    {
        // A zero timer makes the next Update spawn at once.
        timer = 0f;
        needSpawn = true;
    }

    public void StopSpawning()
    {
        needSpawn = false;
    }

    public void Clear()
    {
        for (int i = transform.childCount - 1; i > -1; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        StartCoroutine(CleanUp());

        // The camera is used only if no target was assigned before Start.
        if (aroundTargetTR == null)
        {
            aroundTargetTR = FreeLookCam.I.camTrans;
        }
    }

    private void Update()
    {
        if (aroundTargetTR == null || !needSpawn)
        {
            return;
        }

        timer -= TimeManager.TimeDeltaTime;

        if (timer > 0f)
        {
            return;
        }

        Action();

        // The delay is read after Action, so a settings change applies from the next wait.
        timer = spawnSettings[settId].spawnDelay;
    }

    private void Action()
    {
        // A failed attempt is dropped, not retried, so one run spawns at most oneSpawnCount
        // objects and often fewer; at maxSpawnedCount children the remaining attempts are skipped.
        for (int i = 0; i < spawnSettings[settId].oneSpawnCount; i++)
        {
            if (transform.childCount >= spawnSettings[settId].maxSpawnedCount)
            {
                continue;
            }

            Vector3 pos = aroundTargetTR.position + Random.insideUnitCircle.V2toV3_x0y() * spawnSettings[settId].maxDistance;
            float randAngle = Random.Range(-180f, 180f);

            // Casts a 1000-unit ray from 500 units above the point, so ground within 500 units
            // above or below is found; a miss drops the attempt.
            if (!Physics.Raycast(pos + TransUtil.V3Up * 500f, TransUtil.V3Down, out hit, 1000f))
            {
                continue;
            }

            // (1 << layer) & groundLayer tests the hit layer's bit; for example, layer 8 gives
            // 256, which passes only if groundLayer has bit 8 set.
            if ((1 << hit.collider.gameObject.layer & groundLayer) <= 0)
            {
                continue;
            }

            // The point must lie within half of spawnConeAngle of the target's forward direction
            // and farther away than minDistance; this test uses the disk point, not the ground
            // hit.
            if (!SphericalSectorCheck(pos, aroundTargetTR.position, aroundTargetTR.forward, spawnSettings[settId].spawnConeAngle * 0.5f,
                spawnSettings[settId].minDistance))
            {
                continue;
            }

            // The overlap box uses the same random yaw the spawned object will get, and any
            // collider inside it rejects the spot.
            var overlaps = Physics.OverlapBox(pos, TransUtil.V3One * 0.5f, Quaternion.Euler(0f, randAngle, 0f));
            if (overlaps.Length != 0)
            {
                continue;
            }

            // The object is placed at the ground hit. The result is null only when the queue is
            // empty, since every queued entry has an iterCount of at least 1.
            spawnedObject = Spawn(hit.point, randAngle);

            if (OnSpawn != null && spawnedObject != null)
            {
                OnSpawn(spawnedObject);
            }
        }
    }

    /// <summary>
    /// Round-robin: the current entry is spawned until its iterCount is reached, then the next
    /// entry is used, wrapping to the start. For example, A×2 and B×1 give A, A, B, A, A, B.
    /// secondPass ends the loop if a full wrap finds nothing to spawn.
    /// </summary>
    private GameObject Spawn(Vector3 pos, float rotAngle)
    {
        if (referencesForSpawning.Count > 0)
        {
            secondPass = false;

            while (true)
            {
                if (curRefId < referencesForSpawning.Count)
                {
                    if (countSpwnedOneType < referencesForSpawning[curRefId].iterCount) // спавн одного вида объектов заданное количество раз
                    {
                        GameObject spawned = Instantiate(referencesForSpawning[curRefId].reference, pos, Quaternion.Euler(0f, rotAngle, 0f));
                        // Parenting makes the object count toward childCount and puts it in reach
                        // of Clear and CleanUp.
                        spawned.transform.parent = transform;

                        countSpwnedOneType++;

                        secondPass = false;

                        return spawned;
                    }
                    else
                    {
                        countSpwnedOneType = 0;
                        curRefId++;
                    }
                }
                else
                {
                    curRefId = 0;

                    if (secondPass)
                    {
                        break;
                    }

                    secondPass = true;
                }
            }
        }

        return null;
    }

    private IEnumerator CleanUp()
    {
        YieldInstruction yieldCleanDelay = new WaitForSeconds(0.5f);


        while (true)
        {
            yield return yieldCleanDelay;

            for (int i = transform.childCount - 1; i > -1; i--)
            {
                Transform child = transform.GetChild(i);

                // A child is destroyed if it is farther than maxDistance, or inside the rear cone
                // with a 100° half-angle and beyond half of maxDistance. With maxDistance 50, a
                // child 30 units straight behind is removed and one 20 units behind stays.
                if ((child.position - aroundTargetTR.position).sqrMagnitude > spawnSettings[settId].maxDistance * spawnSettings[settId].maxDistance ||
                    SphericalSectorCheck(child.position, aroundTargetTR.position, -aroundTargetTR.forward, 100f, spawnSettings[settId].maxDistance * 0.5f))
                {
                    Destroy(child.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Overload that works on the offset from sphereCenter to point.
    /// </summary>
    bool SphericalSectorCheck(Vector3 point, Vector3 sphereCenter, Vector3 sectorAxis,
        float sectorHalfAngle = 45f, float minRadius = -1f, float sphereRadius = -1f)
    {
        return SphericalSectorCheck(point - sphereCenter, sectorAxis, sectorHalfAngle, minRadius, sphereRadius);
    }

    /// <summary>
    /// The squared length of offset is compared with squared radii; a point within 0.1 of the
    /// centre never passes.
    /// </summary>
    bool SphericalSectorCheck(Vector3 offset, Vector3 SectorAxis,
        float sectorHalfAngle = 45f, float minRadius = -1f, float sphereRadius = -1f)
    {
        float sqrLength = offset.sqrMagnitude;

        if (sqrLength <= 0.01f)
        {
            return false;
        }



        sectorHalfAngle = Mathf.Clamp(sectorHalfAngle, 0f, 180f);

        // A minRadius of -1 squares to 1, so points within 1 unit fail, and a sphereRadius of 0 or
        // less removes the outer bound.
        bool check = Vector3.Angle(SectorAxis, offset) <= sectorHalfAngle &&
            sqrLength > minRadius * minRadius;

        bool result = sphereRadius <= 0f ? check : check &&
            sqrLength <= sphereRadius * sphereRadius;

        return result;
    }

    #region API for scripted spawning

    /// <summary>
    /// Only the queue is emptied. The cursor keeps its values, and Spawn resets an out-of-range
    /// curRefId to 0 on its next call.
    /// </summary>
    public void ResetIterCount()
    {
        referencesForSpawning.Clear();
    }

    /// <summary>
    /// Counts of zero or less are ignored. Each call appends a copy with the new count, so naming
    /// the same entry twice queues it twice; an unknown name adds nothing.
    /// </summary>
    public void SetIterCount(string refName, int newIterCount)
    {
        if (newIterCount <= 0)
        {
            return;
        }

        for (int i = 0; i < references.Length; i++)
        {
            if (references[i].name == refName)
            {
                references[i].iterCount = newIterCount;
                referencesForSpawning.Add(references[i]);

                break;
            }
        }
    }

    #endregion API for scripted spawnings
}
