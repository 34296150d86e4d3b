/// <summary>
/// Receiver of collision hits.
/// </summary>
public interface ICollisionReceiver
{
}
