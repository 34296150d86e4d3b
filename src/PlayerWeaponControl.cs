using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's weapons (PlayerController.ControlWeapon): the weapon inventory of the player's
/// character, kept in the player data. StaticData.PD.Weapons holds each owned kind with its ammo
/// (cage and stock together), PD.OpenedSkinWeapons the skins opened for each kind. Init puts the
/// saved weapons into the character and from then on writes every change back. Adding ammo or
/// cages of a kind the player lacks gives the weapon first. Calls made before Init (from other
/// Start methods) bind to PlayerController's character first. FakeAimPoint is the point the player
/// aims at: what the main camera looks at, found again by ManualUpdate each frame. The HUD's attack
/// button (held) and reload button (a click) reach the character's combat input in ManualUpdate;
/// with the fists the attack button punches.
/// </summary>
public class PlayerWeaponControl : IChooseWeapon
{
    private const float AimDistance = 1000f;

    private CharacterInfo character;
    private WeaponInventory weapons;
    private Vector3 fakeAimPoint;
    private GlobalWeapon[] buffer;
    private bool attack;
    private bool reload;

    public event Action<GlobalWeapon> ChangeWeaponData;
    public event Action ChangeCurrentWeapon;
    public event Action ChangeCurrentWeaponData;

    public Vector3 FakeAimPoint
    {
        get { return fakeAimPoint; }
    }

    private WeaponInventory Weapons
    {
        get
        {
            if (character == null && MonoSingleton<PlayerController>.Can)
            {
                Init(MonoSingleton<PlayerController>.I.PlayerTarget);
            }
            return weapons;
        }
    }

    public GlobalWeapon CurrentWeapon
    {
        get { return Weapons == null ? null : weapons.CurrentWeapon; }
    }

    /// <summary>
    /// -1 when nothing is in hand.
    /// </summary>
    public WeaponsKinds CurrentTypeWeapon
    {
        get { return (WeaponsKinds)(Weapons == null ? -1 : weapons.CurrentTypeWeapon); }
    }

    public WeaponsSubTypes CurrentSubTypeWeapon
    {
        get { return (WeaponsSubTypes)(Weapons == null ? -1 : weapons.CurrentSubTypeWeapon); }
    }

    /// <summary>
    /// The same character again changes nothing; another one is unbound from the previous.
    /// </summary>
    public void Init(CharacterInfo chara)
    {
        if (chara == character)
            return;

        if (weapons != null)
        {
            weapons.Change -= OnChangeInventory;
            weapons.ChangeWeaponData -= OnChangeWeaponData;
            weapons.ChangeCurrentWeapon -= OnChangeCurrentWeapon;
            weapons.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;
        }

        character = chara;
        UserInterfaceCallback.ClickAttack -= OnClickAttack;
        UserInterfaceCallback.ClickAttack += OnClickAttack;
        UserInterfaceCallback.ClickReload -= OnClickReload;
        UserInterfaceCallback.ClickReload += OnClickReload;
        weapons = chara != null && chara.Inventory != null ? chara.Inventory.Weapons : null;
        if (weapons == null)
            return;

        Load();

        weapons.Change += OnChangeInventory;
        weapons.ChangeWeaponData += OnChangeWeaponData;
        weapons.ChangeCurrentWeapon += OnChangeCurrentWeapon;
        weapons.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;

        SaveAll();
    }

    /// <summary>
    /// Aims from the main camera (from the character when there is none) at the nearest solid
    /// collider that is not the character's and that a bullet hits (a body's capsule is passed, its
    /// limbs are hit), or at a point far ahead.
    /// </summary>
    public void ManualUpdate()
    {
        if (character == null)
            return;

        if (character.CombatControl != null)
        {
            // The combat clears its input each frame after reading it. The player always aims
            // (at FakeAimPoint): a gun leaves its attack for the aim when the button is let go.
            character.CombatControl.InputData.Aim = 1;
            character.CombatControl.InputData.Attack |= attack ? 1 : 0;
            character.CombatControl.InputData.Reload |= reload ? 1 : 0;
        }
        reload = false;

        Camera cam = Camera.main;
        Transform from = cam != null ? cam.transform : character.TF;
        Vector3 origin = from.position;
        Vector3 dir = from.forward;

        fakeAimPoint = origin + dir * AimDistance;
        float nearest = AimDistance;
        RaycastHit[] hits = Physics.RaycastAll(origin, dir, AimDistance, ManagerProjectile.HitMask(ProjectileType.Bullet), QueryTriggerInteraction.Ignore);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].distance < nearest && !character.CheckIgnoreObject(hits[i].collider.transform))
            {
                nearest = hits[i].distance;
                fakeAimPoint = hits[i].point;
            }
        }
    }

    public bool CheckChosenWeaponInFamily(WeaponsSubTypes subtype)
    {
        return Weapons != null && weapons.CheckChosenInFamily(subtype);
    }

    public void SetCurrentWeapon(WeaponsKinds kind)
    {
        if (Weapons != null)
            weapons.SetCurrentWeapon(kind);
    }

    public void SetCurrentWeapon(WeaponsSubTypes subtype)
    {
        if (Weapons != null)
            weapons.SetCurrentWeapon(subtype);
    }

    public int GetChoosedInFamilies(ref GlobalWeapon[] chosen)
    {
        return Weapons == null ? 0 : weapons.GetChoosedInFamilies(ref chosen);
    }

    public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsSubTypes subtype)
    {
        return Weapons == null ? null : weapons.GetCurrentChooseWeaponInFamily(subtype);
    }

    /// <summary>
    /// The chosen weapon of the family this kind belongs to.
    /// </summary>
    public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsKinds kind)
    {
        return GetCurrentChooseWeaponInFamily(StaticDataObjects.Weapons.SubtypeByType(kind));
    }

    public void ChooseWeaponInFamily(WeaponsKinds kind)
    {
        if (Weapons != null)
            weapons.ChooseWeaponInFamily(kind);
    }

    public bool ChangeSkin(WeaponsKinds kind, int skin)
    {
        return Weapons != null && weapons.ChangeSkin(kind, skin);
    }

    /// <summary>
    /// Opens the skin for the kind; the weapon keeps the skin it has.
    /// </summary>
    public void AddSkin(WeaponsKinds kind, int skin)
    {
        List<int> skins;
        if (!StaticData.PD.OpenedSkinWeapons.TryGetValue((int)kind, out skins))
        {
            skins = new List<int>();
            StaticData.PD.OpenedSkinWeapons.Add((int)kind, skins);
        }
        if (!skins.Contains(skin))
            skins.Add(skin);
    }

    public bool CheckSkin(WeaponsKinds kind, int skin)
    {
        List<int> skins;
        return StaticData.PD.OpenedSkinWeapons.TryGetValue((int)kind, out skins) && skins.Contains(skin);
    }

    public bool IsFullAmmo(WeaponsKinds kind)
    {
        return GetAmmoInfo(kind).IsFullAmmo;
    }

    /// <summary>
    /// True when the player owns the kind and its Available is above the given value.
    /// </summary>
    public bool CheckAvailable(WeaponsKinds kind, int available)
    {
        GlobalWeapon weapon = Weapons == null ? null : weapons.GetWeapon(kind);
        return weapon != null && weapon.Available > available;
    }

    /// <summary>
    /// The ammo of the owned weapon; for a kind the player lacks, an empty one with the kind's
    /// cage and stock sizes.
    /// </summary>
    public AmmoInfo GetAmmoInfo(WeaponsKinds kind)
    {
        GlobalWeapon weapon = Weapons == null ? null : weapons.GetWeapon(kind);
        if (weapon != null)
            return weapon.Ammo;

        WeaponInfo info = StaticDataObjects.Weapons.GetInfo((int)kind).Info;
        return new AmmoInfo() { MaxCountAmmoInCage = info.MaxCountAmmoInCage, MaxCountAmmo = info.MaxCountAmmo };
    }

    public void AddWeapon(WeaponsKinds kind)
    {
        if (Weapons != null)
            weapons.AddWeapon(kind);
    }

    public void SetUnlimitedAmmo(WeaponsKinds kind, bool limit = true)
    {
        if (Weapons != null)
            weapons.SetUnlimitedAmmo(kind, limit);
    }

    /// <summary>
    /// Gives the weapon first when the player lacks it; reloadCage fills the cage after adding.
    /// </summary>
    public void AddWeaponAmmo(WeaponsKinds kind, int count, bool reloadCage = false)
    {
        AddWeapon(kind);
        if (weapons != null)
            weapons.AddWeaponAmmo(kind, count, reloadCage);
    }

    /// <summary>
    /// Gives the weapon first when the player lacks it, then count full cages of stock.
    /// </summary>
    public void AddWeaponCages(WeaponsKinds kind, int count, bool reloadCage = false)
    {
        AddWeapon(kind);
        if (weapons != null)
            weapons.AddWeaponCages(kind, count, reloadCage);
    }

    /// <summary>
    /// Each saved kind the character lacks is added with its saved ammo: a cage's worth loaded,
    /// the rest in stock.
    /// </summary>
    private void Load()
    {
        var saved = new List<KeyValuePair<int, int>>(StaticData.PD.Weapons);
        for (int i = 0; i < saved.Count; i++)
        {
            GlobalWeapon weapon;
            if (!weapons.TryAddWeapon((WeaponsKinds)saved[i].Key, out weapon))
                continue;
            int inCage = Mathf.Min(saved[i].Value, weapon.Ammo.MaxCountAmmoInCage);
            weapon.AddCageAmmo(inCage);
            weapon.AddCountAmmo(saved[i].Value - inCage);
        }
    }

    private void SaveAll()
    {
        if (buffer == null)
            buffer = new GlobalWeapon[WeaponStaticData.CountKinds];

        StaticData.PD.Weapons.Clear();
        int count = weapons.GetAll(ref buffer);
        for (int i = 0; i < count; i++)
        {
            StaticData.PD.Weapons[buffer[i].TYPE] = buffer[i].Ammo.FullAmmo;
        }
    }

    private void OnClickAttack(bool state)
    {
        attack = state;
        // The fists' fight combat takes no attack input: a press punches, the release stops.
        var fists = character != null && character.CombatControl != null ? character.CombatControl.Weapon as PropertiesWeaponFists : null;
        if (fists == null)
            return;
        if (state)
            fists.Fire();
        else
            fists.StopFire();
    }

    private void OnClickReload()
    {
        reload = true;
    }

    private void OnChangeInventory(WeaponInventory inventory)
    {
        SaveAll();
    }

    private void OnChangeWeaponData(GlobalWeapon weapon)
    {
        StaticData.PD.Weapons[weapon.TYPE] = weapon.Ammo.FullAmmo;
        if (ChangeWeaponData != null)
            ChangeWeaponData(weapon);
    }

    private void OnChangeCurrentWeapon()
    {
        if (ChangeCurrentWeapon != null)
            ChangeCurrentWeapon();
    }

    private void OnChangeCurrentWeaponData()
    {
        if (ChangeCurrentWeaponData != null)
            ChangeCurrentWeaponData();
    }
}
