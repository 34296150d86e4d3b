/*
 * Base component that polls for an aim target at a fixed interval and reports it to an
 * IAimTargetDependency; subclasses do the actual search in SetTarget. A private Dummy stands in
 * whenever no dependency is given, so callers never need a null check.
 */
using UnityEngine;

public class GetTarget : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    protected PhysicsCastData m_AimCastOptions;

    protected IAimTargetDependency targetDependency;

    protected CastHitsInfo m_AimCast = new CastHitsInfo(-1);

    private float curTimer;

    [SerializeField]
    private float frequencyCheck = 0.5f;
    [SerializeField]
    private float maxCheckDistance = 1000;
    [SerializeField]
    private float minMaxCheckDistance = .1f;

    private Dummy dummyTargetDependency = new Dummy();

    public IAimTargetDependency TargetDependency
    {
        get { return targetDependency; }
        set
        {
            targetDependency = value == null ? dummyTargetDependency : value;
        }
    }

    public float FrequencyCheck
    {
        get { return frequencyCheck; }
        set 
        { 
            // Negative intervals are stored as 0.
            frequencyCheck = value < 0
                ? 0
                : value;
        }
    }

    public float MaxCheckDistance
    {
        get { return maxCheckDistance; }
        // Values below minMaxCheckDistance are raised to it.
        set { maxCheckDistance = value < minMaxCheckDistance ? minMaxCheckDistance : value; }
    }

    public Transform Target
    {
        get { return target; }
        // A null value falls back to this object's own transform.
        set { target = value == null ? transform : value; }
    }

    protected virtual void SetTarget() { }

    private void Awake()
    {
        targetDependency = dummyTargetDependency;
        if (target == null)
        {
            target = transform;
        }
    }

    /// <summary>
    /// curTimer starts at 0, so the first frame searches at once. With FrequencyCheck at 0, the
    /// timer is reset to 0 after each search, so a search runs every frame.
    /// </summary>
    void Update()
    {
        if (curTimer <= 0)
        {
            SetTarget();
            curTimer = frequencyCheck;
        }
        else
        {
            curTimer -= TimeManager.TimeDeltaTime;
        }
    }

    class Dummy : IAimTargetDependency
    {
        void ITargetDependency<TargetInfo>.SetTarget(TargetInfo target)
        {
        }
    }

}
