/*
 * Plays background music on one non-spatial AudioSource, with optional fades tracked by a
 * four-state machine. A faded Play while music is on fades the current clip out; EndFade then
 * starts the clip waiting in m_NextMusic and fades it in. A faded Stop empties that slot, so the
 * fade-out ends in silence. A new fade replaces any fade still running, and volumes head toward
 * m_InnerVolume, which follows the music-enabled setting.
 */
using System.Collections;
using UnityEngine;

public class MusicController : MonoSingleton<MusicController>
{
    [SerializeField]
    private float m_Volume = .3f;
    [SerializeField]
    private float m_FadeTime = 1f;
    /// <summary>
    /// m_InnerVolume is 0 while music is disabled, so tracks keep playing silently rather than
    /// stopping.
    /// </summary>
    private float m_InnerVolume;

    private AudioSource m_AS;

    private MusicParameters m_NextMusic = new MusicParameters();
    private State m_CurrentState;
    private Coroutine m_Fade;

    private enum State
    {
        Stop,
        Play,
        FadeIn,
        FadeOut
    }

    public class MusicParameters
    {
        public AudioClip Clip;
        public bool Loop;

        public MusicParameters()
        {
        }

        public MusicParameters(AudioClip clip, bool loop)
        {
            Clip = clip;
            Loop = loop;
        }
    }

    public static void Play(AudioClip clip, bool fade, bool loop)
    {
        if (Can)
            m_I.InnerPlay(clip, fade, loop);
    }

    public static void Stop(bool fade)
    {
        if (Can)
            m_I.InnerStop(fade);
    }

    public static bool IsPlaying()
    {
        return Can && m_I.m_AS.isPlaying;
    }

    private void Start()
    {
        // The source comes from AudioController and goes back to it in Destroy; a spatialBlend of
        // 0 makes it 2D.
        AudioController.RegisterFreeSource(out m_AS, false);
        m_AS.spatialBlend = 0f;
        m_AS.volume = 0;
        m_InnerVolume = AudioController.MusicEnabled ? m_Volume : 0f;
        // Only a source that is already playing is raised to the target volume; otherwise it stays
        // at 0 until a Play call.
        if (m_AS.IsPlayingAccurate())
        {
            m_AS.volume = m_InnerVolume;
        }
    }

    protected override void OnAwake()
    {
        AudioController.Change += OnChangeParameter;
    }

    protected override void Destroy()
    {
        // Unregistering the source and the change handler here keeps AudioController from holding
        // on to this object.
        AudioController.UnRegisterSource(m_AS);
        AudioController.Change -= OnChangeParameter;
    }

    private void OnChangeParameter()
    {
        m_InnerVolume = AudioController.MusicEnabled ? m_Volume : 0f;
        if (m_AS.IsPlayingAccurate())
        {
            m_AS.volume = m_InnerVolume;
        }
    }


    private void InnerPlay(AudioClip clip, bool fade, bool loop)
    {
        // A missing clip, or a source not yet obtained in Start, makes the call do nothing.
        if (clip == default || m_AS == default)
            return;

        if (!fade)
        {
            StopFade();
            m_AS.clip = clip;
            m_AS.loop = loop;
            m_AS.volume = m_InnerVolume;
            m_AS.Play();
            m_CurrentState = State.Play;
        }
        else
        {
            switch (m_CurrentState)
            {
                case State.Play:
                case State.FadeIn:
                    {
                        // Asking for the clip already playing or fading in is ignored; this break
                        // leaves the whole switch.
                        if(m_AS.clip == clip)
                            break;
                        
                        // The new clip waits in m_NextMusic while the current one fades out from
                        // its present volume.
                        m_NextMusic.Clip = clip;
                        m_NextMusic.Loop = loop;
                        m_CurrentState = State.FadeOut;
                        StopFade();

                        m_Fade = StartCoroutine(Fade(false));
                        break;
                    }
                case State.FadeOut:
                    {
                        // Asking again for the clip that is fading out turns the fade around from
                        // its present volume; any other clip just replaces the one waiting.
                        if(m_AS.clip == clip)
                        {
                            StopFade();
                            m_Fade = StartCoroutine(Fade(true));
                            m_CurrentState = State.FadeIn;
                        }
                        else
                        {
                            m_NextMusic.Clip = clip;
                            m_NextMusic.Loop = loop;
                        }
                        break;
                    }
                case State.Stop:
                    {
                        m_AS.clip = clip;
                        m_AS.loop = loop;
                        // From silence the clip starts at once, and Fade then raises the volume
                        // from its current level.
                        m_AS.Play();
                        m_CurrentState = State.FadeIn;

                        m_Fade = StartCoroutine(Fade(true));
                        break;
                    }
            }
        }
    }

    private void InnerStop(bool fade)
    {
        if(m_AS == default || m_CurrentState == State.Stop)
            return;

        // Emptying the waiting slot makes a running or new fade-out end in Stop instead of
        // starting another clip.
        m_NextMusic.Clip = default;
        if(!fade)
        {
            StopFade();
            m_AS.volume = 0;
            m_AS.Stop();
            m_CurrentState = State.Stop;
        }
        else
        {
            // When a fade-out is already running, only the waiting clip is cleared and the fade
            // goes on.
            if(m_CurrentState == State.FadeOut)
                return;

            StopFade();
            m_CurrentState = State.FadeOut;
            m_Fade = StartCoroutine(Fade(false));
        }

    }

    private IEnumerator Fade(bool fadeIn)
    {
        // A non-positive fade time makes the fade finish in a single frame.
        float speed = m_FadeTime > 0 ? 1f / m_FadeTime : float.MaxValue;
        float sign = fadeIn ? 1f : -1f;
        // The fade resumes from the current volume's share of the target, so turning around a
        // half-done fade takes half the time; a volume of 0.15 against 0.3 starts at 0.5, and with
        // m_FadeTime 1 the fade-in takes about 0.5 seconds more.
        float timer = m_InnerVolume != 0 ? m_AS.volume / m_InnerVolume : 0;
        do
        {
            timer += TimeManager.UnscaledDeltaTime * speed * sign;
            timer = Mathf.Clamp01(timer);
            m_AS.volume = Mathf.Lerp(0f, m_InnerVolume, timer);
            yield return null;
        }while(timer>0 && timer<1);
        // m_Fade is cleared before EndFade, because EndFade may start the next fade and store it
        // in m_Fade.
        m_Fade = default;
        EndFade();
    }

    private void EndFade()
    {
        if (m_CurrentState == State.FadeOut)
        {
            if (m_NextMusic.Clip == default)
            {
                m_AS.Stop();
                m_CurrentState = State.Stop;
            }
            else
            {
                m_AS.clip = m_NextMusic.Clip;
                // The slot is emptied once its clip is on the source, so a later fade-out ends in
                // Stop unless a new clip is queued.
                m_NextMusic.Clip = default;
                m_AS.loop = m_NextMusic.Loop;
                m_AS.Play();
                m_CurrentState = State.FadeIn;

                m_Fade = StartCoroutine(Fade(true));
            }
        }
        else if (m_CurrentState == State.FadeIn)
        {
            m_CurrentState = State.Play;
        }

    }

    private void StopFade()
    {
        if (m_Fade != default)
        {
            StopCoroutine(m_Fade);
            m_Fade = default;
        }
    }
}
