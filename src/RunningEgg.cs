/*
 * Makes an object flee once the player comes within DistanceToRun. It triggers the Go animation
 * and calls Burn on McDrop, and after 0.7 s sends the NavMeshAgent to a point away from the
 * player. Every 0.25 s of TimeManager time it checks for arrival. On arrival it disables itself,
 * tips its first child over, then stops the agent.
 */
using UnityEngine;
using System.Collections;

public class RunningEgg : MonoBehaviour
{
    private Transform tf;
    private Transform tfChild;
    private Animator anim;
    private UnityEngine.AI.NavMeshAgent agent;

    public float DistanceToRun = 5;
    private float sqrDist;

    private float timerDist = 0;
    private float timeDist = .25f;

    private int animTrigger;

    private bool run;

    private Vector3 target;

    McDrop dropScr;

    private void Awake()
    {
        tf = transform;
        tfChild = tf.GetChild(0);
        dropScr = GetComponent<McDrop>();
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        animTrigger = Animator.StringToHash("Go");
        sqrDist = DistanceToRun * DistanceToRun;
    }

    private void Update()
    {
        if(!run)
        {
            Vector3 oP = tf.position;
            Vector3 pP = Player.CurrentPosition;
            // Compares squared distances with sqrDist to avoid a square root. run then stays true,
            // so this fires once.
            if ((oP.x - pP.x) * (oP.x - pP.x) + (oP.y - pP.y) * (oP.y - pP.y) + (oP.z - pP.z) * (oP.z - pP.z) < sqrDist)
            {
                StartCoroutine(DefferedStartRun());
                dropScr.Burn(false);
                dropScr.Burn(true);
                run = true;
            }
        }
        else
        {
            timerDist += TimeManager.TimeDeltaTime;
            if (timerDist >= timeDist)
            {
                timerDist = 0;
                // 0.75 is a squared distance, about 0.87 units.
                if ((target - tf.position).sqrMagnitude < .75f)
                {
                    // Disabling stops Update but not the coroutine started next.
                    enabled = false;
                    StartCoroutine(Overturn());
                }
            }
        }
    }

    IEnumerator DefferedStartRun()
    {
        anim.SetTrigger(animTrigger);
        yield return new WaitForSeconds(.7f);
        // Example: egg at the origin, player at (3,0,4) and factor 1.2 give (-3.6,0,-4.8). x and z
        // then get up to ±11 added before the egg's position is added back.
        target = (tf.position - Player.CurrentPosition) * Random.Range(1f, 1.5f);
        float t = 11;
        target.x += Random.Range(-t, t);
        target.z += Random.Range(-t, t);
        target += tf.position;

        Debug.DrawLine(target, target + TransUtil.V3Up * 5, Color.yellow, 10);
        agent.SetDestination(target);
    }

    IEnumerator Overturn()
    {
        bool loop = true;
        float timer = 0;
        Quaternion oldRot = Quaternion.identity;
        Quaternion newRot = Quaternion.Euler(new Vector3(90, 0, 0));
        do
        {
            // The factor 4 makes the turn to 90 degrees about x last 0.25 s; it starts from
            // identity, not the child's current rotation.
            timer += TimeManager.TimeDeltaTime * 4;
            if (timer >= 1)
            {
                timer = 1;
                loop = false;
            }
            tfChild.localRotation = Quaternion.Lerp(oldRot, newRot, timer);
            yield return null;
        } while (loop);
        agent.isStopped = true;
    }
}
