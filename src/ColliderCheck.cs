/*
 * Raises ChangeCollision with true when the player's object enters this trigger and with false
 * when it leaves; other colliders are ignored.
 */
using System;
using UnityEngine;

public class ColliderCheck : MonoBehaviour
{
    public event Action<bool> ChangeCollision;
    void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject != Player.Info.GO)
            return;
        ChangeCollision?.Invoke(true);
    }
    void OnTriggerExit(Collider coll)
    {
        if (coll.gameObject != Player.Info.GO)
            return;
        ChangeCollision?.Invoke(false);
    }
}
