using System;

/// <summary>
/// Death events of a unit; AfterDeath's sender is the unit's life component.
/// </summary>
public interface ILifeEvents
{
    event Action EmptyDeath;
    event EventHandler<DeathArgs> AfterDeath;
}
