/*
 * Respawns the first child of this object after it dies. The child's death event hides it and
 * starts a coroutine that waits respawnTime seconds. If checkPlayerPosition is set, the coroutine
 * then checks once per frame until the player is farther away than DistanceSpawn, and only then
 * reactivates the child.
 */
using System.Collections;
using UnityEngine;

public class McStaticRespawner : MonoBehaviour
{
	public float respawnTime;

	public bool checkPlayerPosition;

	public float DistanceSpawn = 50f;

	private GameObject unit;

	private void Start()
	{
		unit = base.transform.GetChild(0).gameObject;
		GetComponentInChildren<ILifeControl>().EmptyDeath += Death;
	}

	private void Death()
	{
		unit.SetActive(false);
		StartCoroutine(ControllRespawner());
	}

	private IEnumerator ControllRespawner()
	{
		bool isLived = false;
		yield return new WaitForSeconds(respawnTime);
		while (!isLived)
		{
			if (checkPlayerPosition)
			{
				float sqrDistance;
				Vector3 position = unit.transform.position;
				float x = position.x;
				float y = position.y;
				float z = position.z;
				Vector3 playerPosition = Player.CurrentObjectPlayerControl.position;
				sqrDistance = (playerPosition.x - x) * (playerPosition.x - x) + (playerPosition.y - y) * (playerPosition.y - y) + (playerPosition.z - z) * (playerPosition.z - z);
				// Squared values are compared. With DistanceSpawn at 50, the player must be more
				// than 50 units away, which is a squared distance over 2500.
				isLived = sqrDistance > DistanceSpawn * DistanceSpawn;
			}
			else
			{
				isLived = true;
			}
			yield return null;
		}
		Active();
		yield return null;
	}

	private void Active()
	{
		unit.SetActive(true);
	}
}
