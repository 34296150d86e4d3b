/// <summary>
/// The data of the weapon a ranged weapon was initialized with; TYPE is its WeaponsKinds value.
/// </summary>
public interface IRangeWeaponInfo : IType
{
}
