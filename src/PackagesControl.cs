/*
 * Keeps the player's counts of health and armor packages and uses them to refill the player. The
 * counts live in StaticData.PD. Every write through PackageHealth or PackageArmor raises Change
 * with index 0 for health or 1 for armor, along with the new count. Using a package spends one,
 * refills the matching value to its maximum, and raises MainEvent with a shared Args object.
 */
using System;
using UnityEngine;

public class PackagesControl : MonoSingleton<PackagesControl>
{
    public const int CountTypePackages = 2;

    public event Action<int, int> Change; //0 - health 1- armor

    private ILifeControl PlayerHealther;

    private Args m_Args = new Args();

    /// <summary>
    /// A package can be used only while the player is alive and the matching value is below its
    /// maximum.
    /// </summary>
    private bool CheckCountHP
    {
        get
        {
            return PlayerHealther.Lived
                   && !PlayerHealther.HealthPoints.IsMax;
        }
    }
    private bool CheckCountArmor
    {
        get
        {
            return PlayerHealther.Lived
                   && !PlayerHealther.ArmorPoints.IsMax;
        }
    }

    /// <summary>
    /// m_Args is one shared instance, filled just before the call and cleared right after it even
    /// when there are no subscribers, so handlers must copy anything they need to keep.
    /// </summary>
    private void CallMainEvent(TypePackage pack, TypePackageEvent _event)
    {
        if (MainEvent != null)
        {
            m_Args.Pack = pack;
            m_Args.Event = _event;
            MainEvent(m_Args);
        }
        m_Args.Clear();
    }

    public event Action<Args> MainEvent;

    public int PackageHealth
    {
        get { return StaticData.PD.CountHealthPackage; }
        set
        {
            StaticData.PD.CountHealthPackage = value;
            if (Change != null)
            {
                Change(0, StaticData.PD.CountHealthPackage);
            }
        }
    }

    public int PackageArmor
    {
        get { return StaticData.PD.CountArmorPackage; }
        set
        {
            StaticData.PD.CountArmorPackage = value;
            if (Change != null)
            {
                Change(1, StaticData.PD.CountArmorPackage);
            }
        }
    }

    public void UseArmorPackage()
    {
        if (CheckCountArmor && PackageArmor > 0)
        {
            PackageArmor--;
            // CurrentValue is set from the armor points before SetArmor refills them.
            m_Args.CurrentValue = PlayerHealther.ArmorPoints;
            PlayerHealther.SetArmor(PlayerHealther.ArmorPoints.Max, -1f, -1f);
            CallMainEvent(TypePackage.ArmorKit, TypePackageEvent.Use);
        }
    }

    public void UseHealthPackage()
    {
        if (CheckCountHP && PackageHealth > 0)
        {
            PackageHealth--;
            m_Args.CurrentValue = PlayerHealther.HealthPoints;
            PlayerHealther.SetHealth(PlayerHealther.HealthPoints.Max, -1f, -1f);
            CallMainEvent(TypePackage.AidKit, TypePackageEvent.Use);
        }
    }

    /// <summary>
    /// PlayerHealther is set only here, so both Use methods need Start to have run first.
    /// </summary>
    private void Start()
    {
        PlayerHealther = MonoSingleton<PlayerController>.I.ControlHealth.lifeControl;
    }

    /// <summary>
    /// count is added as given, with no check on its sign; any other package type is ignored.
    /// </summary>
    public void AddPackage(TypePackage type, int count)
    {
        switch (type)
        {
            case TypePackage.AidKit:
                PackageHealth += count;
                break;
            case TypePackage.ArmorKit:
                PackageArmor += count;
                break;
            default:
                break;
        }
    }

    public void AddAmmo(int idGun, int count)
    {
        
    }

    /// <summary>
    /// For id 0 or 1, count receives the matching total. An id of 2 also passes the range check,
    /// falls to default, and returns true with count unchanged. Negative ids and ids above 2 return
    /// false.
    /// </summary>
    public bool GetData(int id, ref int count)
    {
        //0 health  1 armor
        if (id > CountTypePackages || id < 0)
        {
            return false;
        }
        switch (id)
        {
            case 0:
                count = PackageHealth;
                break;
            case 1:
                count = PackageArmor;
                break;
            default:
                break;
        }
        return true;
    }

    public class Args
    {
        public FloatValue CurrentValue;
        public TypePackage Pack = TypePackage.None;
        public TypePackageEvent Event = TypePackageEvent.None;

        public Args()
        {
            CurrentValue = new FloatValue() {Value = -1};
        }

        public void Clear()
        {
            Pack = TypePackage.None;
            Event = TypePackageEvent.None;
            CurrentValue.Value = -1;
        }
    }

}
