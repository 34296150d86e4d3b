/*
 * On LifeControl's AfterDeath, the object freezes its rigidbody, disables its NavMeshAgent and
 * enables its child EnablerDisabler objects, each step gated by a serialized flag. Update then
 * counts shakeDelay down and shakes the main camera once, with an optional punch sound. StartShake
 * saves the rigidbody and agent states, and OnDisable restores them and disables the collider
 * objects.
 */
using UnityEngine;

public class ShakeAfterDead : MonoBehaviour
{
    [SerializeField] private bool makeRigidbodyKinematic = true;
    [SerializeField] private bool disableNavMeshAgent = true;
    [SerializeField] private bool collidersAfterDead = true;
    [SerializeField] private bool fallSound = true;
    [SerializeField] private float shakeDelay = 2.25f;
    private LifeControl currentLifeControl;
    private Rigidbody rigidigidbody;
    private UnityEngine.AI.NavMeshAgent curMeshAgent;
    private EnablerDisabler[] colliders;
    private MonsterEntBossFXSoundController soundFX;

    private bool kinematicTemp;
    private bool meshAgentTemp;

    private float timer;
    private bool needShake;

    void Awake()
    {
        currentLifeControl = GetComponent<LifeControl>();
        if (currentLifeControl != null)
        {
            currentLifeControl.AfterDeath += StartShake;
        }
        // Passing true includes inactive children, so collider objects that start disabled are
        // still found.
        colliders = GetComponentsInChildren<EnablerDisabler>(true);
        soundFX = GetComponentInChildren<MonsterEntBossFXSoundController>();
    }
    void StartShake(object sender, DeathArgs e)
    {
        timer = shakeDelay;
        needShake = true;

        if (makeRigidbodyKinematic)
        {
            rigidigidbody = GetComponent<Rigidbody>();
            if (rigidigidbody)
            {
                // The prior state is saved so that OnDisable can put it back instead of forcing a
                // value.
                kinematicTemp = rigidigidbody.isKinematic;
                rigidigidbody.isKinematic = true;
            }
        }
        if (disableNavMeshAgent)
        {
            curMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
            if (curMeshAgent)
            {
                meshAgentTemp = curMeshAgent.enabled;
                curMeshAgent.enabled = false;
            }
        }
        if (collidersAfterDead && colliders != null)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].Enable();
            }
        }

    }
    /// <summary>
    /// The rigidbody and agent are fetched only in StartShake. Before a death, this handler
    /// therefore restores nothing and only disables the collider objects.
    /// </summary>
    private void OnDisable()
    {
        if (rigidigidbody)
        {
            rigidigidbody.isKinematic = kinematicTemp;
        }
        if (curMeshAgent)
        {
            curMeshAgent.enabled = meshAgentTemp;
        }
        if (colliders != null)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].Disable();
            }
        }
    }
    void Update()
    {
        if (needShake && timer > 0)
        {
            timer -= TimeManager.TimeDeltaTime;

            // The shake fires on the frame the timer crosses zero; for example, with 2.25 seconds
            // it fires in the first frame after 2.25 seconds have accumulated. Clearing needShake
            // stops any repeat.
            if (timer <= 0)
            {
                ShakeIt();
                needShake = false;
            }
        }
    }
    void ShakeIt()
    {
        CameraUtillity.MainShake(1f, 0.2f);
        if (fallSound && soundFX)
        {
            soundFX.Punch();
        }
    }
}
