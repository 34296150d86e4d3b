using System;
using UnityEngine;

/// <summary>
/// One weapon a character owns: its catalogue stats (Info), its ammo (loaded in the cage and in
/// stock) and its skin. A new weapon has an empty cage and no stock. Change is raised on every
/// change of the ammo, ChangeSkin when SkinID changes.
/// </summary>
public class GlobalWeapon : InventoryItem, IType, IAmmo, IRangeWeaponInfo
{
    public readonly WeaponInfo Info;

    public readonly AmmoInfo Ammo = new AmmoInfo();

    /// <summary>
    /// Set for the player's weapons (not the minigun) when they are taken in hand.
    /// </summary>
    public bool IsInstantAttack;

    private int m_SkinID;

    public event Action<GlobalWeapon> Change;

    public event Action ChangeSkin;

    public GlobalWeapon(WeaponInfo info)
    {
        Info = info;
        Ammo.MaxCountAmmoInCage = info.MaxCountAmmoInCage;
        Ammo.MaxCountAmmo = info.MaxCountAmmo;
    }

    /// <summary>
    /// The WeaponsKinds value.
    /// </summary>
    public int TYPE
    {
        get { return Info.ID; }
    }

    /// <summary>
    /// The WeaponsSubTypes value.
    /// </summary>
    public int SUBTYPE
    {
        get { return Info.Type; }
    }

    /// <summary>
    /// Seconds between two shots: the catalogue's PostAttackDelay.
    /// </summary>
    public float FireTime
    {
        get { return Info.PostAttackDelay; }
    }

    public float ReloadTime
    {
        get { return Info.ReloadTime; }
    }

    public float DispersionStep
    {
        get { return Info.DispersionStep; }
    }

    public int SkinID
    {
        get { return m_SkinID; }
        set
        {
            if (m_SkinID == value)
                return;
            m_SkinID = value;
            if (ChangeSkin != null)
                ChangeSkin();
        }
    }

    public bool IsEmptyCage
    {
        get { return Ammo.IsEmptyCage; }
    }

    public bool IsFullCage
    {
        get { return Ammo.CurCountAmmoInCage >= Ammo.MaxCountAmmoInCage; }
    }

    public bool IsFullEmpty
    {
        get { return Ammo.IsFullEmpty; }
    }

    /// <summary>
    /// Adds (or with a negative count takes) rounds in the cage, kept between 0 and a full cage.
    /// </summary>
    public void AddCageAmmo(int count)
    {
        Ammo.CurCountAmmoInCage = Mathf.Clamp(Ammo.CurCountAmmoInCage + count, 0, Ammo.MaxCountAmmoInCage);
        OnChange();
    }

    /// <summary>
    /// Fills the cage from the stock, as far as the stock goes; with unlimited ammo the cage is
    /// filled and the stock is left as it is. For example a cage of 17 with 5 left and a stock of
    /// 8 ends with 13 in the cage and 0 in stock.
    /// </summary>
    public void ReloadCage()
    {
        int need = Ammo.MaxCountAmmoInCage - Ammo.CurCountAmmoInCage;
        if (need <= 0)
            return;

        if (!Ammo.UnlimitAmmo)
        {
            need = Mathf.Min(need, Ammo.CountAmmo);
            Ammo.CountAmmo -= need;
        }
        Ammo.CurCountAmmoInCage += need;
        OnChange();
    }

    /// <summary>
    /// Adds rounds to the stock, kept between 0 and MaxCountAmmo.
    /// </summary>
    public void AddCountAmmo(int count)
    {
        Ammo.CountAmmo = Mathf.Clamp(Ammo.CountAmmo + count, 0, Ammo.MaxCountAmmo);
        OnChange();
    }

    /// <summary>
    /// Adds whole cages of rounds to the stock.
    /// </summary>
    public void AddCages(int count)
    {
        AddCountAmmo(count * Ammo.MaxCountAmmoInCage);
    }

    public void SetUnlimitAmmo(bool state)
    {
        Ammo.UnlimitAmmo = state;
        OnChange();
    }

    private void OnChange()
    {
        if (Change != null)
            Change(this);
    }
}
