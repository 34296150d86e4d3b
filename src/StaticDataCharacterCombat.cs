/// <summary>
/// Sizes shared by the combat state machines.
/// </summary>
public static class StaticDataCharacterCombat
{
    /// <summary>
    /// Combat states, the CharacterWeaponCombat members numbered 0 to 7; the state tables of
    /// CharacterFightCombat and CharacterRangeCombat index up to 7.
    /// </summary>
    public const int CountCharacterWeaponActions = 8;
}
