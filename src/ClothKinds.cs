/// <summary>
/// Clothes; the value is the item's ID in ClothStaticData (heads 0 to 3, costumes 4 to 12).
/// </summary>
public enum ClothKinds
{
    Bear = 0,
    Cat = 1,
    Pumpkin = 2,
    Hare = 3,
    CountryBoy = 4,
    DangerBoy = 5,
    MisterClassic = 6,
    SportIsMyLife = 7,
    BikerStyle = 8,
    GloomyKnight = 9,
    LivingPool = 10,
    MisterBadShot = 11,
    StickyMan = 12,
}

/// <summary>
/// Clothes categories, by the ID of their ClothData.
/// </summary>
public enum ClothesSubTypes
{
    Costumes = 0,
    Masks = 1,
}

/// <summary>
/// Character slots shared by clothes and weapons; weapons use the hands, 4 and 5, the slots
/// WeaponInventory clears.
/// </summary>
public enum ClothesSlotType
{
    HEAD = 0,
    BODY = 1,
    NECK = 2,
    LEFT_HAND = 4,
    RIGHT_HAND = 5,
}

/// <summary>
/// Prefab sets of clothes and weapons: the in-game object and the model shown in shop and house.
/// </summary>
public enum TypePrefab
{
    GAME = 0,
    MODEL = 1,
}
