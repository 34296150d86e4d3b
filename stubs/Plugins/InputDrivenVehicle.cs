// Stand-in only: the driving shared by the stand-ins for the third-party vehicle controllers GtaStyleCarController and RMCRealisticMotorcycleController; not the assets' code.
using UnityEngine;

/// <summary>
/// Moves the vehicle by the input it is given: gas drives it along transform.forward towards
/// gasInput times maxSpeed, brake slows it, steer turns it while it moves. The gear changes to
/// reverse only at a standstill with the gas held back. There are no forces: while the input drives
/// the vehicle its Rigidbody's velocity is set, which the physics step applies (a vehicle with no
/// moving body has its transform moved).
/// </summary>
public abstract class InputDrivenVehicle : MonoBehaviour, ILinkToController<CarInputOutputData>
{
    /// <summary>km/h at full gas.</summary>
    public float maxSpeed = 120f;
    /// <summary>m/s² at full gas.</summary>
    public float acceleration = 8f;
    /// <summary>m/s² lost each second with no gas and no brake.</summary>
    public float rollingDeceleration = 2f;
    /// <summary>Degrees a second at full lock, once moving at 5 m/s or faster.</summary>
    public float turnSpeed = 60f;
    public GameObject chassis;
    public MeshFilter deformableMeshFilter;

    protected CarInputOutputData io;
    /// <summary>m/s along transform.forward, negative in reverse.</summary>
    protected float velocity;
    protected bool passIn;
    /// <summary>Still rolling after the input let go: the body's velocity follows it down to rest.</summary>
    private bool rolling;
    protected bool aiController = true;

    protected virtual bool Drivable { get { return true; } }
    /// <summary>m/s² at full brake.</summary>
    protected virtual float BrakeDeceleration { get { return 12f; } }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        bool drive = io.canControl && Drivable;
        float gas = drive ? Mathf.Clamp(io.gasInput, -1f, 1f) : 0f;
        float brake = drive ? Mathf.Clamp01(io.brakeInput) : 0f;
        float steer = drive ? Mathf.Clamp(io.steerInput, -1f, 1f) : 0f;

        if (gas != 0f && Mathf.Abs(velocity) < 0.05f)
            io.reverseGear = gas < 0f;

        if (brake > 0f)
            velocity = Mathf.MoveTowards(velocity, 0f, BrakeDeceleration * brake * dt);
        else if (gas != 0f && (gas < 0f) == io.reverseGear)
            velocity = Mathf.MoveTowards(velocity, gas * maxSpeed / 3.6f, acceleration * Mathf.Abs(gas) * dt);
        else
            velocity = Mathf.MoveTowards(velocity, 0f, rollingDeceleration * dt);

        if (velocity != 0f)
        {
            float grip = Mathf.Clamp01(Mathf.Abs(velocity) / 5f) * Mathf.Sign(velocity);
            transform.Rotate(0f, steer * turnSpeed * grip * dt, 0f);
        }

        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb == null || rb.isKinematic)
            transform.position += transform.forward * (velocity * dt);
        else if (io.canControl || rolling)
        {
            rb.velocity = transform.forward * velocity + new Vector3(0f, rb.velocity.y, 0f);
            rolling = velocity != 0f;
        }
    }

    protected void Stop()
    {
        velocity = 0f;
        Rigidbody rb = GetComponent<Rigidbody>();
        if (rb != null)
            rb.velocity = Vector3.zero;
    }

    public CarInputOutputData GetOutput()
    {
        CarInputOutputData output = io;
        output.speed = Mathf.Abs(velocity) * 3.6f;
        return output;
    }

    /// <summary>
    /// Nothing is deformed here, so a repair has nothing to undo.
    /// </summary>
    public void SetInput(CarInputOutputData input)
    {
        io.gasInput = input.gasInput;
        io.steerInput = input.steerInput;
        io.brakeInput = input.brakeInput;
        io.reverseGear = input.reverseGear;
    }

    public void Reset1(bool canControl)
    {
        Reset1(canControl, false);
    }

    public void Reset1(bool canControl, bool keepSpeed)
    {
        io.canControl = canControl;
        if (!keepSpeed)
            Stop();
    }

    public void ResetInput()
    {
        io.gasInput = io.steerInput = io.brakeInput = 0f;
    }

    public void SetAIController(bool ai)
    {
        aiController = ai;
    }

    public virtual void BigCrash()
    {
        Stop();
    }

    public virtual bool GetFall()
    {
        return false;
    }

    public virtual void SetFall(bool fall)
    {
    }

    public virtual void AlignMoto()
    {
    }

    public GameObject GetChassis()
    {
        return chassis != null ? chassis : gameObject;
    }

    public void SetPassIn(bool passIn)
    {
        this.passIn = passIn;
    }

    public MeshFilter GetDeformableMeshFilter()
    {
        return deformableMeshFilter != null ? deformableMeshFilter : GetComponentInChildren<MeshFilter>();
    }

    public virtual bool IsCarRiding()
    {
        return passIn;
    }
}
