/*
 * Base for trigger pickups. Burn(true) activates the object and, unless LifeTime is negative,
 * schedules its destruction after LifeTime seconds. Burn(false) cancels that timer, and
 * InstantBurn cancels it and destroys the object at once. Awake routes the inherited Conditions
 * predicate through the overridable ConditionsTakeDropObject.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class DropObject : TriggerElement
{
    public int Count;
    Coroutine burn;
    public float LifeTime = 15f;

    public void Burn(bool status)
    {
        if (status)
        {
            if (!gameObject.activeSelf) gameObject.SetActive(true);
            // A second Burn(true) starts another timer, and only the latest is kept in burn.
            if (LifeTime >= 0f) burn = StartCoroutine(Wise());
        }
        else if (burn != null)
        {
            StopCoroutine(burn);
        }
    }
    public void InstantBurn()
    {
        Burn(false);
        LocalBurn();
    }
    void LocalBurn()
    {
        Destroy(gameObject, 0);
    }

    void Awake()
    {
        Conditions = new Predicate<GameObject>(ConditionsTakeDropObject);
    }
    protected virtual bool ConditionsTakeDropObject(GameObject sender)
    {
        return sender != null;
    }
    IEnumerator Wise()
    {
        yield return new WaitForSeconds(LifeTime);
        LocalBurn();
    }
}
