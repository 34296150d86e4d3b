using UnityEngine;

/// <summary>
/// A point that stands on a Transform, such as a weapon's aim point.
/// </summary>
public interface ITransform : IPoint<Transform>
{
}
