/// <summary>
/// Weapon kinds; the value is the weapon's ID in StaticDataObjects.Weapons. Fists are 0.
/// </summary>
public enum WeaponsKinds
{
    Fists = 0,
    G_17 = 1,
    ShotShower = 2,
    M_2004 = 3,
    Stack_1798 = 4,
    M134 = 5,
    Grenade = 6,
}

/// <summary>
/// Weapon families (the Type of a weapon). CharacterInfo aims subtype 6 with the grenade arc and
/// gives no instant attack to subtype 7; the weapon shop's tutorial clicks category 1, the
/// submachine guns that GameScene6 asks for.
/// </summary>
public enum WeaponsSubTypes
{
    FISTS = 0,
    SUBMACHINE = 1,
    Bat = 2,
    Handguns = 3,
    Knife = 4,
    Shotgun = 5,
    RocketLaunchers = 6,
    Minigun = 7,
    AssaultRifles = 8,
    Rifle = 9,
    MachineGun = 10,
}
