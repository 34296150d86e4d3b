using System;

/// <summary>
/// Damage and death of every unit, raised by each LifeControl with itself as sender.
/// </summary>
public static class UnitStaticEvents
{
    public static event EventHandler<DamageArgs> Death;
    public static event EventHandler<DamageArgs> GlobalTakenDamage;

    public static void RaiseDeath(object sender, DamageArgs args)
    {
        Death?.Invoke(sender, args);
    }

    public static void RaiseTakenDamage(object sender, DamageArgs args)
    {
        GlobalTakenDamage?.Invoke(sender, args);
    }

    /// <summary>
    /// Drops every subscriber, so handlers of a destroyed scene are not called again.
    /// </summary>
    public static void ResetGlobalEvents()
    {
        Death = null;
        GlobalTakenDamage = null;
    }
}
