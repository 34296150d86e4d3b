using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's projectile pools, one per ProjectileType, each made from the prefab at that index
/// of m_Prefabs. A pool hands out an inactive projectile (Set wakes it, and it deactivates itself
/// when it ends) and makes a new one under this object when all are in flight.
/// </summary>
public class ManagerProjectile : MonoSingleton<ManagerProjectile>
{
	[SerializeField]
	private Projectile[] m_Prefabs = new Projectile[0];

	private Pool[] m_Pools;

	/// <summary>
	/// The pool of this type; null when the scene has no manager or it has no prefab for the type
	/// (a weapon then fires empty projectiles).
	/// </summary>
	public static IGetObject<IProjectile> GetIPoolElement(ProjectileType type)
	{
		if (Prefab(type) == null)
			return null;
		ManagerProjectile manager = I;
		int index = (int)type;

		if (manager.m_Pools == null || manager.m_Pools.Length != manager.m_Prefabs.Length)
			manager.m_Pools = new Pool[manager.m_Prefabs.Length];
		if (manager.m_Pools[index] == null)
			manager.m_Pools[index] = new Pool(manager.m_Prefabs[index], manager.transform);
		return manager.m_Pools[index];
	}

	/// <summary>
	/// The layers a projectile of this type hits (every raycast layer when the scene has no prefab for it).
	/// </summary>
	public static LayerMask HitMask(ProjectileType type)
	{
		Projectile prefab = Prefab(type);
		return prefab == null ? (LayerMask)Physics.DefaultRaycastLayers : prefab.HitMask;
	}

	// The prefab of this type; null when the scene has no manager or it has none for the type.
	private static Projectile Prefab(ProjectileType type)
	{
		ManagerProjectile manager = I;
		int index = (int)type;
		return manager == null || index < 0 || index >= manager.m_Prefabs.Length ? null : manager.m_Prefabs[index];
	}

	private class Pool : IGetObject<IProjectile>
	{
		private readonly Projectile m_Prefab;
		private readonly Transform m_Parent;
		private readonly List<Projectile> m_Items = new List<Projectile>();

		public Pool(Projectile prefab, Transform parent)
		{
			m_Prefab = prefab;
			m_Parent = parent;
		}

		/// <summary>
		/// Destroyed projectiles are dropped from the pool on the way.
		/// </summary>
		public bool TryGet(out IProjectile elem)
		{
			m_Items.RemoveAll(x => x == null);
			for (int i = 0; i < m_Items.Count; i++)
			{
				if (!m_Items[i].gameObject.activeSelf)
				{
					elem = m_Items[i];
					return true;
				}
			}

			Projectile proj = Instantiate(m_Prefab, m_Parent, true);
			proj.gameObject.SetActive(false);
			m_Items.Add(proj);
			elem = proj;
			return true;
		}
	}
}
