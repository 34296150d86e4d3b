/// <summary>
/// Vehicle categories; the value is the ID of the category's data in the catalogues.
/// </summary>
public enum CategoryVehicle
{
    CAR = 0,
    MOTORCYCLE = 1,
}

/// <summary>
/// Cars; the value is the car's ID in CarStaticData (9 and 16 are not used).
/// </summary>
public enum CarsKinds
{
    AlfaTown = 0,
    GreenSun = 1,
    MelonS = 2,
    FamilyPart = 3,
    BigJim = 4,
    AlfaTownSport = 5,
    Solo = 6,
    Dominator = 7,
    MotorX = 8,
    Discharge = 10,
    AmbulanceCar = 11,
    StormRider = 12,
    Blues = 13,
    BankCar = 14,
    LittleCargo = 15,
    PoliceX = 17,
}

/// <summary>
/// Bikes; the value is the bike's ID in MotoStaticData.
/// </summary>
public enum MotoKinds
{
    AngryAndy = 0,
    VeryAngryAndy = 1,
    FlashXBoosted = 2,
    DustInvader = 3,
    Jumper = 4,
    FlashA = 5,
}

public enum CategoryMoto
{
    CHOPPER = 0,
}

/// <summary>
/// Prefab sets of vehicles: the model shown in shops and the garage, the wreck, and the drivable
/// game vehicle.
/// </summary>
public enum PrefabTypeVehicle
{
    MODEL = 0,
    WRECKED = 1,
    GAME = 2,
}
