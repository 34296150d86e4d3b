using UnityEngine;

/// <summary>
/// Where and how fast a thrown projectile would leave the weapon, for drawing its arc; need is
/// false when no arc should be drawn.
/// </summary>
public class TraceArgs
{
    public Vector3 pos;
    public Vector3 dir;
    public float vel;
    public bool need;
}
