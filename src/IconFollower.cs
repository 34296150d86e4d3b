/*
 * Keeps this object on the position of the transform given to InitScr and destroys the object once
 * that target is gone.
 */
using UnityEngine;

public class IconFollower : MonoBehaviour {
    private Transform followTarget;
    private Transform it;
    private bool initDone = false;

    public void InitScr(Transform tf) {
        followTarget = tf;        
        it = GetComponent<Transform>();
        it.position = followTarget.position;
        initDone = true;
    }

    void Update() {
        // if Init method not Call, Exit this Update
        if (initDone == false) return;
        if (followTarget == null) {
            Destroy(gameObject);
            return;
        }
        it.position = followTarget.position;
    }
}
