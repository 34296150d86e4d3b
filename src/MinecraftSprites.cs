/// <summary>
/// Choice of picture for a MinecraftCash drop, set in the inspector; nothing reads it yet.
/// </summary>
public enum MinecraftSprites
{
}
