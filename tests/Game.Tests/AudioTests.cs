using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    [Fact]
    public void TheSoundSwitchMutesTheRegisteredSourcesAndIsKeptInThePlayerData()
    {
        AudioSource src = null;
        SettingsPanel panel = null;
        var soundOff = new GameObject("SoundOffButton");
        EngineLoop.Build(() =>
        {
            new GameObject("Audio").AddComponent<AudioSettings>();
            src = new GameObject("npc").AddComponent<AudioSource>();
            panel = new GameObject("Settings").AddComponent<SettingsPanel>();
            SerializedFields.Set(panel, "SoundOffButton", soundOff);
            foreach (string button in new[] { "SoundOnButton", "MusicOnButton", "MusicOffButton" })
                SerializedFields.Set(panel, button, new GameObject(button));
        });
        AudioController.RegisterSource(src, false);
        EngineLoop.Step();
        Assert.False(src.mute);
        Assert.False(soundOff.activeSelf);

        panel.SwitchSound();
        Assert.True(src.mute);
        Assert.Equal(0f, AudioController.SoundVolume);
        Assert.Equal(0f, StaticData.PD.Sound);
        Assert.True(soundOff.activeSelf);
        StaticData.SavePlayerData();
        StaticData.LoadPlayerData();
        Assert.Equal(0f, StaticData.PD.Sound);
        Assert.True(src.mute);

        panel.SwitchSound();
        Assert.False(src.mute);
        Assert.Equal(1f, StaticData.PD.Sound);
        Assert.False(soundOff.activeSelf);
    }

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
