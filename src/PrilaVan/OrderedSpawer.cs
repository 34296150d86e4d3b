/*
 * SpawnerForManyObjects calls Spawn on each listed OrderedSpawer in list order, one per frame,
 * starting from Awake.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrilaVan {

	public class OrderedSpawer : SpawnerForWaypoint
	{
		void Awake()
		{

		}
	}

	public class SpawnerForManyObjects : MonoBehaviour
	{
		[SerializeField]
		private List<OrderedSpawer> m_Spawners;

		void Awake()
		{
			StartCoroutine(GoSpaners());
		}

		System.Collections.IEnumerator GoSpaners()
		{
			for (int i = 0; i < m_Spawners.Count; i++)
			{
				// Waiting before each call spreads the spawns out, so the first one happens a
				// frame after Awake.
				yield return null;
				m_Spawners[i].Spawn();
			}
		}

		[ContextMenu("Get Child Spawners")]
		public void GetChildSpawners()
		{
			ClearList();

			for (int i = transform.childCount - 1; i >= 0; i--)
			{

			}
		}

		[ContextMenu("Clear")]
		public void ClearList()
		{
			m_Spawners.Clear();
		}
	}

}
