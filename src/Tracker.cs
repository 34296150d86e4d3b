/*
 * Moves this object to the player's position every LateUpdate, replacing each axis whose fix flag
 * is set with that axis of Offset.
 */
using UnityEngine;

public class Tracker : MonoBehaviour {
    public Vector3 Offset = new Vector3(0f, 0f, 0f);
    public bool fixX;

    public bool fixY;

    public bool fixZ;

    private Transform selfTrans;

    private void Awake() {
        selfTrans = transform;
    }

    private void LateUpdate() {
        Vector3 v3 = Player.CurrentPosition;
        if (fixX) v3.x = Offset.x;
        if (fixY) v3.y = Offset.y;
        if (fixZ) v3.z = Offset.z;
        selfTrans.position = v3;
    }
}
