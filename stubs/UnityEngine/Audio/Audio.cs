// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener. Keeps play state and time; no sound. Not Unity's code.
namespace UnityEngine
{
    public class AudioClip : Object, IArtAsset
    {
        float m_Length = 1f; // stand-in: a blank clip lasts 1 s
        public float length => m_Length;
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        float m_Time, oneShotLeft;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public bool isPlaying => (playing && !paused) || oneShotLeft > 0f;
        public float time { get => m_Time; set => m_Time = value; }

        public void Play()
        {
            if (clip == null) return;
            playing = true; paused = false; m_Time = 0f;
        }

        public void Stop() { playing = false; paused = false; m_Time = 0f; oneShotLeft = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() => paused = false;

        /// <summary>
        /// volumeScale is ignored. Only the one-shot's duration is kept (clip length divided by the
        /// pitch's size, at least 0.01), and isPlaying stays true for that long.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) oneShotLeft = Mathf.Max(oneShotLeft, clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f));
        }

        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();

        // Audio runs on unscaled time, as sound is not slowed by Time.timeScale.
        void Update()
        {
            if (AudioListener.pause) return;
            float dt = Time.unscaledDeltaTime;
            if (oneShotLeft > 0f) oneShotLeft -= dt;
            if (!playing || paused || clip == null) return;
            m_Time += dt * Mathf.Abs(pitch);
            if (m_Time >= clip.length)
            {
                if (loop && clip.length > 0f) m_Time %= clip.length;
                else { playing = false; m_Time = 0f; }
            }
        }
    }
}
