/*
 * Plays a one-shot particle effect each time its object is enabled and, once every particle
 * including those of child systems has died, either deactivates or destroys the GameObject. A
 * system set to loop makes this component remove itself, so it never acts on looping effects.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class AutoDeactiveOrDestroyParticleSystem : MonoBehaviour
{
    
    GameObject      selfGo;
    ParticleSystem  ps;
    float           timer;
    [Header("НЕ ИСПОЛЬЗОВАТЬ ДЛЯ ЗАЦИКЛЕННЫХ. АВТО УСТАНОВКА PLAY ON AWAKE")]
    public bool     OnlyDeactivate = true;

    public void SetActive(bool state)
    {
        // Activating an object that is already active restarts the effect, because SetActive(true)
        // on an active object does not enable it again.
        if (selfGo.activeSelf && state)
        {
            ps.Stop(true);
            ps.Play(true);
        }
        else
        {
            selfGo.SetActive(state);
        }
    }

    void Awake()
    {
        selfGo = gameObject;
        ps = selfGo.GetComponent<ParticleSystem>();
        if (ps == null)
        {
            Destroy(this);
            return;
        }
        // Play on awake is forced so each activation starts the effect that Update then waits on.
        ps.playOnAwake = true;
        CheckLoop();
    }

    void CheckLoop()
    {
        if (ps.loop)
        {
            // Only this component is removed; the looping effect keeps running.
            Destroy(this);
        }
    }

    void OnEnable()
    {
        // The countdown starts from the playback time at enable, and IsAlive is checked only after
        // it runs out.
        timer = ps.time;
    }

    void Update()
    {
        if (timer <= 0)
        {
            if (!ps.IsAlive(true))
            {
                if (OnlyDeactivate)
                {
                    selfGo.SetActive(false);
                }
                else
                {
                    // Destroys the whole GameObject, not only this component.
                    Destroy(selfGo);
                }
            }
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }

}
