using UnityEngine;

public static class AudioUtillity
{
    /// <summary>
    /// isPlaying is false while a source is paused; this also counts a source that the
    /// AudioController holds paused, so a paused clip is not taken for an ended one.
    /// </summary>
    public static bool IsPlayingAccurate(this AudioSource source)
    {
        return source != null && (source.isPlaying || AudioController.IsHeld(source));
    }
}
