/// <summary>
/// Ties two parts together while on: Bind(true) subscribes, Bind(false) lets go.
/// </summary>
public interface IBind
{
    void Bind(bool state);
}
