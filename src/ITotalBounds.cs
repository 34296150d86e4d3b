using UnityEngine;

/// <summary>
/// World bounds of a whole object, all its parts together.
/// </summary>
public interface ITotalBounds
{
    Bounds Bounds { get; }
}
