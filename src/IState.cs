/// <summary>
/// A state of a state machine: Start on entering, Update once a frame while current, Exit on
/// leaving.
/// </summary>
public interface IState
{
    void Start();
    void Update();
    void Exit();
}
