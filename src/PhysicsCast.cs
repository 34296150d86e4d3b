/// <summary>
/// Shape of a physics query in PhysicsCastData.
/// </summary>
public enum PhysicsCast
{
    Sphere
}
