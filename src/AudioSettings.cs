/*
 * Keeps the audio controller's volumes in step with saved player data in both directions, applying
 * them on start, on enable and after each data load, and ticks the controller every frame.
 */
using UnityEngine;

[RequireComponent(typeof(AudioController))]
public class AudioSettings : MonoBehaviour 
{
	void Start () {
        SetVolume();
        AudioController.Pause(GameController.Paused);
    }
	
	void Update ()
	{
	    AudioController.ManualUpdate(TimeManager.TimeDeltaTime, TimeManager.UnscaledDeltaTime);
    }

    void OnEnable()
    {
        // Removing the handler first means a repeated enable never subscribes it twice.
        StaticData.EndLoadPD -= SetVolume;
        StaticData.EndLoadPD += SetVolume;
        AudioController.Change += OnChangeAudio;
        SetVolume();
    }
    void OnDisable()
    {
        StaticData.EndLoadPD -= SetVolume;
        AudioController.Change -= OnChangeAudio;
    }

    void SetVolume()=> AudioController.SetVolume(StaticData.PD.Music, StaticData.PD.Sound);
    
    void OnChangeAudio()
    {
        StaticData.PD.Sound = AudioController.SoundVolume;
        StaticData.PD.Music = AudioController.MusicVolume;
    }
}
