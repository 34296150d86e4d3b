/*
 * Turns the object's local rotation toward m_EndRotation over several frames when executed,
 * shaping progress with m_Curve, and then can disable its collider.
 */
using System.Collections;
using UnityEngine;

public class RotatingObjectExecutable : Executable
{
    private Transform m_Tf;

    [SerializeField]
    private Vector3 m_EndRotation;

    [SerializeField]
    private float m_Speed = 1f;

    [SerializeField]
    private AnimationCurve m_Curve;

    [SerializeField]
    private bool m_DisableColliderOnEnd;
    
    private void Awake()
    {
        m_Tf = transform;
    }

    public override void Execute()
    {
        StartCoroutine(Falling());
    }

    private IEnumerator Falling()
    {
        var timer = 0f;
        var start = m_Tf.localRotation;
        var end = Quaternion.Euler(m_EndRotation);
        while (timer < 1f)
        {
            // Progress grows by TimeManager.TimeDeltaTime times m_Speed, so an m_Speed of 0.5
            // takes about 2 units of accumulated delta time; m_Speed must be positive for the loop
            // to finish.
            timer += TimeManager.TimeDeltaTime * m_Speed;
            if (timer > 1f)
            {
                // Clamping makes the last frame evaluate the curve at exactly 1.
                timer = 1f;
            }
            m_Tf.localRotation = Quaternion.Lerp(start, end, m_Curve.Evaluate(timer));
            yield return null;
        }

        if (m_DisableColliderOnEnd)
        {
            var col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }
}
