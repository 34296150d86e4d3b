/*
 * Applies chosen Rigidbody settings, each only when its override flag is ticked, to this object's
 * own Rigidbody. Failing that, it applies them to the object produced by an IObjectForWaypoint
 * spawner on this object. If the spawner has no object yet, the settings are applied from OnSpawn
 * once one appears.
 */
using UnityEngine;
using PrilaVan;

public class OverrideRigidbody : MonoBehaviour {
    [Header("Mass:")]
    [SerializeField]
    bool overrideMass;
    [SerializeField]
    float mass;

    [Header("Drag:")]
    [SerializeField]
    bool overrideDrag;
    [SerializeField]
    float drag;

    [Header("Angular Drag:")]
    [SerializeField]
    bool overrideAngularDrag;
    [SerializeField]
    float angularDrag;

    [Header("Use Gravity:")]
    [SerializeField]
    bool overrideUseGravity;
    [SerializeField]
    bool useGravity;

    [Header("Is Kinematic:")]
    [SerializeField]
    bool overrideIsKinematic;
    [SerializeField]
    bool isKinematic;

    private Rigidbody spawnedRB;

    private IObjectForWaypoint thisSpawner;

    private void Start() {
        if (!OverrideRB(GetComponent<Rigidbody>())) {
            thisSpawner = GetComponent<IObjectForWaypoint>();
            if (thisSpawner != null) {
                // A spawned object without a Rigidbody is left untouched, and no OnSpawn
                // subscription is made.
                GameObject obj = thisSpawner.Get();
                if (obj) {
                    OverrideRB(obj.GetComponent<Rigidbody>());
                } else {
                    // The handler stays subscribed, so every later spawn from this spawner also
                    // gets the overrides.
                    thisSpawner.OnSpawn += ThisSpawner_OnSpawn;
                }
            }
        }
    }

    private void ThisSpawner_OnSpawn(GameObject obj) {
        OverrideRB(obj.GetComponent<Rigidbody>());
    }

    /// <summary>
    /// Returns false only when patient is null, which is how Start decides to fall back to the
    /// spawner.
    /// </summary>
    private bool OverrideRB(Rigidbody patient) {
        if (patient) {
            if (overrideMass) {
                patient.mass = mass;
            }

            if (overrideDrag) {
                patient.drag = drag;
            }

            if (overrideAngularDrag) {
                patient.angularDrag = angularDrag;
            }

            if (overrideUseGravity) {
                patient.useGravity = useGravity;
            }

            if (overrideIsKinematic) {
                patient.isKinematic = isKinematic;
            }

            return true;
        }

        return false;
    }
}
