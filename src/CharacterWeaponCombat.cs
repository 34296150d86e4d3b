/// <summary>
/// Weapon combat states, numbered 0 to 7 as the combat state tables index them
/// (StaticDataCharacterCombat.CountCharacterWeaponActions is 8). The names are animator state
/// names on layer 1, and "Multi" + name the speed parameters.
/// </summary>
public enum CharacterWeaponCombat
{
    Relax = 0,
    UnAim = 1,
    Aim = 2,
    Attack = 3,
    Reload = 4,
    BetweenAttacks = 5,
    PickUpWeapon = 6,
    ReturnBackWeapon = 7,
}
