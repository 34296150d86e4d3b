/*
 * Hands out passenger GameObjects, reusing deactivated ones first and otherwise spawning new ones
 * through WalkerMetaController. New ones are spawned only while fewer than MaxPassengers are
 * handed out.
 */
using System.Collections.Generic;
using UnityEngine;

public class PeopleForCarController : MonoBehaviour
{
    public static PeopleForCarController Instance;

    public int MaxPassengers = 25;

    private List<GameObject> DeactiveObjects;
    private int currentCount;

    private Transform pool;

    private void Awake()
    {
        Instance = this;

        DeactiveObjects = new List<GameObject>(MaxPassengers);

        pool = new GameObject().transform;
        pool.name = "PASSENGERS_POOL";
    }

    public bool GetObject(out GameObject obj)
    {
        obj = null;
        if (DeactiveObjects.Count > 0)
        {
            // Takes from the front of the list; returned objects wait here until reused.
            obj = DeactiveObjects[0];
            obj.SetActive(true);
            DeactiveObjects.RemoveAt(0);

            currentCount++;

            return true;
        }
        else if(currentCount < MaxPassengers)
        {
            obj = WalkerMetaController.I.RespawnNotLinkedMan();
            obj.SetActive(true);

            currentCount++;

            return true;
        }

        return false;

    }

    public void ReturnObject(GameObject obj)
    {
        DeactiveObjects.Add(obj);
        obj.SetActive(false);
        // currentCount tracks only objects currently handed out, so returning one frees a slot.
        currentCount--;
    }
}
