/*
 * Spreads NavMesh path calculations over frames. Callers enqueue requests with QueuePath, and
 * Update computes up to m_CountCalc paths per frame from the front of the queue and assigns them
 * to their agents. One instance is kept in the static I, and later copies remove themselves in
 * Awake. Requests are keyed by ID, so a repeated ID updates the pending request instead of adding
 * another.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

// Official name: NavMeshPathKOSTYL
public class NavMeshPathKOSTYL : MonoBehaviour
{
    public static NavMeshPathKOSTYL I;

    private List<NavMeshPathKOSTYL.QueuePaths> m_Queue = new List<NavMeshPathKOSTYL.QueuePaths>(20);

    private int m_CountCalc = 1;

    private void Awake()
    {
        if (NavMeshPathKOSTYL.I == null)
        {
            NavMeshPathKOSTYL.I = this;
        }
        else
        {
            // Destroys only this component, not its GameObject.
            UnityEngine.Object.Destroy(this);
        }
    }

    public void QueuePath(NavMeshAgent _agent, Transform _start, Vector3 _end, int _id)
    {
        NavMeshHit navMeshHit;
        // Snaps the destination to the nearest NavMesh point within 10 units; if none is found,
        // the original point is kept.
        if (NavMesh.SamplePosition(_end, out navMeshHit, 10f, NavMesh.AllAreas))
        {
            _end = navMeshHit.position;
        }
        // A matching ID keeps its original agent and its place in the queue; only Start and End
        // are replaced.
        for (int i = this.m_Queue.Count - 1; i >= 0; i--)
        {
            if (this.m_Queue[i].ID == _id)
            {
                this.m_Queue[i].Start = _start;
                this.m_Queue[i].End = _end;
                return;
            }
        }
        NavMeshPathKOSTYL.QueuePaths item = new NavMeshPathKOSTYL.QueuePaths(_agent, _start, _end, _id);
        this.m_Queue.Add(item);
    }

    private void Update()
    {
        for (int i = 0; i < this.m_CountCalc; i++)
        {
            if (this.m_Queue.Count == 0)
            {
                return;
            }
            NavMeshPathKOSTYL.QueuePaths queuePaths = this.m_Queue[0];
            // Entries whose agent or start transform has been destroyed are dropped, and i is
            // decremented so they don't use up the per-frame budget.
            if (queuePaths.Agent == null || queuePaths.Start == null)
            {
                this.m_Queue.RemoveAt(0);
                i--;
            }
            else
            {
                // While the front agent crosses an off-mesh link, the whole queue waits until a
                // later frame.
                if (queuePaths.Agent.isOnOffMeshLink)
                {
                    return;
                }
                NavMeshPath navMeshPath = new NavMeshPath();
                // Start is read from the transform now, not when queued, so the path begins at its
                // current position.
                NavMesh.CalculatePath(queuePaths.Start.position, queuePaths.End, NavMesh.AllAreas, navMeshPath);
                // An agent off the NavMesh gets no path, but its entry is still removed.
                if (queuePaths.Agent.isOnNavMesh)
                {
                    queuePaths.Agent.SetPath(navMeshPath);
                }
                this.m_Queue.RemoveAt(0);
            }
        }
    }

    public class QueuePaths
    {
        public QueuePaths(NavMeshAgent _agent, Transform _start, Vector3 _end, int _id)
        {
            this.Agent = _agent;
            this.Start = _start;
            this.End = _end;
            this.ID = _id;
        }

        public NavMeshAgent Agent;

        public Transform Start;

        public Vector3 End;

        public int ID;
    }
}
