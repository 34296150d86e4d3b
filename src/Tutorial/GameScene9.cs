/*
 * Runs a tutorial mission that ends when its trigger zone raises Enter. At start, each child of
 * m_Ents sinks 3 units after a random delay and is then destroyed. The cutscene control is
 * prepared for gameplay, and one frame later the free-look camera is pointed at m_ForLookAtCam.
 * While the mission is running, Update uses the inherited check timer to pace Check calls on the
 * current task.
 */
using PrilaVan;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class GameScene9 : IMission
    {
        [SerializeField]
        private Transform m_Ents;

        [SerializeField]
        private Transform m_ForLookAtCam;

        [SerializeField]
        private TriggerZone m_TriggerZone;

        private bool goToOld = false;

        private void Start()
        {
            InitScene();
        }

        private void InitScene()
        {
            if (m_Ents != null && m_Ents.childCount > 0)
            {
                for (int i = m_Ents.childCount - 1; i >= 0; i--)
                {
                    StartCoroutine(EntsDown(m_Ents.GetChild(i)));
                }
            }

            MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

            m_TriggerZone.Enter += EnterTrigger;

            StartCoroutine(FrameDelay());

            StartMission();
        }

        /// <summary>
        /// Waits 0.5 to just under 3.5 seconds, because NextDouble lies in [0,1). It then lowers
        /// the transform 3 units over 5 units of TimeManager time (speed 0.2) and destroys its
        /// object.
        /// </summary>
        private IEnumerator EntsDown(Transform _tf)
        {
            if (_tf == null)
            {
                yield break;
            }

            float timer = 0;
            float speed = 0.2f;

            Vector3 start = _tf.position;
            Vector3 end = start + new Vector3(0f, -3f, 0f);

            yield return new WaitForSeconds(0.5f + (float)MasterScript.rand.NextDouble() * 3.0f);

            do
            {
                timer += TimeManager.TimeDeltaTime * speed;

                if (timer > 1)
                    timer = 1;

                _tf.position = Vector3.Lerp(start, end, timer);

                yield return null;
            }
            while (timer < 1);

            Destroy(_tf.gameObject);
        }

        private IEnumerator FrameDelay()
        {
            // Defers the camera LookAt by one frame after InitScene runs.
            yield return null;
            FreeLookCam.I.LookAt(m_ForLookAtCam);
        }

        public bool Condition_GoToOld()
        {
            return goToOld;
        }

        private void EnterTrigger()
        {
            // Unsubscribes before ending, so further Enter events from the zone cannot call
            // CallEnd again.
            m_TriggerZone.Enter -= EnterTrigger;

            CallEnd(true);
        }

        private void Update()
        {
            if (IsMissionEnd)
                return;

            // A null m_CheckTimer turns off the periodic task checks. Otherwise the current target
            // is checked only on ticks of the timer.
            if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
            {
                var currentTask = GetCurrentTarget();
                if (currentTask != null)
                {
                    currentTask.Check(null);
                }
            }
        }
    }
}
