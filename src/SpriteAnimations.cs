/// <summary>
/// The pulse of AnimationsInCanvas, played on a world sprite's transform (the map icons).
/// </summary>
public class SpriteAnimations : AnimationsInCanvas
{
}
