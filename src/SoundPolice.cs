/*
 * Plays an AudioSource while the police crime level is above zero, driven by the Change event of
 * the ControllerMiscPolice given through Misc. The source is registered with AudioController in
 * Start and unregistered when the object is destroyed.
 */
using UnityEngine;

public class SoundPolice : MonoBehaviour
{
    private ControllerMiscPolice misc;

    [SerializeField] private AudioSource source;
    private int id = -1;

    /// <summary>
    /// Must be set before Start or OnEnable for OnChange to be subscribed.
    /// </summary>
    public ControllerMiscPolice Misc { set { misc = value; } }

    void Start()
    {
        if (source == null)
        {
            return;
        }

        // id stays -1 when no source is assigned, since Start returns before registering.
        id = AudioController.RegisterSource(source);

        if (misc != null)
        {
            misc.Change += OnChange;
        }
    }

    void OnDestroy()
    {
        AudioController.UnRegisterSource(ref id);
    }

    void OnEnable()
    {
        if (misc != null && source != null)
        {
            misc.Change += OnChange;
        }
    }
    void OnDisable()
    {
        if (misc != null && misc.gameObject != null)
        {
            misc.Change -= OnChange;
        }
    }

    private void OnChange(object sender, PoliceMiscEventArgs args)
    {
        // Events that carry no level change are ignored.
        if (args.ChangeLevel)
        {
            if (args.CrimeLevel > 0)
            {
                if (!source.isPlaying)
                {
                    source.Play();
                }
            }
            else
            {
                if (source.isPlaying)
                {
                    source.Stop();
                }
            }
        }
    }
}
