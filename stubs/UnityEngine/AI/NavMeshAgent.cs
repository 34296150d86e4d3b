// Stand-in for the Unity engine: NavMeshAgent, which walks straight along its path, speeding up to its speed by its acceleration (from rest, and at once to rest when stopped). Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        readonly List<Vector3> m_Corners = new List<Vector3>();
        Vector3 m_Pos;
        float m_Speed;
        bool m_UpdatePosition = true;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public bool hasPath => m_Corners.Count > 0;
        /// <summary>
        /// Always false here, since a path is set at once; in Unity it is true while a requested
        /// path is still being computed.
        /// </summary>
        public bool pathPending => false;
        public bool isOnOffMeshLink => false;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public Vector3 pathEndPosition => hasPath ? m_Corners[m_Corners.Count - 1] : nextPosition;
        public Vector3 destination { get => pathEndPosition; set => SetDestination(value); }

        // With updatePosition off the agent keeps its own simulated position.
        public bool updatePosition
        {
            get => m_UpdatePosition;
            set
            {
                if (m_UpdatePosition == value) return;
                if (value) transform.position = m_Pos; else m_Pos = transform.position;
                m_UpdatePosition = value;
            }
        }

        public Vector3 nextPosition
        {
            get => m_UpdatePosition ? transform.position : m_Pos;
            set { m_Pos = value; if (m_UpdatePosition) transform.position = value; }
        }

        public float remainingDistance
        {
            get
            {
                float d = 0f; Vector3 p = nextPosition;
                foreach (var c in m_Corners) { d += Vector3.Distance(p, c); p = c; }
                return d;
            }
        }

        public Vector3 desiredVelocity
        {
            get
            {
                if (!hasPath || isStopped || !isOnNavMesh || remainingDistance <= stoppingDistance) return Vector3.zero;
                Vector3 to = m_Corners[0] - nextPosition;
                return to.sqrMagnitude < 1e-12f ? Vector3.zero : to.normalized * speed;
            }
        }

        /// <summary>
        /// Stores the target as the only corner, so the agent heads straight at it; Unity plans a
        /// path over the navmesh instead.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_Corners.Clear(); m_Corners.Add(target);
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (!isOnNavMesh || path == null || path.corners.Length == 0) return false;
            m_Corners.Clear();
            for (int i = path.corners.Length > 1 ? 1 : 0; i < path.corners.Length; i++) m_Corners.Add(path.corners[i]);
            return true;
        }

        public void ResetPath() => m_Corners.Clear();

        /// <summary>
        /// Always succeeds here; Unity's Warp returns false when the agent cannot be placed on the
        /// navmesh.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            m_Pos = newPosition; transform.position = newPosition; m_Speed = 0f;
            return true;
        }

        private void OnEnable() => m_Pos = transform.position;

        private void OnDisable() { m_Corners.Clear(); m_Speed = 0f; }

        private void Update()
        {
            // An agent with no acceleration never gets going (the game uses this to plan only).
            if (!hasPath || isStopped || acceleration <= 0f) { m_Speed = 0f; return; }
            m_Speed = Mathf.Min(m_Speed + acceleration * Time.deltaTime, speed);
            Vector3 p = nextPosition, start = p;
            float step = Mathf.Min(m_Speed * Time.deltaTime, remainingDistance - stoppingDistance);
            while (step > 0f)
            {
                Vector3 to = m_Corners[0] - p; float d = to.magnitude;
                if (d > step) { p += to * (step / d); break; }
                p = m_Corners[0]; step -= d;
                if (m_Corners.Count == 1) break;
                m_Corners.RemoveAt(0);
            }
            nextPosition = p;
            Vector3 flat = p - start; flat.y = 0f;
            if (updateRotation && flat.sqrMagnitude > 1e-10f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
        }
    }
}
