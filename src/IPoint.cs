using UnityEngine;

/// <summary>
/// A point to aim or spawn from: its position and rotation, and the object that holds it.
/// </summary>
public interface IPoint<T>
{
    void GetInfo(out Vector3 pos, out Quaternion rot);
    T GetPoint();
}
