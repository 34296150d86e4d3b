/*
 * Gives a McLifeMover the target chosen in the inspector, either on this object or on units that a
 * spawner here produces. Start first tries a mover on this object. Failing that, it uses an
 * IObjectForWaypoint spawner's existing unit or subscribes to that spawner's spawn event.
 * Otherwise it subscribes to a ZombieMainSpawner's spawn event.
 */
using PrilaVan;
using UnityEngine;
using ZombieSpawner;

public class OverrideMcLifeMover : MonoBehaviour
{
	private IObjectForWaypoint thisSimpleSpawner;

	private ZombieMainSpawner thisMainSpawner;

	[Header("Target:")]
	[SerializeField]
	private bool overrideTarget;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private IObjectForWaypoint targetSpawner;

	private void Start()
	{
		if (OverrideLM(GetComponent<McLifeMover>()))
		{
			return;
		}
		thisSimpleSpawner = GetComponent<IObjectForWaypoint>();
		if (thisSimpleSpawner != null)
		{
			GameObject gameObject = thisSimpleSpawner.Get();
			if ((bool)gameObject)
			{
				OverrideLM(gameObject.GetComponent<McLifeMover>());
			}
			else
			{
				thisSimpleSpawner.OnSpawn += ThisSpawner_OnSpawn;
			}
		}
		else
		{
			thisMainSpawner = GetComponent<ZombieMainSpawner>();
			if (thisMainSpawner != null)
			{
				thisMainSpawner.THISISSPAAAAAAAAWN += ThisSpawner_OnSpawn;
			}
		}
	}

	/// <summary>
	/// Returns true whenever a mover is present, even if overriding is off or no target is found,
	/// so Start looks no further. A fixed transform takes priority over the target spawner.
	/// </summary>
	private bool OverrideLM(McLifeMover patient)
	{
		if ((bool)patient)
		{
			if (overrideTarget)
			{
				if ((bool)target)
				{
					patient.SetNewTarget(target);
				}
				else if (targetSpawner != null)
				{
					GameObject gameObject = targetSpawner.Get();
					if (gameObject != null)
					{
						patient.SetNewTarget(gameObject.transform);
					}
				}
			}
			return true;
		}
		return false;
	}

	private void ThisSpawner_OnSpawn(GameObject obj)
	{
		OverrideLM(obj.GetComponent<McLifeMover>());
	}
}
