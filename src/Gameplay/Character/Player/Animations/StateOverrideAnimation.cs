namespace Gameplay.Character.Player.Animations
{
    /// <summary>
    /// Animator states whose clip can be swapped (AnimationInfo.State): the weapon combat states,
    /// named as CharacterWeaponCombat, and AnyAction, the state CharacterHelper.PlayAnim plays.
    /// </summary>
    public enum StateOverrideAnimation
    {
        Relax = 0,
        UnAim = 1,
        Aim = 2,
        Attack = 3,
        Reload = 4,
        BetweenAttacks = 5,
        PickUpWeapon = 6,
        ReturnBackWeapon = 7,
        AnyAction = 8,
    }
}
