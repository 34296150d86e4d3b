/// <summary>
/// Gives an object's type as an integer through the TYPE property.
/// </summary>
public interface IType
{
    int TYPE { get; }
}
