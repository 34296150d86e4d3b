/// <summary>
/// A source of objects, such as a pool or a factory of projectiles.
/// </summary>
public interface IGetObject<T> : ITryGetObject<T>
{
}
