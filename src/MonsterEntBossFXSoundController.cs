/*
 * Plays one-shot sounds for footsteps, punches, pickups and throws on one AudioSource, on request
 * from the other boss components. A call does nothing when the player is at least maxRange away or
 * when that clip array is empty.
 */
using UnityEngine;

public class MonsterEntBossFXSoundController : MonoBehaviour
{
    [SerializeField]
    AudioSource currentVoice;

    [SerializeField]
    AudioClip[] footStepClips;

    [SerializeField]
    AudioClip[] punchClips;

    [SerializeField]
    AudioClip[] pickUpClips;

    [SerializeField]
    AudioClip[] throwClips;

    [SerializeField]
    float maxRange = 50f;

    /// <summary>
    /// With maxRange 50, a player 49.9 units away can hear it and a player 50 units away cannot.
    /// </summary>
    bool CanSpeak
    {
        get
        {
            return (transform.position - Player.CurrentObjectPlayerControl.position).magnitude < maxRange;
        }
    }

    [Range(0f, 2f)]
    [SerializeField]
    float pitchMultiply = 1f;

    // Start is called before the first frame update
    void Start()
    {
        if (currentVoice == null)
        {
            // Falls back to an AudioSource on the same object when none is assigned.
            currentVoice = GetComponent<AudioSource>();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FootStep()
    {
        if (CanSpeak && footStepClips.Length > 0)
        {
            // Random.Range with ints excludes its upper bound, so with three clips the index is 0,
            // 1 or 2.
            currentVoice.PlayOneShot(footStepClips[Random.Range(0, footStepClips.Length)]);
        }
    }

    public void Punch()
    {
        if (CanSpeak && punchClips.Length > 0)
        {
            currentVoice.PlayOneShot(punchClips[Random.Range(0, punchClips.Length)]);
        }
    }

    public void PickUp()
    {
        if (CanSpeak && pickUpClips.Length > 0)
        {
            currentVoice.PlayOneShot(pickUpClips[Random.Range(0, pickUpClips.Length)]);
        }
    }

    public void Throw()
    {
        if (CanSpeak && throwClips.Length > 0)
        {
            currentVoice.PlayOneShot(throwClips[Random.Range(0, throwClips.Length)]);
        }
    }
}
