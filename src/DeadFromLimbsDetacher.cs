/*
 * Kills the object through its LifeControl when its LimbDetacher reports events: at once when the
 * head detaches, or after killDelay seconds through a coroutine when all arms and legs are gone.
 * Both components are looked up on the same GameObject in Awake; without a LimbDetacher, no kill
 * is ever triggered.
 */
using System.Collections;
using UnityEngine;

public class DeadFromLimbsDetacher : MonoBehaviour
{
    [SerializeField] private float killDelay = 3f;
    private LimbDetacher limbDetacher;
    private LifeControl lifeControl;

    void Awake ()
    {
        if (!limbDetacher)
        {
            limbDetacher = GetComponent<LimbDetacher>();
        }

        if (!lifeControl)
        {
            lifeControl = GetComponent<LifeControl>();
        }

        if (limbDetacher)
        {
            limbDetacher.OnHeadDetach += Kill;
            limbDetacher.OnAllArmsAndAllLegsDetach += DelayedKill;
        }
    }

    void Kill()
    {
        if (lifeControl)
        {
            lifeControl.Kill(null, false);
        }
    }

    void DelayedKill()
    {
        StartCoroutine(DelKill());
    }

    IEnumerator DelKill()
    {
        yield return new WaitForSeconds(killDelay);

        Kill();
    }
}
