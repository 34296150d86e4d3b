/// <summary>
/// An object that can be hit: hands out the receivers for each kind of hit (null for a kind it
/// ignores). Limbs pass them on from their character.
/// </summary>
public interface IReceiver
{
    ICollisionReceiver CollisionReceiver { get; }
    IEffectReceiver EffectReceiver { get; }
    IMeleeHitReceiver MeleeHitReceiver { get; }
    IRangeHitReceiver RangeHitReceiver { get; }
}
