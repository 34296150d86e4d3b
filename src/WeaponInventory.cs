/*
 * Holds a character's weapons in a WeaponFamilies container grouped by subtype, tracking one
 * chosen weapon per family and one current weapon overall. Adding a weapon hooks its Change event
 * into ChangeWeaponData and fires Change, and removing it unhooks the event. The current weapon's
 * own Change event feeds ChangeCurrentWeaponData. Setting the current weapon also makes it its
 * family's chosen one. The CharacterSlots reference handles equipped objects in default slots 5
 * and 4.
 */
using UnityEngine;

public class WeaponInventory
{
    CharacterSlots slots;
    WeaponFamilies Weapons;
    CharacterAnchors anchors;
    GlobalWeapon currentWeapon;

    public WeaponInventory(CharacterSlots slots)
    {
        Weapons = new WeaponFamilies(5);
        // Init throws on null slots, so construction fails without them.
        Init(slots);
    }

    /// <summary>
    /// ChangeWeaponData relays any owned weapon's change, ChangeCurrentWeaponData the current
    /// weapon's change, and ChangeCurrentWeapon a switch of the current weapon. ChangeChosenWeapon
    /// follows a family choice, and Change follows adds and removes.
    /// </summary>
    public event System.Action<GlobalWeapon> ChangeWeaponData;
    public event System.Action ChangeCurrentWeaponData;
    public event System.Action ChangeCurrentWeapon;
    public event System.Action<GlobalWeapon> ChangeChosenWeapon;
    public event System.Action<GlobalWeapon> ChangeWeaponSkin;
    public event System.Action<WeaponInventory> Change;

    /// <summary>
    /// Slot indexes cleared by UnequipAll, RemoveSlots and Equip.
    /// </summary>
    int defSlot1 = 5, defSlot2 = 4;

    public int CurrentTypeWeapon
    {
        // -1 when no current weapon is set.
        get { return currentWeapon == null ? -1 : currentWeapon.TYPE; }
    }

    public int CurrentSubTypeWeapon
    {
        get { return currentWeapon == null ? -1 : currentWeapon.SUBTYPE; }
    }

    public GlobalWeapon CurrentWeapon
    {
        get { return currentWeapon; }
    }

    public void Init(CharacterSlots curSlots)
    {
        if (curSlots == null)
        {
            throw new System.NullReferenceException();
        }
        slots = curSlots;
    }

    public GlobalWeapon GetWeapon(WeaponsKinds kind)
    {
        return Weapons.GetObjectByType((int)kind);
    }

    public GlobalWeapon GetCurrentChooseWeaponInFamily(WeaponsSubTypes subtype)
    {
        return Weapons.GetChosenWeapon((int)subtype);
    }

    public int GetChoosedInFamilies(ref GlobalWeapon[] weapons)
    {
        return Weapons.GetCurrentChoosedInFamilies(ref weapons);
    }

    public bool CheckChosenInFamily(WeaponsSubTypes subtype)
    {
        return Weapons.CheckCurrentChosenSubtype((int)subtype);
    }

    public bool CheckChosenInFamily(WeaponsKinds Kind)
    {
        int type = (int)Kind, subtype;

        // Maps the kind to its family through static data, and gives false when that mapping
        // fails.
        if (StaticDataObjects.Weapons.SubtypeByType(type, out subtype) &&
            Weapons.CheckCurrentChosenSubtype(subtype))
        {
            return true;
        }
        return false;
    }

    public bool Check(WeaponsKinds kind)
    {
        return Weapons.CheckByType((int)kind);
    }

    public int GetAll(ref GlobalWeapon[] weapons)
    {
        return Weapons.GetAllWeapons(ref weapons);
    }

    public int GetAllWeaponInFamily(WeaponsSubTypes subtype, ref GlobalWeapon[] weapons)
    {
        return Weapons.GetAllWeaponsInFamily((int)subtype, ref weapons);
    }

    /// <summary>
    /// Negative skins and unowned kinds are rejected; no event is raised either way.
    /// </summary>
    public bool ChangeSkin(WeaponsKinds kind, int skin)
    {
        if (skin >= 0)
        {
            GlobalWeapon weapon = Weapons.GetObjectByType((int)kind);
            if (weapon != null)
            {
                weapon.SkinID = skin;
                return true;
            }
        }
        return false;
    }

    public bool TryAddWeapon(WeaponsKinds kind, out GlobalWeapon weapon)
    {
        int type = (int)kind;
        // Snapshot taken before adding, so the very first weapon becomes its family's chosen one.
        int count = Weapons.Count;
        if (Weapons.AddObjectByType(type))
        {
            if (count == 0)
            {
                Weapons.SetCurrentChosenSubtypeByType(type);
            }

            weapon = Weapons.GetObjectByType(type);
            // Unhooking first means the handler is attached once, even if this weapon object was
            // hooked before.
            weapon.Change -= OnChangeWeaponData;
            weapon.Change += OnChangeWeaponData;

            if (Change != null)
                Change(this);

            return true;
        }
        weapon = null;
        return false;
    }

    public void AddWeapon(WeaponsKinds kind)
    {
        GlobalWeapon weapon;
        TryAddWeapon(kind, out weapon);
    }

    public void RemoveWeapon(WeaponsKinds kind)
    {
        GlobalWeapon weapon;
        TryRemoveWeapon(kind, out weapon);
    }

    public bool TryRemoveWeapon(WeaponsKinds kind, out GlobalWeapon weapon)
    {
        if (Weapons.RemoveObjectByType((int)kind, out weapon))
        {
            weapon.Change -= OnChangeWeaponData;

            if (Change != null)
                Change(this);

            return true;
        }
        weapon = null;
        return false;
    }

    /// <summary>
    /// After choosing, if the current weapon's family now has a different chosen weapon, current
    /// follows it. E.g. current pistol A with B chosen in the same family switches current to B. A
    /// choice in another family leaves current unchanged.
    /// </summary>
    public void ChooseWeaponInFamily(WeaponsKinds kind)
    {
        if (Weapons.SetCurrentChosenSubtypeByType((int)kind))
        {
            var chosenWeapon = GetWeapon(kind);
            if (currentWeapon != null)
            {
                var chosenInCurrentFamily = Weapons.GetChosenWeapon(currentWeapon.SUBTYPE);
                if (chosenInCurrentFamily != null && chosenInCurrentFamily.TYPE != currentWeapon.TYPE)
                {
                    SetCurrentWeapon((WeaponsKinds)chosenInCurrentFamily.TYPE);
                }
            }

            if (ChangeChosenWeapon != null)
            {
                ChangeChosenWeapon(chosenWeapon);
            }
        }
    }

    public void SetCurrentWeapon(WeaponsKinds kind)
    {
        int type = (int)kind;
        if (CurrentTypeWeapon == type)
            return;

        // The weapon only becomes current if it can be made its family's chosen one.
        if (Weapons.SetCurrentChosenSubtypeByType(type))
        {
            // Moves the data handler from the old current weapon to the new one.
            if (currentWeapon != null)
                currentWeapon.Change -= OnChangeCurrentWeapon;

            currentWeapon = Weapons.GetObjectByType(type);
            currentWeapon.Change += OnChangeCurrentWeapon;
            if (ChangeCurrentWeapon != null)
                ChangeCurrentWeapon();
        }
    }
    public void SetCurrentWeapon(WeaponsSubTypes subtype)
    {
        if (CurrentSubTypeWeapon == (int)subtype)
            return;

        // Picks the family's chosen weapon; nothing happens when the family has none.
        GlobalWeapon weapon = Weapons.GetChosenWeapon((int)subtype);
        if (weapon != null)
            SetCurrentWeapon((WeaponsKinds)weapon.TYPE);
    }

    void OnChangeWeaponData(GlobalWeapon weapon)
    {
        if (ChangeWeaponData != null)
            ChangeWeaponData(weapon);
    }

    void OnChangeCurrentWeapon(GlobalWeapon weapon)
    {
        if (ChangeCurrentWeaponData != null)
            ChangeCurrentWeaponData();
    }

    public bool CheckSlot(ClothesSlotType slot, out GameObject go)
    {
        return slots.GetSlot((int)slot, out go);
    }

    public void UnequipAll()
    {
        slots.UnequipSlot(defSlot1);
        slots.UnequipSlot(defSlot2);
    }

    /// <summary>
    /// Objects taken out of either default slot are destroyed.
    /// </summary>
    public void RemoveSlots()
    {
        GameObject removeSlot;
        if (slots.RemoveSlot(defSlot1, out removeSlot))
        {
            if (removeSlot != null)
                Object.Destroy(removeSlot, 0);
        }
        if (slots.RemoveSlot(defSlot2, out removeSlot))
        {
            if (removeSlot != null)
                Object.Destroy(removeSlot, 0);
        }
    }
    
    public void Equip(int slot, GameObject go)
    {
        // Both default slots are emptied and their objects destroyed before go is added to the
        // given slot.
        RemoveSlots();
        slots.AddObjectToSlot(slot, go);
    }

    public void SetDefaultWeapon()
    {
    }

    public void SetUnlimitedAmmo(WeaponsKinds kind, bool limit = true)
    {
        var weapon = Weapons.GetObjectByType((int)kind);
        if (weapon != null)
        {
            weapon.SetUnlimitAmmo(limit);
        }
    }

    public void AddWeaponAmmo(WeaponsKinds weaponKind, int count, bool reloadCage = false)
    {
        GlobalWeapon weapon;
        // Kinds not owned are ignored; a reload happens only after the ammo is added.
        if (Weapons.TryGetObjectByType((int)weaponKind, out weapon))
        {
            weapon.AddCountAmmo(count);
            if (reloadCage)
                weapon.ReloadCage();
        }

    }

    public void AddWeaponCages(WeaponsKinds weaponKind, int count, bool reloadCage = false)
    {
        GlobalWeapon weapon;
        if (Weapons.TryGetObjectByType((int)weaponKind, out weapon))
        {
            weapon.AddCages(count);
            if (reloadCage)
                weapon.ReloadCage();
        }
    }

    /// <summary>
    /// Buffer sized to every weapon kind, created lazily and shared by AllWeapons and
    /// AddAllWeaponAmmo.
    /// </summary>
    GlobalWeapon[] _ws;
    GlobalWeapon[] AllWeapons
    {
        get
        {
            if (_ws == null)
            {
                _ws = new GlobalWeapon[WeaponStaticData.CountKinds];
            }
            return _ws;
        }
    }

    public void AddAllWeaponAmmo(int count)
    {
        if (_ws == null)
        {
            _ws = new GlobalWeapon[WeaponStaticData.CountKinds];
        }
        // GetAll fills the buffer and returns how many entries are valid; only those are visited,
        // and null ones are skipped.
        int len = GetAll(ref _ws);
        for (int i = 0; i < len; i++)
            if (_ws[i] != null)
                _ws[i].AddCountAmmo(count);
    }

    public void AddAllWeaponCages(int count)
    {
        // Zero cages returns early.
        if (count == 0)
            return;

        GlobalWeapon[] weapons = AllWeapons;
        int len = GetAll(ref weapons);

        for (int i = 0; i < len; i++)
            if (weapons[i] != null)
                weapons[i].AddCages(count);
    }
}
