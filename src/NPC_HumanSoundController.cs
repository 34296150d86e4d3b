/*
 * Plays one voice clip at a time for a human NPC from the static NPC_HumanSoundsData.sound table,
 * indexed by the gender and voice read from NPC_AI_Main, a sound kind and a variant. Each public
 * Sound method picks a clip and a priority number into shared fields, then calls PlaySound only if
 * CheckSoundPriority allows. PlaySound marks a sound as playing for the clip's length, and
 * soundCounter counts started sounds. Fear sounds play after a random delay and are dropped if
 * another sound started meanwhile. Fear and hurt screams are held back for 5 s and 3 s by
 * flag-clearing coroutines.
 */
using UnityEngine;
using System.Collections;
public class NPC_HumanSoundController : MonoBehaviour {

    #region Var

    private AudioSource npc_audioSource;
    private AudioClip npc_PlayAudioClip;

    private NPC_AI_Main npc_main;
    protected CharacterInfo character;
    protected NPC_AI_MGender gender;
    protected NPC_AI_MVoiceSelector voice;

    /// <summary>
    /// The numeric values are what the Sound methods store in newPrioritySound. CheckSoundPriority
    /// gives special treatment only to 0 (Death).
    /// </summary>
    private enum NPC_HumanSoundPriorityGroups
    {
        Death = 0,
        Fear = 1,
        Hurt = 2,
        Target = 3,
        Push = 4,
        Talking = 5
    }

    private NPC_HumanSoundPriorityGroups npc_HumanSoundPriorityGroups;

    /// <summary>
    /// Increments every time a clip starts. DelayPlaying compares against it to tell whether
    /// anything played during its wait.
    /// </summary>
    private int soundCounter;
    private bool soundNowPlaying;
    private int newPrioritySound;
    private bool fearScreamTimeLimit;
    private bool hurtScreamTimeLimit;
    #endregion

    #region OnAwake
    protected void Awake()
    {
        npc_audioSource = GetComponent<AudioSource>();
        character = GetComponent<CharacterInfo>();
        npc_main = GetComponent<NPC_AI_Main>();
        Init();
    }

    protected virtual void Init()
    {
        gender = npc_main.npc_AI_Gender;
        voice = npc_main.npc_AI_VoiceSelect;      
    }
    #endregion
    #region OnEnable | OnDisable()

    /// <summary>
    /// Flags are reset here because OnDisable's StopAllCoroutines kills the timers that would
    /// otherwise clear them. Subclasses override these lower-case hooks, which the Unity callbacks
    /// below call.
    /// </summary>
    protected virtual void onEnable()
    {
        AudioController.RegisterSource(npc_audioSource, false);
        fearScreamTimeLimit = false;
        hurtScreamTimeLimit = false;
        soundNowPlaying = false;
    }

    protected virtual void onDisable()
    {
        AudioController.UnRegisterSource(npc_audioSource);
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        onEnable();
    }

    private void OnDisable()
    {
        onDisable();
    }
    #endregion

    #region Check_Sound


    /// <summary>
    /// A dead NPC may play only priority 0. Otherwise a sound plays only when nothing is marked
    /// playing, so a new sound never interrupts a current one, whatever its priority.
    /// </summary>
    private bool CheckSoundPriority()
    {
        bool playSound = false;

        if (newPrioritySound != 0 && !character.LifeControl.Lived)
            return false;

        if (!soundNowPlaying)
        {
            playSound = true;
            return playSound;
        }

        return playSound;
    }

    private void PlaySound(bool canPlay)
    {
        if(canPlay)
        {
            // Stops any current clip before swapping, because the source is reused for every
            // sound.
            npc_audioSource.Stop();
            npc_audioSource.clip = npc_PlayAudioClip;
            npc_audioSource.Play();
            soundNowPlaying = true;

            soundCounter++;

            StartCoroutine(NowPlaying());
        }
    }

    private IEnumerator NowPlaying()
    {
        // A missing clip, left null by a failed Resources.Load, still clears the playing flag
        // after 0.01 s.
        yield return new WaitForSeconds(npc_PlayAudioClip == null ? 0.01f : npc_PlayAudioClip.length);
        soundNowPlaying = false;
    }
    #endregion



    #region Public_Play_Sounds

    public void SoundPlayPush()
    {

        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 4;
        // Unity's integer Random.Range excludes its maximum, so Range(0, 2) picks variant 0 or 1
        // and Range(0, 1) always picks 0.
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.push, Random.Range(0, 2)];
        PlaySound(CheckSoundPriority());
    }

    public void SoundPlayDeath()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 0;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.death, Random.Range(0, 1)];
        PlaySound(CheckSoundPriority());
    }

    public void SoundPlayHurt()
    {
        if (!gameObject.activeSelf)
            return;

        // Half the hurt calls return here without sound.
        int rateOfScream = Random.Range(0, 2);
        if (rateOfScream == 0)
            return;

        newPrioritySound = 2;

        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.hurt, Random.Range(0, 2)];
        // The clip and priority fields are overwritten before this check, even when the scream is
        // then skipped.
        if (hurtScreamTimeLimit)
            return;

        PlaySound(CheckSoundPriority());
        hurtScreamTimeLimit = true;
        StartCoroutine(HurtScreamTimeLimit());
    }
    public void SoundPlaySayHello()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 5;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.sayhello, Random.Range(0, 1)];
        PlaySound(CheckSoundPriority());
    }
    public void SoundPlaySayQuestion()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 5;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.sayquestion, Random.Range(0, 1)];
        PlaySound(CheckSoundPriority());
    }

    public void SoundPlaySayAgro()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 5;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.sayagro, Random.Range(0, 2)];
        PlaySound(CheckSoundPriority());
    }

    public void SoundFearDontShoot()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 1;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.target, Random.Range(0, 1)];

        float rnd = Random.Range(0f, 1f);
        // The delayed play starts only when no fear limit is active. The limit is re-armed on
        // every call, and each call starts another 5 s timer; the first to finish clears the flag.
        if (!fearScreamTimeLimit)
            StartCoroutine(DelayPlaying(NPC_HumanSoundPriorityGroups.Fear, npc_PlayAudioClip, soundCounter, rnd));

        fearScreamTimeLimit = true;
        StartCoroutine(FearScreamTimeLimit());
    }

    public void SoundFearScream()
    {
        if (!gameObject.activeSelf)
            return;

        newPrioritySound = 1;
        npc_PlayAudioClip = NPC_HumanSoundsData.sound[(int)gender, (int)voice, (int)NPC_HumanSoundList.fear, Random.Range(0, 2)];

        float rnd = Random.Range(0f, 2.5f);
        if (fearScreamTimeLimit)
            return;

        StartCoroutine(DelayPlaying(NPC_HumanSoundPriorityGroups.Fear, npc_PlayAudioClip, soundCounter, rnd));
        fearScreamTimeLimit = true;
        StartCoroutine(FearScreamTimeLimit());
    }


    /// <summary>
    /// checkChanges is soundCounter at scheduling time. After the wait, the clip plays only if no
    /// other sound started. Priority and clip are restored because other calls may have overwritten
    /// those shared fields during the delay.
    /// </summary>
    private IEnumerator DelayPlaying(NPC_HumanSoundPriorityGroups typo, AudioClip clip, int checkChanges, float rnd)
    {
        yield return new WaitForSeconds(rnd);
        newPrioritySound = (int)typo;
        npc_PlayAudioClip = clip;
        if (checkChanges == soundCounter)
            PlaySound(CheckSoundPriority());
    }

    private IEnumerator FearScreamTimeLimit()
    {
        yield return new WaitForSeconds(5);
        fearScreamTimeLimit = false;
    }

    private IEnumerator HurtScreamTimeLimit()
    {
        yield return new WaitForSeconds(3);
        hurtScreamTimeLimit = false;
    }

    #endregion
}
