/*
 * On Awake, spawns one randomly chosen prefab at this spawner's position and rotation, parents it
 * here and raises OnSpawn. Despawn destroys it, and Get returns it.
 */
using UnityEngine;

namespace PrilaVan
{
	public class SpawnerForWaypointRandom : IObjectForWaypoint, INonCopybleScript
	{
		private GameObject go;

		[SerializeField]
		private GameObject[] m_Prefabs;

		private void Awake()
		{
			Spawn ();
		}

		public override void Spawn()
		{
			// The integer Random.Range excludes its max, so every prefab index can be picked.
			go = Instantiate(m_Prefabs[Random.Range(0, m_Prefabs.Length)], transform.position, transform.rotation);
			go.transform.SetParent(transform);
			go.SetActive(true);
			if(OnSpawn != null)	OnSpawn(go);
		}

		public override void Despawn()
		{
			if(go == null)	return;
			Destroy(go);
		}

		public override GameObject Get()
		{
			return go;
		}

		public override event System.Action<GameObject> OnSpawn;
	}
}
