/*
 * Hands out a new EmptyProjectile on every call; TryGet always succeeds, so callers never receive
 * a missing projectile.
 */
using UnityEngine;

internal sealed class EmptyFactoryProjectile : IGetObject<IProjectile>, IInstanceGetObject<IProjectile>, ITryGetObject<IProjectile>
{
	public EmptyFactoryProjectile()
	{
	}

	public IProjectile Get()
	{
		return new EmptyProjectile();
	}

	public bool TryGet(out IProjectile elem)
	{
		elem = new EmptyProjectile();
		return true;
	}
}
