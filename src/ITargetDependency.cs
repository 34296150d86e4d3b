/// <summary>
/// Something that is told the current target.
/// </summary>
public interface ITargetDependency<T>
{
    void SetTarget(T target);
}
