/*
 * Moves behaviour scripts from this object onto the object returned by its IObjectForWaypoint
 * component. It waits until that object exists. Then each MonoBehaviour here that is not an
 * INonCopybleScript has its values copied into a component of the same type on the target, reusing
 * one already there or adding one, and is destroyed here.
 */
using UnityEngine;

namespace PrilaVan
{
	[RequireComponent(typeof(IObjectForWaypoint))]
	public class CopyScriptsToPrefab : MonoBehaviour, INonCopybleScript
	{
		private System.Collections.IEnumerator Start()
		{
			IObjectForWaypoint prefab = GetComponent<IObjectForWaypoint>();
			// Waits until the spawner has its object.
			while (prefab.Get() == null) yield return null;
			MonoBehaviour[] scripts = GetComponents<MonoBehaviour>();

			for (int i = 0; i < scripts.Length; ++i)
			{
				//Skip copy CopyScriptsToPrefab and INonCopybleScript
				if (scripts[i] as INonCopybleScript != null)
					continue;

				Component copy = prefab.Get().GetComponent(scripts[i].GetType());

				if (copy == null)
				{
					copy = prefab.Get().AddComponent(scripts[i].GetType());
				}

				ComponentHelper.GetCopyOf(copy, scripts[i]);

				Destroy(scripts[i]);
			}
		}

		private void Update()
		{

		}
	}
}
