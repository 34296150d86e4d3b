/*
 * Init builds the weapon catalogue. It names the stat columns and lists the weapon kinds with
 * their numbers. It then groups them into one WeaponData per subtype index, all measured against a
 * shared record of top values, and finally loads game and model prefabs for every weapon. Lookups
 * by kind go through the base class's GetInfo and GetData. Skin materials are loaded from
 * Resources on request and kept in a dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon catalogue: one WeaponData per WeaponsSubTypes value (some hold no weapon), the game and
/// model prefab of each kind, and the skin materials shared by all weapons.
/// </summary>
public class WeaponStaticData : TemplateStaticData<FullWeaponInfo, WeaponData>
{
    public static readonly int CountKinds = Enum.GetValues(typeof(WeaponsKinds)).Length;
    /// <summary>
    /// Init uses 0 to CountSubtypes - 1 as subtype values, so WeaponsSubTypes must run from 0
    /// without gaps, and the names list must give one name per value in that order.
    /// </summary>
    public static readonly int CountSubtypes = Enum.GetValues(typeof(WeaponsSubTypes)).Length;
    public static readonly int CountTypePrefabs = Enum.GetValues(typeof(TypePrefab)).Length;

    private const string SkinPath = "Weapons/Skins/";

    /// <summary>
    /// Caches materials by skin ID; a skin that failed to load is stored as null.
    /// </summary>
    private readonly Dictionary<int, Material> skins = new Dictionary<int, Material>();

    public WeaponStaticData() : base(CountTypePrefabs) { }

    protected override void Init(out List<FullWeaponInfo> itemsList, out List<WeaponData> categoryList)
    {
        itemsList = new List<FullWeaponInfo>(CountKinds);
        categoryList = new List<WeaponData>(CountSubtypes);

        // Column titles shared by every WeaponData, in the order damage, accuracy, magazine;
        // Russian when StaticData.RUL is set, English otherwise.
        WeaponData.StatsName = new string[] {
            StaticData.RUL ? "Урон" : "Damage",
            StaticData.RUL ? "Точность" : "Accuracy",
            StaticData.RUL ? "Магазин" : "Cage"
        };

        // Fists have no creator: the character falls back to its default fight combat.
        FullWeaponInfo[] weapons = new FullWeaponInfo[] {
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.Fists, Type = (int)WeaponsSubTypes.FISTS, Name = "Fists",
                Damage = 5f, PostAttackDelay = 0.5f, NoAmmo = true }),
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.G_17, Type = (int)WeaponsSubTypes.Handguns, Name = "G-17",
                Damage = 10f, MinDispersion = 0.5f, MaxDispersion = 3f, DispersionStep = 0.5f, Speed = 200f,
                PostAttackDelay = 0.3f, ReloadTime = 1.2f, MaxCountAmmoInCage = 17, MaxCountAmmo = 170 }) { CombatControlCreator = RangeCombat },
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.Stack_1798, Type = (int)WeaponsSubTypes.SUBMACHINE, Name = "Stack 1798",
                Damage = 8f, MinDispersion = 1f, MaxDispersion = 5f, DispersionStep = 0.4f, Speed = 200f,
                PostAttackDelay = 0.08f, ReloadTime = 1.5f, MaxCountAmmoInCage = 30, MaxCountAmmo = 300 }) { CombatControlCreator = RangeCombat },
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.ShotShower, Type = (int)WeaponsSubTypes.Shotgun, Name = "Shot Shower",
                Damage = 7f, ProjsPerShot = 8, MinDispersion = 4f, MaxDispersion = 8f, DispersionStep = 1f, Speed = 150f,
                PostAttackDelay = 0.9f, ReloadTime = 2.5f, MaxCountAmmoInCage = 6, MaxCountAmmo = 60 }) { CombatControlCreator = RangeCombat },
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.M_2004, Type = (int)WeaponsSubTypes.AssaultRifles, Name = "M-2004",
                Damage = 14f, MinDispersion = 0.5f, MaxDispersion = 4f, DispersionStep = 0.3f, Speed = 250f,
                PostAttackDelay = 0.1f, ReloadTime = 1.8f, MaxCountAmmoInCage = 30, MaxCountAmmo = 300 }) { CombatControlCreator = RangeCombat },
            // The minigun spins up before its first shot and down after its last.
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.M134, Type = (int)WeaponsSubTypes.Minigun, Name = "M134",
                Damage = 12f, MinDispersion = 2f, MaxDispersion = 6f, DispersionStep = 0.2f, Speed = 250f,
                PreAttackDelay = 1f, PostAttackDelay = 0.5f, ReloadTime = 3f, MaxCountAmmoInCage = 200, MaxCountAmmo = 2000 }) { CombatControlCreator = MinigunCombat },
            // A grenade flies as the grenade projectile, one in the hand at a time.
            new FullWeaponInfo(new WeaponInfo { ID = (int)WeaponsKinds.Grenade, Type = (int)WeaponsSubTypes.RocketLaunchers, Name = "Grenade",
                Damage = 80f, Speed = 15f, TypeProjectile = (int)ProjectileType.Grenade,
                PostAttackDelay = 1.5f, ReloadTime = 0.5f, MaxCountAmmoInCage = 1, MaxCountAmmo = 10 }) { CombatControlCreator = RangeCombat },
        };

        // Indexed by WeaponsSubTypes.
        string[] names = new string[] {
            StaticData.RUL ? "Кулаки" : "Fists",
            StaticData.RUL ? "Пистолеты-пулемёты" : "Submachine guns",
            StaticData.RUL ? "Биты" : "Bats",
            StaticData.RUL ? "Пистолеты" : "Handguns",
            StaticData.RUL ? "Ножи" : "Knives",
            StaticData.RUL ? "Дробовики" : "Shotguns",
            StaticData.RUL ? "Гранатомёты" : "Rocket launchers",
            StaticData.RUL ? "Миниганы" : "Miniguns",
            StaticData.RUL ? "Автоматы" : "Assault rifles",
            StaticData.RUL ? "Винтовки" : "Rifles",
            StaticData.RUL ? "Пулемёты" : "Machine guns"
        };

        // One record of top values (damage 60, dispersion 10, magazine 200) passed to every
        // WeaponData; all its other fields keep WeaponInfo's defaults.
        FullWeaponInfo maxStats = new FullWeaponInfo(new WeaponInfo { Damage = 60f, MaxDispersion = 10f, MaxCountAmmoInCage = 200 });
        for (int subtype = 0; subtype < CountSubtypes; subtype++)
        {
            // Each subtype takes the weapons whose Type equals it. Handguns gets only G-17 and
            // RocketLaunchers gets Grenade, while subtypes with no listed weapon, such as those
            // named Bats or Knives, get an empty array. names[subtype] needs at least
            // CountSubtypes entries.
            WeaponData data = new WeaponData(subtype, maxStats, Array.FindAll(weapons, w => w.Info.Type == subtype)) { Name = names[subtype] };
            categoryList.Add(data);
            // itemsList is filled subtype by subtype, so it is grouped by WeaponsSubTypes rather
            // than ordered by the WeaponsKinds numbers.
            itemsList.AddRange(data.Items);
        }

        // Prefabs are loaded only once itemsList holds every weapon, for both the game and the
        // model sets.
        InitPrefabs((int)TypePrefab.GAME, itemsList, "Weapons/Game/", false, true);
        InitPrefabs((int)TypePrefab.MODEL, itemsList, "Weapons/Models/", false, true);
    }

    /// <summary>
    /// Given to weapons as CombatControlCreator; every call builds a new state object, so two calls
    /// never return the same one.
    /// </summary>
    private static IState RangeCombat()
    {
        return new CharacterRangeCombat();
    }

    private static IState MinigunCombat()
    {
        return new CharacterMinigunRangeCombat();
    }

    /// <summary>
    /// Looks up the kind's info, then lets the WeaponData of its subtype build the shown stats; for
    /// G_17 that is the Handguns data.
    /// </summary>
    public Stats[] ViewStats(WeaponsKinds kind)
    {
        FullWeaponInfo info = GetInfo((int)kind);
        return GetData(info.Type).ViewStats(info);
    }

    /// <summary>
    /// Reads the subtype stored in the kind's info; for example, Grenade gives RocketLaunchers.
    /// </summary>
    public WeaponsSubTypes SubtypeByType(WeaponsKinds kind)
    {
        return (WeaponsSubTypes)GetInfo((int)kind).Type;
    }

    /// <summary>
    /// The skin material with this ID, loaded from Weapons/Skins/ once.
    /// </summary>
    public Material GetSkinMaterial(int skinID)
    {
        Material mat;
        // A cached null, from a skin that failed to load or a material since destroyed, sends the
        // lookup back to Resources to try again.
        if (!skins.TryGetValue(skinID, out mat) || mat == null)
        {
            // The Resources path is the folder plus the ID, so skin 3 loads Weapons/Skins/3.
            mat = Resources.Load<Material>(SkinPath + skinID);
            skins[skinID] = mat;
        }
        return mat;
    }

    /// <summary>
    /// The skin material for a shown weapon model; name and kind only name it in the error.
    /// </summary>
    public Material GetSkinMaterial(string name, WeaponsKinds kind, int skinID)
    {
        Material mat = GetSkinMaterial(skinID);
        // A missing skin is only logged; null is still returned, so callers get no material.
        if (mat == null)
        {
            Debug.LogError(typeof(WeaponStaticData) + " error: no skin " + skinID + " for " + name + " (" + kind + ")");
        }
        return mat;
    }
}
