using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Meta/Walker Controller")]
public sealed class WalkerMetaController : MonoBehaviour
{
	#region STRUCTS

	[System.Serializable]
	private class CountPeopleOnFPS
	{
		[System.Serializable]
		public class CountOnRange
		{
			public int MinRange;
			public int MaxRange;
			public int Count;
		}

		[SerializeField]
		private CountOnRange[] Ranges;
		[SerializeField]
		private int DefaultCount = 5;

		/// <summary>
		/// Both bounds are strict and the first matching range wins. Example: with ranges {0,30,3}
		/// and {30,60,6}, an fps of 30 matches neither and returns DefaultCount.
		/// </summary>
		public int GetCountOnFPS(int fps)
		{
			for (int i = 0; i < Ranges.Length; i++)
			{
				var item = Ranges[i];
				if (fps > item.MinRange && fps < item.MaxRange)
				{
					return item.Count;
				}
			}

			return DefaultCount;
		}
	}

	#endregion

	#region PUBLIC DATA

	public bool IsSpawningOnDistance = true;
	public bool IsDespawningOnDistance = true;
	public bool UseMultiTime = true;
	[Range(1, 100)]
	public int LocalMaxPeople = 10;
	public float MinRadiusSpawn = 30;
	public float MaxRadiusSpawn = 40;
	public float RadiusDespawn = 85;
	public float DespawnTime = 1;
	public float SpawnTime = 10;

	#endregion

	#region PRIVATE DATA

	[SerializeField]
	private CountPeopleOnFPS PeopleOnFPS;

	private const int OptimizeCountPossiblePoints = 20;
	/// <summary>
	/// The despawn timer starts at 1 so the first despawn pass waits, while spawnTimer starts at 0
	/// so spawning runs on the first frame.
	/// </summary>
	private float despawnTimer = 1;
	private float spawnTimer;
	private int peopleMax;

	private float sqrLowDist;
	private float sqrHighDist;
	private float sqrDespawnDist;
	private float invSqrDespawnDist;

	[SerializeField]
	private GameObject[] walkerPrefabs;
	private WalkerController wc;

	/// <summary>
	/// Filled by NearPointRing and consumed by CheckSpawn, which removes each point once it is
	/// used.
	/// </summary>
	private List<WalkerDirectionInfo> possiblePoints = new List<WalkerDirectionInfo>();
	private WalkerDirectionInfo pp;

	private LaneController lc;
	private MetaLanesController mlc;

	private List<WalkerController> ActivePeople = new List<WalkerController>();
	private List<WalkerController> DeactivePeople = new List<WalkerController>();

	private Vector3 tmpV3;

	private Vector3 prevTargPos;
	private Vector3 targPos;
	#endregion

	#region PUBLIC METHODS

	public void RemoveMan(GameObject thatMan)
	{
		if (thatMan == null) { return; }
		RemoveMan(thatMan.GetComponent<WalkerController>());
	}

	public void RemoveMan(WalkerController thatMan)
	{
		if (thatMan == null) { return; }

		ActivePeople.Remove(thatMan);
		// Unlike DespawnMan, this does not keep the walker in DeactivePeople for reuse.
		thatMan.Character.GO.Recycle();
	}

	public void RemoveAll()
	{
		for (int i = ActivePeople.Count - 1; i >= 0; i--)
		{
			var man = ActivePeople[i];

			if (man != null) { man.Character.GO.Recycle(); }
		}

		ActivePeople.Clear();
	}

	public void DespawnMan(GameObject thatMan)
	{
		if (thatMan == null) { return; }
		DespawnMan(thatMan.GetComponent<WalkerController>());
	}

	public void DespawnMan(WalkerController thatMan)
	{
		if (thatMan == null) { return; }

		ActivePeople.Remove(thatMan);
		DeactivePeople.Add(thatMan);

		thatMan.Character.GO.SetActive(false);
	}

	public void DespawnAll()
	{
		for (int i = ActivePeople.Count - 1; i >= 0; i--)
		{
			WalkerController thatMan = ActivePeople[i];

			ActivePeople.Remove(thatMan);
			DeactivePeople.Add(thatMan);

			thatMan.Character.GO.SetActive(false);
		}
	}

	public void DespawnAll(float time)
	{
		// Spaces the despawns evenly; for example, 4 walkers over 2 s gives 0.5 s between
		// despawns.
		StartCoroutine(DespawnAllC(time / ActivePeople.Count));
	}

	private IEnumerator DespawnAllC(float timeBetweenDesp)
	{
		WaitForSeconds ws = new WaitForSeconds(timeBetweenDesp);

		// The list is re-read on each step, so walkers added while the coroutine runs are also
		// despawned.
		while (ActivePeople.Count > 0)
		{
			WalkerController thatMan = ActivePeople[0];
			ActivePeople.Remove(thatMan);
			DeactivePeople.Add(thatMan);

			thatMan.Character.GO.SetActive(false);

			yield return ws;
		}
	}

	public GameObject RespawnNotLinkedMan()
	{
		// The spawned object is not added to ActivePeople; the caller owns it. The integer
		// Random.Range excludes its upper bound, so any prefab can be chosen.
		return walkerPrefabs[Random.Range(0, walkerPrefabs.Length)]
			.DefaultSpawn();
	}

	public void InsertPeople(GameObject thatMan)
	{
		if (thatMan == null) { return; }
		InsertPeople(thatMan.GetComponent<WalkerController>());
	}

	public void InsertPeople(WalkerController thatMan)
	{
		if (thatMan == null) { return; }
		ActivePeople.Add(thatMan);
	}

	#endregion

	#region PRIVATE METHODS
	/// <summary>
	/// Samples lane points from the end of each lane, skipping a random 7-12 points each step.
	/// Points whose squared distance from pos lies strictly inside the spawn ring are kept, and the
	/// number kept is returned, capped at OptimizeCountPossiblePoints.
	/// </summary>
	private int NearPointRing(Vector3 pos)
	{
		possiblePoints.Clear();
		int i;
		int togeneratePoints = 0;

		for (int k = mlc.CountLanes - 1; k >= 0; k--)
		{
			lc = mlc.lanes[k];

			for (i = lc.CountPoints - 1; i >= 0; i -= Random.Range(7, 13))
			{
				tmpV3 = lc.points[i];
				float dist = (pos.x - tmpV3.x) * (pos.x - tmpV3.x) +
					(pos.y - tmpV3.y) * (pos.y - tmpV3.y) +
					(pos.z - tmpV3.z) * (pos.z - tmpV3.z);

				if (dist > sqrLowDist && dist < sqrHighDist)
				{
					pp.lane = lc;
					pp.curPoint = i;
					// The neighbour is the next point at index 0 and the previous point otherwise;
					// the direction defaults to inverse except at index 0.
					var v3_1 = i == 0 ? lc.points[i + 1] : lc.points[i - 1];
					pp.inverseDirection = i == 0 ? false : true;

					// A negative dot product of the vectors from pos to the point and from pos to
					// its neighbour flips inverseDirection.
					if ((tmpV3.x - pos.x) * (v3_1.x - pos.x) +
						(tmpV3.y - pos.y) * (v3_1.y - pos.y) +
						(tmpV3.z - pos.z) * (v3_1.z - pos.z) < 0)
					{
						pp.inverseDirection = !pp.inverseDirection;
					}

					possiblePoints.Add(pp);
					togeneratePoints++;
				}

				// Checked inside the inner loop, so scanning stops as soon as the cap is reached.
				if (togeneratePoints == OptimizeCountPossiblePoints) { return OptimizeCountPossiblePoints; }
			}
		}

		return togeneratePoints;
	}

	private void CheckLimit()
	{
		// The cap is the smaller of the FPS table value and LocalMaxPeople.
		peopleMax = PeopleOnFPS.GetCountOnFPS(TimeManager.FPS);
		if (peopleMax > LocalMaxPeople)
		{
			peopleMax = LocalMaxPeople;
		}
	}

	public int FPSLimit()
	{
		return PeopleOnFPS.GetCountOnFPS(TimeManager.FPS);
	}

	private void CheckDespawn(float multiTime)
	{
		// Scaling the remaining time brings the next pass closer; a multiTime of 0 or less
		// triggers a pass this frame.
		despawnTimer *= multiTime;

		if (despawnTimer <= 0)
		{
			// The countdown runs only in the else branch, so the pass happens on the first frame
			// the timer is at or below 0.
			despawnTimer = DespawnTime;

			for (int i = ActivePeople.Count - 1; i >= 0; i--)
			{
				wc = ActivePeople[i];

				// Walkers whose objects were destroyed are dropped from the list.
				if (wc == null) { ActivePeople.RemoveAt(i); continue; }

				tmpV3 = wc.Character.TF.position;

				// Squared distances are compared with the squared radius, so no square root is
				// needed.
				float curdist = (tmpV3.x - targPos.x) * (tmpV3.x - targPos.x) +
					(tmpV3.y - targPos.y) * (tmpV3.y - targPos.y) +
					(tmpV3.z - targPos.z) * (tmpV3.z - targPos.z);

				if (curdist > sqrDespawnDist)
				{
					ActivePeople.RemoveAt(i);
					DeactivePeople.Add(wc);

					// убираем
					wc.Character.GO.SetActive(false);
				}
			}
		}
		else
		{
			despawnTimer -= TimeManager.TimeDeltaTime;
		}
	}

	private void CheckSpawn(float multiTime)
	{
		spawnTimer *= multiTime;

		if (spawnTimer <= 0)
		{
			spawnTimer = SpawnTime;

			CheckLimit();

			int ActiveCount = ActivePeople.Count;

			// The timer has already been reset, so a full crowd waits a whole SpawnTime before
			// being checked again.
			if (ActiveCount >= peopleMax) { return; }

			int NearPointsCount = NearPointRing(targPos);

			if (NearPointsCount == 0) { return; }

			int DeactiveCount = DeactivePeople.Count;

			int PosibleCountPeople = peopleMax - ActiveCount;

			// Example: peopleMax 10, 6 active, 2 deactivated and 5 points give 2 reuses. The
			// second loop then adds 2 new walkers, since 2 slots and 3 points remain.
			int rightCount = DeactiveCount > PosibleCountPeople ?
				PosibleCountPeople : DeactiveCount;

			for (int i = rightCount - 1; i >= 0 && NearPointsCount > 0; i--)
			{
				int index1 = Random.Range(0, DeactiveCount);

				wc = DeactivePeople[index1];

				DeactivePeople.RemoveAt(index1);
				ActivePeople.Add(wc);

				DeactiveCount--;

				int index2 = Random.Range(0, NearPointsCount);

				pp = possiblePoints[index2];

				wc.SetOnLane(pp);

				// Each point is used once, which keeps NearPointsCount equal to the list length.
				possiblePoints.RemoveAt(index2);

				NearPointsCount--;
				PosibleCountPeople--;
			}

			// NearPointsCount is decreased in the loop header here rather than in the body.
			for (int i = 0; i < PosibleCountPeople && NearPointsCount > 0; NearPointsCount--, i++)
			{
				wc = walkerPrefabs[Random.Range(0, walkerPrefabs.Length)].DefaultSpawn()
					.GetComponent<WalkerController>();

				ActivePeople.Add(wc);

				int index2 = Random.Range(0, NearPointsCount);

				pp = possiblePoints[index2];

				wc.SetOnLane(pp);

				possiblePoints.RemoveAt(index2);
			}
		}
		else
		{
			spawnTimer -= TimeManager.TimeDeltaTime;
		}
	}

	private float GetMultiTime()
	{
		// Squared distance moved since the previous call; prevTargPos is updated on every call.
		float dist = (targPos.x - prevTargPos.x) * (targPos.x - prevTargPos.x) +
			(targPos.y - prevTargPos.y) * (targPos.y - prevTargPos.y) +
			(targPos.z - prevTargPos.z) * (targPos.z - prevTargPos.z);

		prevTargPos.x = targPos.x;
		prevTargPos.y = targPos.y;
		prevTargPos.z = targPos.z;

		// Example: with RadiusDespawn 85, moving 42.5 in one frame gives 1 - 1806.25/7225 = 0.75.
		return 1 - dist * invSqrDespawnDist;
	}

	private void CheckPublicData()
	{
		// Recomputed every frame, so radius changes made at runtime take effect at once.
		sqrLowDist = MinRadiusSpawn * MinRadiusSpawn;
		sqrHighDist = MaxRadiusSpawn * MaxRadiusSpawn;
		sqrDespawnDist = RadiusDespawn * RadiusDespawn;
		invSqrDespawnDist = 1 / sqrDespawnDist;
	}

	#endregion

	#region MONO

	public static WalkerMetaController I;

	private void Awake()
	{
		if (I == null)
		{
			I = this;
		}
		else
		{
			// A second instance reports the duplicate and removes only this component.
			EditorDebugError.DublicateScript(GetType(), I.gameObject, gameObject, false);
			Destroy(this);
			return;
		}
	}

	private void Start()
	{
		mlc = MetaLanesController.I;
	}

	private void Update()
	{
		if (IsDespawningOnDistance || IsSpawningOnDistance)
		{
			CheckPublicData();

			// Both passes measure distances from this position.
			targPos = Player.CurrentObjectPlayerControl.position;

			float mlt = UseMultiTime ? GetMultiTime() : 1;

			if (IsDespawningOnDistance)
			{
				CheckDespawn(mlt);
			}

			if (IsSpawningOnDistance)
			{
				CheckSpawn(mlt);
			}
		}
	}

	#endregion
}
