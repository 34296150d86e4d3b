/*
 * Routes a bullet impact to the shared pool controller, which spawns the effect chosen by
 * HitEffect at the hit point.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour
{
	public ProjectileHitEffect HitEffect;

	BulletHitPoolController poolControl;

	void Start()
	{
		poolControl = MonoSingleton<BulletHitPoolController>.I;
	}

	public void Hit (ref RaycastHit hit, ref Vector3 dir)
	{
		if (poolControl == null)
			return;

		poolControl.CreateProjectileHitEffect((int)HitEffect, ref hit, ref dir);
	}
}
