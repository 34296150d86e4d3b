using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    [Fact]
    public void TheGamePauseHoldsAOneShotSoundWhoseSourceIsReusedOnceItHasPlayed()
    {
        GameObject audio = null;
        EngineLoop.Build(() => audio = new GameObject("Audio").AddComponent<AudioSettings>().gameObject);
        var clip = Resources.Load<AudioClip>("Sounds/Explosion"); // a placeholder lasts 1 s
        var music = new GameObject("Music").AddComponent<AudioSource>();
        music.clip = clip;
        music.loop = true;
        music.Play();
        AudioController.RegisterSource(music);
        EngineLoop.Step();

        int id = AudioController.PlaySoundAtPosition(clip, Vector3.zero, 1f, 1f);
        GameController.Pause(true);
        EngineLoop.Run(60);
        // The one-shot runs on scaled time and waits out the pause; a source on unscaled time plays on.
        Assert.True(AudioController.IsPlaying(id));
        Assert.True(music.isPlaying);

        GameController.Pause(false);
        EngineLoop.Run(40);
        Assert.False(AudioController.IsPlaying(id));

        // The pooled source is given out again before the factory makes another.
        AudioSource[] made = audio.GetComponentsInChildren<AudioSource>(true);
        Assert.Single(made);
        AudioController.RegisterFreeSource(out AudioSource again);
        Assert.Same(made[0], again);
        Assert.Single(audio.GetComponentsInChildren<AudioSource>(true));
    }

    public override void Dispose()
    {
        base.Dispose();
        // The controller keeps volumes and pause flags in statics.
        GameController.Pause(false);
        AudioController.SetVolume(1f, 1f);
        AudioController.Pause(false);
        AudioController.DeepPause(false);
    }
}
