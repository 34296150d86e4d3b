/// <summary>
/// Player control of a target (a character, say): Init once, SetTarget to choose what is driven,
/// and MoveUpdate each frame with that frame's input data while Active.
/// </summary>
public interface IUserMoveControl<TTarget, TData>
{
    bool Active { get; set; }
    void Init();
    void SetTarget(TTarget target);
    void MoveUpdate(TData data);
}
