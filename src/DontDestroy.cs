/*
 * Keeps a root object alive across scene loads; child objects are not.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    private void Awake() {
        if (transform.parent == null)
            DontDestroyOnLoad(gameObject);
    }
}
