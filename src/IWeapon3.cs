/// <summary>
/// Direct control of a weapon's state, besides firing and reloading.
/// </summary>
public interface IWeapon3
{
    void SetBusy();

    void SetForceState(int NewState);

    void SetDefaultState(bool completeCurrent);

    void InstantlyReload();
}
