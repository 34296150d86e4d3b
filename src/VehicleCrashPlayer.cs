/*
 * Plays one random clip for a crash type at a position, and skips the request while the last crash
 * sound it started is still playing.
 */
using UnityEngine;

public class VehicleCrashPlayer : MonoSingleton<VehicleCrashPlayer>
{
    [System.Serializable]
    public class CrashAudioContainer
    {
        public CrashObjectType Type;
        public AudioClip[] Clip;
    }

    [SerializeField]
    private CrashAudioContainer[] m_Sounds;
    [SerializeField]
    private float m_Volume = 0.5f;

    private int m_CurrentPlayingID = -1;

    public static void PlayCrash(Vector3 pos, int soundID) => m_I.TryPlayCrash(pos, soundID);

    private void TryPlayCrash(Vector3 pos, int type)
    {
        if (m_CurrentPlayingID == -1 || !AudioController.IsPlaying(m_CurrentPlayingID))
        {
            AudioClip clip = GetClipByType(type);
            if (clip != null)
            {
                // The returned ID is kept so later calls can ask AudioController whether that
                // sound is still playing.
                m_CurrentPlayingID = AudioController.PlaySoundAtPosition(clip, pos, 1, m_Volume);
            }
        }
    }

    /// <summary>
    /// Searches from the end, so the last entry with a matching type wins; the int is compared with
    /// the CrashObjectType value.
    /// </summary>
    private AudioClip GetClipByType(int type)
    {
        for (int i = m_Sounds.Length - 1; i >= 0; i--)
        {
            if (type == (int)m_Sounds[i].Type)
            {
                return m_Sounds[i].Clip[new System.Random().Next(m_Sounds[i].Clip.Length)];
            }
        }
        return null;
    }
}
