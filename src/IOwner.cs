using UnityEngine;

/// <summary>
/// Who holds weapons and is credited with the damage they deal.
/// </summary>
public interface IOwner
{
    GameObject GameObj { get; }
    IAnchor Anchor { get; }
}
