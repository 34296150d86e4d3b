/*
 * Plays short talk sounds picked to fit a phrase's duration and word count. Each SimsTalkType maps
 * to a clip group loaded from Resources under "simsTalk/<NameInPath>/v<variant>/AU_<words>". The
 * group cycles through its variants and picks the longest clip that fits. Played clips go into a
 * reusable list of AudioSources, and a timer after each playback unloads the clips of sources that
 * have stopped. Clip lengths are measured ahead of time through the INIT LENGTHS context menu and
 * serialized.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimsTalkController : MonoSingleton<SimsTalkController>
{
    [System.Serializable]
    public class SimsTalkClips
    {
        [System.Serializable]
        public class VariableLength
        {
            /// <summary>
            /// Длина указывается от 1 до 7 слов
            /// </summary>
            public float[] Length; 
        }

        public string NameInPath;
        public SimsTalkType Type;
        /// <summary>
        /// Number of variant folders, v1 to vVariables. GetClip cycles through them.
        /// </summary>
        public int Variables;

        [SerializeField]
        [HideInInspector]
        private VariableLength[] Lengths; 

        private const int m_ClipsCount = 7;
        private const string m_BasePath = "simsTalk/";
        private const string m_VariablePath = "/v";
        private const string m_ClipName = "/AU_";

        private int m_Variable = 1;

        /// <summary>
        /// Round-robin: with Variables 3, successive calls use variants 1, 2, 3, 1. Starting from
        /// the clamped word count and going down, it returns the first clip whose stored length
        /// fits. For example, wordsCount 9 is clamped to 7; with length 1.0 it walks from AU_7 down
        /// until a stored length is 1.0 or less.
        /// </summary>
        public AudioClip GetClip(float length, int wordsCount)
        {
            int variant = m_Variable++;
            if (m_Variable > Variables)
                m_Variable = 1;
            for (int i = Mathf.Clamp(wordsCount, 1, m_ClipsCount); i > 0; i--)
            {
                if (Lengths[variant - 1].Length[i - 1] <= length)
                    return Resources.Load<AudioClip>(m_BasePath + NameInPath + m_VariablePath + variant.ToString() + m_ClipName + i.ToString());
            }
            // Reached only when no stored length fits. Falls back to the one-word clip even though
            // it is longer.
            return Resources.Load<AudioClip>(m_BasePath + NameInPath + m_VariablePath + variant.ToString() + "/AU_1"); // не влезает даже 1 слово
        }

        /// <summary>
        /// Loads each clip only to read its length, then unloads it. A missing clip leaves 0 in its
        /// slot, and 0 always passes the fit test in GetClip.
        /// </summary>
        public void GetLength()
        {
            if (Variables <= 0)
                return;
            Lengths = new VariableLength[Variables];
            for (int v = 1; v <= Variables; v++)
            {
                Lengths[v - 1] = new VariableLength();
                Lengths[v - 1].Length = new float[m_ClipsCount];
                for (int i = 1; i <= m_ClipsCount; i++)
                {
                    AudioClip clip = Resources.Load<AudioClip>(m_BasePath + NameInPath + m_VariablePath + v.ToString() + m_ClipName + i.ToString());
                    if (clip == null)
                        continue;
                    Lengths[v - 1].Length[i - 1] = clip.length;
                    Resources.UnloadAsset(clip);
                }
            }
        }
    }

    [SerializeField]
    private SimsTalkClips[]  m_SimsTalkClips;
    [SerializeField]
    private float            m_Volume = 0.7f;

    private List<AudioSource> m_ASList;
    
    #region static

    public static void PlaySound2D(SimsTalkType ID, float length, int wordsCount)
    {
        m_I.InnerPlaySound2D(ID, length, wordsCount);
    }

    public static void PlaySound3DStatic(SimsTalkType ID, float length, int wordsCount, Vector3 pos)
    {
        m_I.InnerPlaySound3DStatic(ID, length, wordsCount, pos);
    }

    public static void AllStop()
    {
        m_I.InnerAllStop();
    }

    #endregion

    #region Methods

    private void InnerPlaySound2D(SimsTalkType ID, float length, int wordsCount)
    {
        AudioSource source = SetAudioSourceParameters(ID, length, wordsCount);
        if (source == null)
            return;
        source.spatialBlend = 0f;
        source.Play();
        // The timer checks all sources, not just this one, and frees the clips of any that have
        // finished.
        TimerController.StaticAddTimer(source.clip.length + 0.1f, UnloadAllEnded); // плюс гэп на изменение громкости
    }

    private void InnerPlaySound3DStatic(SimsTalkType ID, float length, int wordsCount, Vector3 pos)
    {
        AudioSource source = SetAudioSourceParameters(ID, length, wordsCount);
        if (source == null)
            return;
        source.spatialBlend = 1f;
        source.transform.position = pos;
        source.Play();
        TimerController.StaticAddTimer(source.clip.length + 0.1f, UnloadAllEnded); // плюс гэп на изменение громкости
    }

    /// <summary>
    /// Returns null only when no group matches the type. Otherwise it takes a free source and loads
    /// the chosen clip into it.
    /// </summary>
    private AudioSource SetAudioSourceParameters(SimsTalkType ID, float length, int wordsCount)
    {
        SimsTalkClips group = GetClipGroupByID(ID);
        if (group == null)
            return null;
        AudioSource source = GetFreeAudioSource();
        source.clip = group.GetClip(length, wordsCount);
        return source;
    }

    /// <summary>
    /// Clears the clip of every stopped source and unloads the clip asset through
    /// Resources.UnloadAsset.
    /// </summary>
    private void UnloadAllEnded()
    {
        for (int i = m_ASList.Count - 1; i >= 0; i--)
        {
            if (!AudioUtillity.IsPlayingAccurate(m_ASList[i]))
            {
                AudioClip clip = m_ASList[i].clip;
                m_ASList[i].clip = null;
                Resources.UnloadAsset(clip);
            }
        }
    }

    private void InnerAllStop()
    {
        for (int i = m_ASList.Count - 1; i >= 0; i--)
            m_ASList[i].Stop();
    }

    #endregion

    #region MonoBehaviour

    private void Start()
    {
        // The list is created in Start, so the static play calls depend on Start having run on the
        // singleton.
        m_ASList = new List<AudioSource>(1);
    }

    #endregion

    #region Destroy

    /// <summary>
    /// Sources taken from AudioController are given back to it when the singleton is destroyed.
    /// </summary>
    protected override void Destroy()
    {
        for (int i = m_ASList.Count - 1; i >= 0; i--)
            AudioController.UnRegisterSource(m_ASList[i]);
    }

    #endregion

    #region Inner

    /// <summary>
    /// Reuses any source that is not playing. Otherwise it gets a new source from AudioController,
    /// sets the volume, and keeps it for reuse.
    /// </summary>
    private AudioSource GetFreeAudioSource()
    {
        for (int i = m_ASList.Count - 1; i >= 0; i--)
        {
            if (!AudioUtillity.IsPlayingAccurate(m_ASList[i]))
            {
                return m_ASList[i];
            }
        }
        AudioController.RegisterFreeSource(out AudioSource source);
        source.volume = m_Volume;
        source.loop = false;
        m_ASList.Add(source);
        return source;
    }

    /// <summary>
    /// With duplicate types, the last matching entry in the array wins because the search runs
    /// backwards.
    /// </summary>
    private SimsTalkClips GetClipGroupByID(SimsTalkType ID)
    {
        for (int i = m_SimsTalkClips.Length - 1; i >= 0; i--)
        {
            if (m_SimsTalkClips[i].Type == ID)
                return m_SimsTalkClips[i];
        }
        return null;
    }

    #endregion

    #region Editor
    
    /// <summary>
    /// Editor step: fills the hidden length tables for every group. It must run again whenever the
    /// clip files change.
    /// </summary>
    [ContextMenu("INIT LENGTHS")]
    private void InitializeClipsLength()
    {
        for (int i = m_SimsTalkClips.Length - 1; i >= 0; i--)
            m_SimsTalkClips[i].GetLength();
    }

    #endregion
}
