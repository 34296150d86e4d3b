/// <summary>
/// A minigun view: the weapon sets how fast the barrels spin and whether it is firing by assigning
/// MinigunRotatingParams.
/// </summary>
public interface IviewFireArmMinigun : IViewFireArm
{
    RotatingParams MinigunRotatingParams { get; set; }
}
