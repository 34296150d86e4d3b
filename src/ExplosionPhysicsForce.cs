using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pushes every rigidbody within radius away from this object with an impulse of explosionForce,
/// once on the first Update after each enable.
/// </summary>
public class ExplosionPhysicsForce : MonoBehaviour
{
    public float explosionForce = 10f;
    public float radius = 5f;

    private bool m_Pending;

    private void OnEnable()
    {
        m_Pending = true;
    }

    private void Update()
    {
        if (!m_Pending)
            return;

        m_Pending = false;
        Vector3 center = transform.position;
        Collider[] cols = Physics.OverlapSphere(center, radius);
        var pushed = new HashSet<Rigidbody>();
        for (int i = 0; i < cols.Length; i++)
        {
            Rigidbody rb = cols[i].attachedRigidbody;
            if (rb != null && pushed.Add(rb))
                rb.AddForce((rb.position - center).normalized * explosionForce, ForceMode.Impulse);
        }
    }
}
