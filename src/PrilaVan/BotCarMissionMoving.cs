/*
 * Moves the object produced by m_Prefab in straight legs toward each waypoint target of the
 * mission. Once the preTimer MasterTimer ticks, every Update reads the current target. A new
 * target starts a leg from the current position, turns toward the leg's end and resets timer. The
 * first leg eases through curveFadeIn and the last through curveFadeOut; middle legs are linear.
 * Each frame the position is passed to the target's Check. With no target or no object left, the
 * component destroys itself.
 */
using UnityEngine;

namespace PrilaVan
{

    public class BotCarMissionMoving : IMission
    {
        [SerializeField] private AnimationCurve curveFadeIn, curveFadeOut;
        [SerializeField] private float preTimer;
        [SerializeField] private float speed = 1f;
        [SerializeField] private SpawnerForWaypoint m_Prefab;
        
        #region privates
        private DestinationData tfDestination = new DestinationData();
        private Transform tf;
        private MasterTimer mt;
        private int counter;
        private int count;
        private SimpleWaypoint prevTask;
        private Vector3 pos1, pos2;
        private float timer, curveRatio, lengthRatio;
        #endregion

        // Use this for initialization
        void Start()
        {
            tf = m_Prefab.Get().transform;
            mt = new MasterTimer(preTimer, preTimer, 1f);
            // counter starts at -1, so the first new target raises it to 0 and picks the fade-in
            // curve.
            counter = -1;
            count = m_Tasks.Count;

            StartMission();
        }

        void Update()
        {
            if (!mt.Tick()) return;

            SimpleWaypoint targetRef = GetCurrentTarget();

            if (targetRef == null || tf == null)
            {
                Destroy(this);
                return;
            }

            if (targetRef != prevTask)
            {
                prevTask = targetRef;
                timer = 0f;
                counter++;

                pos1 = tf.position;
                pos2 = targetRef.transform.position;

                tf.LookAt(pos2);

                // Example: on a 20-unit leg with speed 2, timer rises by 2 * (1/20) = 0.1 per
                // second of TimeManager time, so the leg takes 10 seconds.
                lengthRatio = 1f / (pos2 - pos1).magnitude;
            }

            timer += TimeManager.TimeDeltaTime * speed * lengthRatio;
            if (timer > 1f) timer = 1f;

            if (counter > 0 && counter < count - 1)
            {
                curveRatio = timer;
            }
            else if (counter == 0)
            {
                curveRatio = curveFadeIn.Evaluate(timer);
            }
            else if (counter == count - 1 && counter != 0)
            {
                curveRatio = curveFadeOut.Evaluate(timer);
            }
            tf.position = Vector3.Lerp(pos1, pos2, curveRatio);

            targetRef.Check(tfDestination.Set(tf.position));
        }
    }
}
