using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's one way to read and scale time. A pause stops time and keeps the scale set last,
/// which comes back when the pause ends.
/// </summary>
public static class TimeManager
{
    private static float scale = 1f;
    private static bool paused;

    // A pause belongs to its scene: a scene loaded after it (a restart) runs at the scale set last.
    static TimeManager()
    {
        SceneManager.sceneLoaded += (scene, mode) => Pause(false);
    }

    public static float TimeDeltaTime { get { return Time.deltaTime; } }
    public static float TimeFixedDeltaTime { get { return Time.fixedDeltaTime; } }
    public static float UnscaledDeltaTime { get { return Time.unscaledDeltaTime; } }
    public static float TimeScaleTime { get { return Time.timeScale; } }

    /// <summary>
    /// Frames per second of the last frame, in real time.
    /// </summary>
    public static int FPS
    {
        get { return Time.unscaledDeltaTime > 0f ? Mathf.RoundToInt(1f / Time.unscaledDeltaTime) : 0; }
    }

    public static void SetScaleTime(float value)
    {
        scale = value;
        if (!paused)
        {
            Time.timeScale = value;
        }
    }

    public static void Pause(bool state)
    {
        paused = state;
        Time.timeScale = state ? 0f : scale;
    }
}
