/*
 * Lets a looping particle effect run until looping is switched off, then deactivates its
 * GameObject once all its particles, child systems included, have died. Disabling the object
 * switches looping back on.
 */
using UnityEngine;

public class AutoDeactiveLoopParticleSystem : MonoBehaviour
{
    GameObject 		selfGo;
    ParticleSystem 	ps;
    float 			timer;
    bool			loop = true;

    void Awake()
    {
        selfGo = gameObject;
        ps = GetComponent<ParticleSystem>();
        if (ps == null)
        {
            // Without a ParticleSystem the whole GameObject is destroyed, not just this component.
            Destroy(gameObject);
        }
    }

    public bool Loop
    {
        set
        {
            if (loop != value)
            {
                loop = value;
                ps.loop = value;
            }
            if (value)
            {
                // Setting looping on, even when it already is on, reloads the countdown from the
                // current playback time.
                timer = ps.time;
            }
        }
    }

    void OnDisable()
    {
        loop = true;
        ps.loop = true;
        timer = ps.time;
    }

    void Update()
    {
        if (loop)
            return;
        // After looping is cleared, the timer counts down from the playback time last captured;
        // only when it reaches zero does IsAlive(true) decide whether to deactivate.
        if (timer <= 0)
        {
            if (!ps.IsAlive(true))
            {
                selfGo.SetActive(false);
            }
        }
        else
        {
            timer -= Time.deltaTime;
        }
    }
}
