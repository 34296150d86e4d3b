/*
 * Returns the object from obj to its latest checkpoint when it has tipped over and come to rest.
 * Update is paced by DontRepeat. On a tick, if the object's up axis is more than 30 degrees from
 * world up and its rigidbody is almost still, it is placed one unit above the checkpoint with the
 * checkpoint's rotation.
 */
using UnityEngine;
using PrilaVan;

namespace Tutorial
{
    public class Respawn : MonoBehaviour
    {
        [SerializeField]
        private IObjectForWaypoint obj;

        private Transform checkPoint;

        private Rigidbody m_RB;
        private Transform m_TF;

        private MasterTimer DontRepeat = new MasterTimer(1f, 1f, 1f);
        private bool init;

        private void Init()
        {
            if (init)
                return;

            GameObject _go = obj.Get();
            m_TF = _go.transform;
            m_RB = _go.GetComponentInChildren<Rigidbody>(true);

            init = true;
        }

        private void Start()
        {
            Init();
        }

        public void CheckPointAchived(Transform newCheckpoint)
        {
            checkPoint = newCheckpoint;
        }

        public void RespawnOnPoint(Transform point)
        {
            // Before any checkpoint is reached, this component's own transform is used as the
            // respawn point.
            if (point == null)
                point = transform;

            Vector3 pos = point.position;
            pos.y++;
            m_TF.position = pos;
            m_TF.rotation = point.rotation;
        }

        void Update()
        {
            if (DontRepeat.ImprovedTick() && Mathf.Abs(Vector3.Angle(m_TF.up, Vector3.up)) > 30f)
            {
                // A sqrMagnitude of 0.01 or less means a speed of at most 0.1 units per second.
                if (m_RB.velocity.sqrMagnitude <= 0.01f)
                {                    
                    RespawnOnPoint(checkPoint);
                }
            }
        }
    }
}
