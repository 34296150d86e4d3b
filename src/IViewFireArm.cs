using UnityEngine;

/// <summary>
/// The visible and audible side of a weapon. AimPoint is where its projectiles start and the way
/// they fly; an owner may put another point in its place (the player aims at the screen centre).
/// </summary>
public interface IViewFireArm
{
    ITransform AimPoint { get; set; }

    ViewGunSettings Settings { get; set; }

    void PlayShot();

    void PlayEmptyShot();

    void PlayReload();

    /// <summary>
    /// Stops every sound and effect that is playing.
    /// </summary>
    void FullStopView();

    void ChangeSkin(Material mat);

    /// <summary>
    /// Puts the weapon in the owner's hand (or other anchor).
    /// </summary>
    void LinkToAnchor(Transform anchor);
}
