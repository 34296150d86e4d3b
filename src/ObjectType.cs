/// <summary>
/// Kind of building the player can enter; ControllerEnterToBuilding keeps one controller per kind.
/// </summary>
public enum ObjectType
{
    WEAPON_SHOP,
    CLOTHES_SHOP,
    CARS_SHOP,
    HOUSE,
    AID_SHOP,
}
