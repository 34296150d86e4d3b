/// <summary>
/// A monster's own animation driver over its Animator: Move switches walk and hold, the methods
/// play the other actions.
/// </summary>
public interface IAnimatorShell
{
    bool Move { get; set; }
    bool Acceleration { get; set; }
    bool Prepare { get; set; }
    void Attack();
    void Death();
    void Reset();
    void Jump();
    void Special(int ActionId);
}
