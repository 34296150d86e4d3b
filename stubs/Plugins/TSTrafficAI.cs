// Stand-in for the traffic system asset's car AI TSTrafficAI (third-party); not its code: the car moves straight to its next target point at its speed limit, and stops while its player sensor touches the player.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a car straight at its next target point, facing it (by its body's velocity, or by its
/// transform without a moving body): in Traffic mode the next point of its lane (see TSNavigation;
/// it waits at the lane's end and at points others hold), in GoTarget the
/// target (or NextTarget), in Chaser and PoliceBlock the chase target, stopping chaseDistance
/// short of it. None and FollowPath stand still, and so does a car whose player sensor touches the
/// player. Speeds are in km/h.
/// </summary>
public class TSTrafficAI : MonoBehaviour
{
    public enum AIMode
    {
        None,
        Traffic,
        GoTarget,
        FollowPath,
        Chaser,
        PoliceBlock,
    }

    /// <summary>
    /// A speed to brake to ahead; the stand-in only keeps the list.
    /// </summary>
    public class TSBrakeSpeeds
    {
    }

    public Collider playerSensor;
    /// <summary>Length of the car in metres.</summary>
    public float carDepth = 4.5f;
    public float maxSpeed = 60f;
    public float chaseDistance = 6f;

    [NonSerialized]
    public AIMode behaviorSelector;
    [NonSerialized]
    public Rigidbody Rigid;
    [NonSerialized]
    public TSNavigation NavigateToWaypoints;
    /// <summary>The input the spawners hand to the car's controller.</summary>
    [NonSerialized]
    public CarInputOutputData CarIOData;
    [NonSerialized]
    public List<TSBrakeSpeeds> brakeSpeeds = new List<TSBrakeSpeeds>();
    [NonSerialized]
    public TSLaneConnector currentConnector;
    [NonSerialized]
    public int lane;
    [NonSerialized]
    public int previousWaypointCurve;
    [NonSerialized]
    public TSPoints currenPoint;
    [NonSerialized]
    public int nextPathIndex;
    [NonSerialized]
    public float segDistance;
    /// <summary>Spawners leave such a car in place however far it is.</summary>
    [NonSerialized]
    public bool forcedRespawn;
    [NonSerialized]
    public Vector3 NextTarget;

    private Transform target;
    private Transform chaseTarget;
    private bool moving;

    void Awake()
    {
        Rigid = GetComponent<Rigidbody>();
        NavigateToWaypoints = GetComponent<TSNavigation>();
    }

    void Update()
    {
        Vector3 goal;
        float limit = maxSpeed;
        if (PlayerAhead() || !NextGoal(out goal, ref limit) || limit <= 0f)
        {
            Halt();
            return;
        }

        Vector3 pos = transform.position;
        Vector3 dir = goal - pos;
        Vector3 flat = new Vector3(dir.x, 0f, dir.z);
        if (flat.sqrMagnitude > 0.0001f)
            transform.rotation = Quaternion.LookRotation(flat);
        moving = true;
        float speed = limit / 3.6f;
        // The body moves by its velocity in the fixed step, never past the point.
        if (Rigid != null && !Rigid.isKinematic)
            Rigid.velocity = flat.normalized * Mathf.Min(speed, flat.magnitude / Time.deltaTime) + new Vector3(0f, Rigid.velocity.y, 0f);
        else
            transform.position = Vector3.MoveTowards(pos, goal, speed * Time.deltaTime);
    }

    /// <summary>
    /// The player, or what the player is tagged on, inside the sensor.
    /// </summary>
    private bool PlayerAhead()
    {
        if (playerSensor == null || !playerSensor.enabled || !playerSensor.gameObject.activeInHierarchy)
            return false;
        Bounds b = playerSensor.bounds;
        foreach (Collider c in Physics.OverlapBox(b.center, b.extents))
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.CompareTag("Player"))
                    return true;
        return false;
    }

    private bool NextGoal(out Vector3 goal, ref float limit)
    {
        Vector3 pos = transform.position;
        goal = pos;
        switch (behaviorSelector)
        {
            case AIMode.Traffic:
                if (NavigateToWaypoints == null)
                    return false;
                if (NavigateToWaypoints.currentMaxSpeed > 0f)
                    limit = Mathf.Min(limit, NavigateToWaypoints.currentMaxSpeed);
                return NavigateToWaypoints.NextPoint(pos, out goal);
            case AIMode.GoTarget:
                goal = target != null ? target.position : NextTarget;
                return (goal - pos).sqrMagnitude > 0.25f;
            case AIMode.Chaser:
            case AIMode.PoliceBlock:
                if (chaseTarget == null)
                    return false;
                goal = chaseTarget.position;
                return (goal - pos).sqrMagnitude > chaseDistance * chaseDistance;
            default:
                return false;
        }
    }

    private void Halt()
    {
        if (!moving)
            return;
        moving = false;
        if (Rigid != null)
            Rigid.velocity = Vector3.zero;
    }

    public void SetMode(AIMode mode)
    {
        behaviorSelector = mode;
    }

    public AIMode GetMode()
    {
        return behaviorSelector;
    }

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void SetChaseTarget(Transform newTarget)
    {
        chaseTarget = newTarget;
    }

    public void SetChaseTarget(GameObject newTarget)
    {
        chaseTarget = newTarget != null ? newTarget.transform : null;
    }

    /// <summary>
    /// Picks the route up again from the waypoint nearest the car.
    /// </summary>
    public void ResetPath()
    {
        if (NavigateToWaypoints != null)
            NavigateToWaypoints.SnapToNearest(transform.position);
    }

    public void SetMaxSpeed(float speed)
    {
        maxSpeed = speed;
    }

    /// <summary>
    /// Turns the AI on or off with its car: a car whose AI is off is out of the world (pooled).
    /// </summary>
    public void Enable(bool state)
    {
        enabled = state;
        gameObject.SetActive(state);
    }

    /// <summary>
    /// The driver is gone: the car stops for good.
    /// </summary>
    public void TurnOff()
    {
        behaviorSelector = AIMode.None;
        Halt();
        enabled = false;
    }
}
