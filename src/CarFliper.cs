/*
 * Watches a car's Rigidbody and raises OnFall once it has stayed still and tipped over for
 * actionDelay seconds, then restarts the countdown. Assigning Target enables or disables the
 * component and caches the Transform that Update and Flip read. Flip sets the car upright, and
 * Kill applies a very large damage through IDamageReceiver.
 */
using UnityEngine;
using UnityEngine.Events;

public class CarFliper : MonoBehaviour
{
    [SerializeField]
    Rigidbody thisRB;

    public Rigidbody Target
    {
        get { return thisRB; }
        set
        {
            thisRB = value;
            if (thisRB != null)
            {
                enabled = true;
                targRB = thisRB.transform;
            }
            else
            {
                enabled = false;
                targRB = null;
            }
        }
    }

    Transform targRB;

    [SerializeField]
    float actionDelay = 5;

    float timer;

    public UnityEvent OnFall;

    [SerializeField]
    bool GetInChildrenIfNull = true;

    void OnEnable()
    {
        timer = actionDelay;
        // Going through Target finds a child Rigidbody, and disables this component when none is
        // found.
        if (GetInChildrenIfNull && thisRB == null) Target = GetComponentInChildren<Rigidbody>();
        else if (thisRB != null && targRB == null) targRB = thisRB.transform;
    }

    void Update()
    {
        if (thisRB == null)
        {
            enabled = false;
            return;
        }
        // A speed under about 0.32 (squared 0.1) and an up vector more than 60 degrees off world
        // up count as fallen.
        if (thisRB.velocity.sqrMagnitude < 0.1f && Vector3.Dot(targRB.up, Vector3.up) < 0.5f)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = actionDelay;
                if (OnFall != null) OnFall.Invoke();

            }
        }
        else if (timer < actionDelay) timer = actionDelay;
    }

    /// <summary>
    /// Поставить машину на колёса. 
    /// Пытается устанавливать на колёса в направлении своего forward,
    /// если machine почти полностью повернута вертикально или перевёрнута(машины колёсами влево-вправо) - 
    /// устанавливает в направлении противоположном up
    /// </summary>
    public void Flip()
    {
        // When forward is within about 25 degrees of vertical, its horizontal part is too small to
        // aim by, so the car faces opposite its up vector instead.
        if (Vector3.Dot(targRB.forward, Vector3.up) < 0.9f && Vector3.Dot(targRB.forward, Vector3.up) > -0.9f)
            targRB.rotation = Quaternion.LookRotation(new Vector3(targRB.forward.x, 0, targRB.forward.z), Vector3.up);
        else
            targRB.rotation = Quaternion.LookRotation(new Vector3(-targRB.up.x, 0, -targRB.up.z), Vector3.up);
    }

    public void Kill()
    {
        var idmg = GetComponent<IDamageReceiver>();
        if (idmg != null)
        {
            idmg.SetDamage(9999999f);
        }
    }

}
