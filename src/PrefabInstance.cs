/*
 * Spawns a prefab through InstanceInfo at the Unity lifecycle point chosen by Place, passes the
 * result to CreatedObject for subclasses, then may destroy its own GameObject.
 */
using UnityEngine;
using System.Collections;

public class PrefabInstance : MonoBehaviour
{
    [SerializeField]
    PrefabInstanceInfo InstanceInfo;

    [SerializeField]
    PlacePrefabInstance Place;

    [SerializeField] bool destoyThisAfterInstance = true;

    void Awake()
    {
        if (Place == PlacePrefabInstance.Awake)
        {
            Instancing(true);
        }
    }

    void OnEnable()
    {
        if (Place == PlacePrefabInstance.OnEnable)
        {
            Instancing(true);
        }
    }

    /// <summary>
    /// Every shown call passes true, so destoyThisAfterInstance alone decides whether the host
    /// GameObject is removed after spawning.
    /// </summary>
    void Instancing(bool destroy = true)
    {
        CreatedObject(InstanceInfo.Instance(this.transform));

        if (destroy)
        {
            if (destoyThisAfterInstance)
            {
                Destroy(this.gameObject);
            }
        }
    }

    protected virtual void CreatedObject(GameObject go)
    {
    }

    IEnumerator Start()
    {
        if (Place == PlacePrefabInstance.Start)
        {
            Instancing(true);
            yield break;
        }

        // Execution resumes on the next frame, so StartDeferredOneFrame spawns one frame later
        // than the Start option.
        yield return null;

        if (Place == PlacePrefabInstance.StartDeferredOneFrame)
        {
            Instancing(true);
        }
    }
}
