/// <summary>
/// Something that hits (a projectile): the effects it passes on to what it hits.
/// </summary>
public interface IEffectDealer
{
    MyEffect[] Effects { get; }
}
