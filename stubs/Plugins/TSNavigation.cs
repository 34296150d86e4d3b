// Stand-in for the traffic system asset's car navigation TSNavigation (third-party); not its code: it keeps the lane, waypoint and reservation state its callers set and read, and leads the traffic AI point by point along its lane.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a traffic car is on its lane, and the points it holds reserved (oldest first).
/// </summary>
public class TSNavigation : MonoBehaviour
{
    public class TSReservedPoints
    {
        public TSPoints point;
        public TSLaneConnector connector;
    }

    [NonSerialized]
    public int myID;
    [NonSerialized]
    public TSLaneInfo[] lanes;
    [NonSerialized]
    public TSPoints[] waypoints;
    [NonSerialized]
    public TSPoints[] lastWaypoints;
    [NonSerialized]
    public int currentLane;
    [NonSerialized]
    public int currentWaypoint;
    [NonSerialized]
    public int currentWaypointOnCar;
    [NonSerialized]
    public int previousWaypointSteer;
    /// <summary>km/h, the lane's limit.</summary>
    [NonSerialized]
    public float currentMaxSpeed;
    [NonSerialized]
    public Queue<TSReservedPoints> reservedPoints = new Queue<TSReservedPoints>();

    private bool onLane;

    void Awake()
    {
        myID = GetInstanceID();
    }

    /// <summary>
    /// Called once the car is placed on currentLane: from now on it counts on that lane's
    /// occupation until UnreserveAll(true).
    /// </summary>
    public void SetDefault()
    {
        onLane = true;
    }

    /// <summary>
    /// Frees every point the car holds; with leaveLane the car's share (its depth plus a 3 m gap,
    /// as the spawners add it) also leaves the lane's occupation.
    /// </summary>
    public void UnreserveAll(bool leaveLane)
    {
        while (reservedPoints.Count > 0)
            Free(reservedPoints.Dequeue().point);

        if (leaveLane && onLane && lanes != null && currentLane >= 0 && currentLane < lanes.Length)
        {
            onLane = false;
            TSLaneInfo lane = lanes[currentLane];
            TSTrafficAI ai = GetComponent<TSTrafficAI>();
            if (lane.totalDistance != 0f && ai != null)
                lane.totalOcupation = Mathf.Max(0f, lane.totalOcupation - (ai.carDepth + 3f) / lane.totalDistance);
        }
    }

    /// <summary>
    /// The point the car drives to next: the current waypoint, or, once within half a metre of it,
    /// the one after it, which it reserves, keeping the points its length and a 3 m gap cover behind
    /// it (the oldest held point freed). False, and the car holds, at the lane's end or while the
    /// point is reserved by a traffic light or another car.
    /// </summary>
    internal bool NextPoint(Vector3 from, out Vector3 point)
    {
        point = from;
        if (waypoints == null || currentWaypoint < 0 || currentWaypoint >= waypoints.Length)
            return false;

        TSPoints p = waypoints[currentWaypoint];
        Vector3 to = p.point - from;
        if (to.x * to.x + to.z * to.z < 0.25f)
        {
            if (currentWaypoint + 1 >= waypoints.Length)
                return false;

            TSPoints next = waypoints[currentWaypoint + 1];
            if (HeldByOther(next))
                return false;
            currentWaypoint++;
            currentWaypointOnCar++;
            if (next.reservationID == 0)
            {
                next.reservationID = myID;
                next.carwhoReserved = this;
                reservedPoints.Enqueue(new TSReservedPoints { point = next });
            }
            TSTrafficAI ai = GetComponent<TSTrafficAI>();
            int held = 1 + (int)Math.Ceiling(((ai != null ? ai.carDepth : 0f) + 3f) / Mathf.Max(p.distanceToNextPoint, 0.5f));
            while (reservedPoints.Count > held)
                Free(reservedPoints.Dequeue().point);
            p = next;
        }
        else if (HeldByOther(p))
            return false;
        point = p.point;
        return true;
    }

    private bool HeldByOther(TSPoints p)
    {
        return p.reservationID != 0 && p.reservationID != myID;
    }

    /// <summary>
    /// Sets currentWaypoint to the waypoint nearest the given position.
    /// </summary>
    internal void SnapToNearest(Vector3 position)
    {
        if (waypoints == null)
            return;

        float best = float.MaxValue;
        for (int i = 0; i < waypoints.Length; i++)
        {
            float d = (waypoints[i].point - position).sqrMagnitude;
            if (d < best)
            {
                best = d;
                currentWaypoint = i;
            }
        }
    }

    /// <summary>
    /// A point held by a traffic light or another car keeps its holder.
    /// </summary>
    private void Free(TSPoints p)
    {
        if (p != null && p.reservationID == myID)
        {
            p.reservationID = 0;
            p.carwhoReserved = null;
        }
    }
}
