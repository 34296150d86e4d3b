/// <summary>
/// Kind of a physics query in PhysicsCastData.
/// </summary>
public enum TypePhysicsCheck
{
    Overlap
}
