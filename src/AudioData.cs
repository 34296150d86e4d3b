using UnityEngine;

/// <summary>
/// Playback settings given to a source before it plays a clip.
/// </summary>
[System.Serializable]
public class AudioData
{
    public float Volume = 1f;
    /// <summary>
    /// 0 plays the clip flat (2D), 1 fully positioned in the world (3D).
    /// </summary>
    public float SpatialBlend = 1f;

    public void Apply(AudioSource source)
    {
        source.volume = Volume;
        source.spatialBlend = SpatialBlend;
    }
}
