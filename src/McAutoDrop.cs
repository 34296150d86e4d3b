/*
 * Drops money near this object while the player is nearby. A coroutine re-checks the distance at
 * an interval of 2.5 to 3.5 seconds, picked once in Awake, and sets autoDropOn. Update then runs a
 * timer up to randTime and calls DropIt, which spawns a money drop through DropObjectInfo.
 */
using UnityEngine;
using System.Collections;

public class McAutoDrop : MonoBehaviour
{
    public bool Debug;

    [HideInInspector]
    public Transform TF;
    Vector3 dropPos;

    bool autoDropOn;
    bool dropInCreation;

    public bool dontMoveDropPos;
    float distToPlayer, distEverySec, generationTime;
    float randTime = 30;

    void Awake()
    {
        TF = GetComponent<Transform>();
        distEverySec = Random.Range(2.5f, 3.5f);
        // Any inspector value of Debug is overwritten here.
        Debug = false;
    }

    void Start()
    {
        StartCoroutine(Dist());
    }

    void Update()
    {
        // While the player is away, the timer pauses rather than resets, because dropInCreation
        // stays true.
        if (!autoDropOn) return;
        // randTime accumulates across cycles: it starts at 30 and gains -10 to 35 each time, e.g.
        // 30 + 12 gives a first wait of 42 seconds.
        if (!dropInCreation) { dropInCreation = true; randTime += Random.Range(-10f, 35f); generationTime = 0; }
        if (dropInCreation)
        {
            generationTime += Time.deltaTime;
            if (generationTime >= randTime) { dropInCreation = false; DropIt(); }
        }
    }

    void DropIt()
    {
        // With dontMoveDropPos every drop falls round the place of the first one.
        if (!dontMoveDropPos || dropPos == Vector3.zero) dropPos = TF.position;
        Vector3 pos = dropPos;
        // Base 5 with range 10 gives 5 to 14 money per drop.
        new DropObjectInfo(CharacterDropType.Money, 5, 10).Set(ref pos);
    }

    IEnumerator Dist()
    {
        while (true)
        {
            yield return new WaitForSeconds(distEverySec);

            Vector3 targetPos = TF.position;
            float targetPosX = targetPos.x; float targetPosY = targetPos.y; float targetPosZ = targetPos.z;

            Vector3 vec = Player.CurrentPosition;
            // Squared distance, so the 25000 threshold is about 158 units.
            distToPlayer = (vec.x - targetPosX) * (vec.x - targetPosX) + (vec.y - targetPosY) * (vec.y - targetPosY) + (vec.z - targetPosZ) * (vec.z - targetPosZ);

            if (distToPlayer >= 25000) { autoDropOn = false; }
            else autoDropOn = true;
        }
    }
}
