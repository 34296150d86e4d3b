/*
 * Swings the object's local X rotation back and forth between -maxAngle and +maxAngle, shaped by
 * the curve, while keeping the other Euler angles read in Awake. Enabling restarts the swing at
 * -maxAngle, and disabling sets the X angle back to zero.
 */
using UnityEngine;

public class AnimateSwing : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve curve;
    [SerializeField]
    private float maxAngle = 10;
    [SerializeField]
    private float speed = 2;
    private Transform tf;
    private Vector3 rot;
    private float timer;
    private float sign = 1;

    void Awake()
    {
        tf = transform;
        rot = tf.localRotation.eulerAngles;
    }

    void OnEnable()
    {
        timer = 0;
        sign = 1;
        rot.x = -maxAngle;
        tf.localRotation = Quaternion.Euler(rot);
    }

    void OnDisable()
    {
        rot.x = 0f;
        tf.localRotation = Quaternion.Euler(rot);
    }

    void Update()
    {
        // timer moves between 0 and 1 and reverses at each end. With speed 2, each half swing
        // takes 0.5 units of TimeManager time.
        timer += TimeManager.TimeDeltaTime * speed * sign;
        if(sign > 0 && timer >= 1)
        {
            timer = 1;
            sign *= -1;
        }
        if(sign < 0 && timer <= 0)
        {
            timer = 0;
            sign *= -1;
        }

        rot.x = Mathf.Lerp(-maxAngle, maxAngle, curve.Evaluate(timer));
        tf.localRotation = Quaternion.Euler(rot);
    }
}
