using UnityEngine;

/// <summary>
/// Attachment points of a body, by inventory slot.
/// </summary>
public interface IAnchor
{
    Transform GetAnchor(int slot);
}
