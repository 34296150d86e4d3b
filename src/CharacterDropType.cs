/// <summary>
/// What a character leaves behind when it dies.
/// </summary>
public enum CharacterDropType
{
    Money = 0,
    Gems = 1,
    Weapon = 2,
}
