/// <summary>
/// A weapon object that is set up for its owner with the weapon data T.
/// </summary>
public interface IInitWeapon<T>
{
    void Initialize(IOwner owner, T info);
}
