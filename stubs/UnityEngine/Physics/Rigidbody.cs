// Stand-in for the Unity engine: Rigidbody state, Collision and contact data. Physics moves the bodies each fixed step. Not Unity's code.
namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeRotationZ = 64, FreezeRotation = 112 }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // A force changes the velocity, which the fixed step applies.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { if (!isKinematic) velocity += Change(force, mode); }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass here; Unity scales it by the inertia tensor.
            if (!isKinematic) angularVelocity += Change(new Vector3(x, y, z), mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode) => mode switch
        {
            ForceMode.VelocityChange => f,
            ForceMode.Impulse => f / mass,
            ForceMode.Acceleration => f * Time.fixedDeltaTime,
            _ => f / mass * Time.fixedDeltaTime,
        };

        // At rest (no motion) counts as asleep.
        public bool IsSleeping() => velocity.sqrMagnitude < 1e-6f && angularVelocity.sqrMagnitude < 1e-6f;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject != null ? gameObject.transform : null;
        public Vector3 relativeVelocity { get; internal set; }
        public Vector3 impulse { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }
}
