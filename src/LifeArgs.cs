using System;

/// <summary>
/// Change event payload: which of health and armour changed, and both values after the change.
/// </summary>
public class LifeArgs : EventArgs
{
    public bool ChangeHealth;
    public bool ChangeArmor;
    public FloatValue Health;
    public FloatValue Armor;
}
