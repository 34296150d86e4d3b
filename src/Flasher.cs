/*
 * Switches a vehicle flasher between on and off: the material swap, the audio and the map marker
 * all follow ActiveFlasher. InitSource registers the audio source with AudioController during
 * setup and releases it during teardown.
 */
using System;
using UnityEngine;

[Serializable]
public class Flasher
{
    public MeshRenderer Mesh;
    public bool IsActive = false;
    public Material Default;
    public Material Active;

    public AudioSource Source;
    /// <summary>
    /// -1 until registered; it is passed by ref to UnRegisterSource, which receives the stored
    /// registration id.
    /// </summary>
    private int id = -1;

    public GameMaps.MappedObject MapObj;


    public void InitSource(bool state)
    {
        if (Source != null)
        {
            if (state)
            {
                id = AudioController.RegisterSource(Source, false);
            }
            else
            {
                AudioController.UnRegisterSource(ref id);
            }
        }
    }

    public void ActiveFlasher(bool active)
    {
        IsActive = active;

        if (Mesh != null)
        {
            Mesh.material = active ? Active : Default;
        }

        if (Source != null)
        {
            if (active)
            {
                // Play and Stop are guarded by isPlaying, so repeated calls neither restart the
                // sound nor stop an idle one.
                if (!Source.isPlaying)
                {
                    Source.Play();
                }
            }
            else
            {
                if (Source.isPlaying)
                {
                    Source.Stop();
                }
            }
        }
        // The map marker is enabled only while the flasher is active.
        if (MapObj != null)
        {
            if (active)
            {
                if (!MapObj.enabled)
                    MapObj.enabled = true;
            }
            else
            {
                if (MapObj.enabled)
                    MapObj.enabled = false;
            }
        }
    }
}
