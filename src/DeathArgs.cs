using System;

/// <summary>
/// Death event payload; DeathInfo is the damage that killed (Owner null for a kill by no one).
/// </summary>
public class DeathArgs : EventArgs
{
    public DamageArgs DeathInfo;
}
