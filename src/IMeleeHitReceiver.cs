/// <summary>
/// Receiver of melee hits.
/// </summary>
public interface IMeleeHitReceiver
{
}
