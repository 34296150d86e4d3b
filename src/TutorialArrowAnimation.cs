/*
 * Moves the object back and forth in local space between its enable-time position plus m_Offset
 * and minus m_Offset. The motion is paced by unscaled time and shaped by m_Curve, and a zero
 * offset starts no motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrilaVan;

public class TutorialArrowAnimation : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve m_Curve;
    [SerializeField]
    private Vector2 m_Offset;
    [SerializeField]
    private float m_Speed = 1f;

    private Transform m_Tf;

    private Coroutine m_Coroutine;

    private void Awake()
    {
        m_Tf = transform;
    }

    void OnEnable()
    {
        if(m_Offset != TransUtil.V2Zero)
            m_Coroutine = StartCoroutine(Shifting());
    }

    void OnDisable()
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
        }
    }

    IEnumerator Shifting()
    {
        float sign = 1;
        // timer starts at 0.5, so the motion begins mid-cycle. For example, with m_Offset (0, 1)
        // the object moves between y + 1 and y - 1 around its enable-time position.
        float timer = 0.5f;
        Vector3 start = m_Tf.localPosition;
        Vector3 end = m_Tf.localPosition;
        start.x += m_Offset.x;
        start.y += m_Offset.y;
        end.x -= m_Offset.x;
        end.y -= m_Offset.y;

        while (true)
        {
            timer += TimeManager.UnscaledDeltaTime * m_Speed * sign;

            if (timer > 1)
            {
                timer = 1;
                sign = -1;
            }
            if (timer < 0)
            {
                timer = 0;
                sign = 1;
            }

            m_Tf.localPosition = Vector3.Lerp(start, end, m_Curve.Evaluate(timer));

            yield return null;
        }
    }
}
