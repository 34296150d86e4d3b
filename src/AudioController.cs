using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the game's audio sources: sources registered by their owners, free sources it makes for
/// them, and one-shot sounds it plays at a position. While the sound volume is 0 every registered
/// source is muted (music too: the music volume is applied by MusicController through
/// MusicEnabled). The game pause holds the sources on scaled time, a deep pause holds them all.
/// Change tells listeners that a volume changed; AudioSettings writes it into the player data.
/// The component only parents the sources it makes; the rest is static.
/// </summary>
public class AudioController : MonoSingleton<AudioController>
{
    public const int NULL_ID = -1;

    private static float m_SoundVolume = 1f;
    private static float m_MusicVolume = 1f;
    private static bool m_Paused;
    private static bool m_DeepPaused;
    private static int m_LastID = NULL_ID;

    private static readonly List<AudioSourceData> m_Sources = new List<AudioSourceData>(20);
    /// <summary>
    /// Sources this controller paused, resumed when their pause ends.
    /// </summary>
    private static readonly HashSet<AudioSource> m_Held = new HashSet<AudioSource>();
    private static readonly ObjectsPool<AudioSourceData> m_Pool = new ObjectsPool<AudioSourceData>(CreateSourceData, 10);
    private static readonly AudioSourceInfo m_PlayInfo = new AudioSourceInfo { SettingsSource = new AudioData() };

    public static event Action Change;

    public static float SoundVolume
    {
        get { return m_SoundVolume; }
        set { SetVolume(m_MusicVolume, value); }
    }

    public static float MusicVolume
    {
        get { return m_MusicVolume; }
        set { SetVolume(value, m_SoundVolume); }
    }

    public static bool MusicEnabled { get { return m_MusicVolume > 0f; } }

    /// <summary>
    /// Volumes are clamped to 0..1. Change is raised only when one of them really changes.
    /// </summary>
    public static void SetVolume(float music, float sound)
    {
        music = Mathf.Clamp01(music);
        sound = Mathf.Clamp01(sound);
        if (music == m_MusicVolume && sound == m_SoundVolume) return;

        m_MusicVolume = music;
        m_SoundVolume = sound;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (m_Sources[i].AS == null) RemoveAt(i);
            else m_Sources[i].AS.mute = sound <= 0f;
        }

        if (Change != null) Change();
    }

    /// <summary>
    /// The game pause: holds the sources on scaled time and resumes them when it ends.
    /// </summary>
    public static void Pause(bool state)
    {
        m_Paused = state;
        ApplyPauseAll();
    }

    /// <summary>
    /// Holds every source, those on unscaled time too, while the application is out of focus.
    /// </summary>
    public static void DeepPause(bool state)
    {
        m_DeepPaused = state;
        ApplyPauseAll();
    }

    /// <summary>
    /// Puts an owner's source under the volume and the pauses. A source on unscaled time (the
    /// default) keeps playing through the game pause. A source registered again keeps its id.
    /// </summary>
    public static int RegisterSource(AudioSource source, bool unscaleTime = true)
    {
        if (source == null) return NULL_ID;
        int index = IndexOf(source);
        if (index >= 0) return m_Sources[index].ID;

        return Add(new AudioSourceData
        {
            AS = source,
            GO = source.gameObject,
            TF = source.transform,
            UnLimit = true,
            UnscaleTime = unscaleTime,
        });
    }

    /// <summary>
    /// Gives a 2D source of the controller's own, registered as by RegisterSource; UnRegisterSource
    /// gives it back.
    /// </summary>
    public static int RegisterFreeSource(out AudioSource source, bool unscaleTime = true)
    {
        AudioSourceData data = TakeFromPool();
        data.UnLimit = true;
        data.UnscaleTime = unscaleTime;
        source = data.AS;
        return Add(data);
    }

    public static void UnRegisterSource(ref int id)
    {
        int index = IndexOf(id);
        if (index >= 0) RemoveAt(index);
        id = NULL_ID;
    }

    public static void UnRegisterSource(AudioSource source)
    {
        if (source == null) return;
        int index = IndexOf(source);
        if (index >= 0) RemoveAt(index);
    }

    /// <summary>
    /// Plays clip once at pos on a source of the controller's own, given back when the clip has
    /// played. It pauses with the game. Returns the id IsPlaying takes, or NULL_ID without a clip.
    /// </summary>
    public static int PlaySoundAtPosition(AudioClip clip, Vector3 pos, float spatialBlend, float volume)
    {
        m_PlayInfo.Clip = clip;
        m_PlayInfo.Pos = pos;
        m_PlayInfo.SettingsSource.SpatialBlend = spatialBlend;
        m_PlayInfo.SettingsSource.Volume = volume;
        return Play(m_PlayInfo);
    }

    /// <summary>
    /// True while the source with this id plays or is held paused; false for an unknown id.
    /// </summary>
    public static bool IsPlaying(int id)
    {
        int index = IndexOf(id);
        return index >= 0 && m_Sources[index].AS.IsPlayingAccurate();
    }

    /// <summary>
    /// Run each frame: drops sources that were destroyed, holds sources started during a pause,
    /// and gives back the one-shot sources whose clip has played (time held paused not counted).
    /// </summary>
    public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
    {
        AudioSourceData data;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            data = m_Sources[i];
            if (data.AS == null)
            {
                RemoveAt(i);
                continue;
            }

            ApplyPause(data);
            if (data.UnLimit || m_Held.Contains(data.AS)) continue;

            data.CurLifeTime += data.UnscaleTime ? unscaledDeltaTime : deltaTime;
            if (data.CurLifeTime >= data.LifeTime) RemoveAt(i);
        }
    }

    internal static bool IsHeld(AudioSource source)
    {
        return m_Held.Contains(source);
    }

    protected override void Destroy()
    {
        // The pooled sources are children of this object and go with it.
        m_Pool.Clear();
    }

    private static int Play(AudioSourceInfo info)
    {
        if (info.Clip == null) return NULL_ID;

        AudioSourceData data = TakeFromPool();
        data.UnLimit = false;
        data.UnscaleTime = false;
        data.LifeTime = info.Clip.length;
        data.CurLifeTime = 0f;
        data.TF.position = info.Pos;
        data.AS.clip = info.Clip;
        info.SettingsSource.Apply(data.AS);
        data.AS.Play();
        return Add(data);
    }

    private static int Add(AudioSourceData data)
    {
        // Ids count up and wrap past int.MaxValue to 0, so NULL_ID is never given.
        m_LastID = m_LastID == int.MaxValue ? 0 : m_LastID + 1;
        data.ID = m_LastID;
        data.AS.mute = m_SoundVolume <= 0f;
        m_Sources.Add(data);
        ApplyPause(data);
        return data.ID;
    }

    /// <summary>
    /// A source of the controller's own is stopped, emptied and put back in the pool.
    /// </summary>
    private static void RemoveAt(int index)
    {
        AudioSourceData data = m_Sources[index];
        m_Sources.RemoveAt(index);
        m_Held.Remove(data.AS);
        if (data.IsPool && data.GO != null)
        {
            data.AS.Stop();
            data.AS.clip = null;
            data.GO.SetActive(false);
            data.pool.Return(data);
        }
    }

    private static int IndexOf(int id)
    {
        if (id == NULL_ID) return -1;
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (m_Sources[i].ID == id) return i;
        }
        return -1;
    }

    private static int IndexOf(AudioSource source)
    {
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (m_Sources[i].AS == source) return i;
        }
        return -1;
    }

    private static void ApplyPauseAll()
    {
        for (int i = m_Sources.Count - 1; i >= 0; i--)
        {
            if (m_Sources[i].AS == null) RemoveAt(i);
            else ApplyPause(m_Sources[i]);
        }
    }

    private static void ApplyPause(AudioSourceData data)
    {
        if (m_DeepPaused || (m_Paused && !data.UnscaleTime))
        {
            if (data.AS.isPlaying)
            {
                data.AS.Pause();
                m_Held.Add(data.AS);
            }
        }
        else if (m_Held.Remove(data.AS))
        {
            data.AS.UnPause();
        }
    }

    private static AudioSourceData TakeFromPool()
    {
        AudioSourceData data;
        // Sources whose object went with an unloaded scene are dropped.
        do
        {
            data = m_Pool.Get();
        } while (data.GO == null);

        data.GO.SetActive(true);
        data.AS.clip = null;
        data.AS.loop = false;
        data.AS.volume = 1f;
        data.AS.spatialBlend = 0f;
        return data;
    }

    private static bool CreateSourceData(out AudioSourceData data)
    {
        GameObject go = new GameObject("AudioSource");
        if (m_I != null) go.transform.SetParent(m_I.transform, false);
        data = new AudioSourceData
        {
            GO = go,
            TF = go.transform,
            AS = go.AddComponent<AudioSource>(),
            pool = m_Pool,
            IsPool = true,
        };
        return true;
    }
}
