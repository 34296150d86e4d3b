/// <summary>
/// Kind of a mob. The name is also the key of its gold colours in GoldMonstersController.
/// </summary>
public enum McLife
{
    Zombie = 0,
    Creeper = 1,
    Ent = 2,
}
